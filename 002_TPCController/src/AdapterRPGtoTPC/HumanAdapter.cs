/*
 * Binds an RPG HumanCharacter to the TPC Human on the same GameObject and keeps the two in step.
 * Assigning HumanRPGObject registers the pair in RPGGOTransformsManager and installs either player
 * or AI control components. The Human is found lazily; on the first lookup the character's
 * clothing and weapons are spawned and held, and handlers subscribe to its interaction events.
 * Those events feed the RPG model: holds change what is carried, attacks cost endurance and get
 * multipliers, and damage lowers health and can start ragdoll death. A once-per-second UpdateRPG
 * ticks the RPG character and copies the pose back.
 */
using System.Collections.Generic;
using UnityEngine;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller;
using DZ_RPG_Engine;

namespace AdapterRPGtoTPC
{
    ///Адаптирует класс humanCharacter из RPGEngine к классу human из проекта ThirdPersonController(TPC)
    //
    // Добавляет комоненты управления(полноценная загрузка кодом - другие мысли?).
    ///Обновляет RPG(параметры).
    public class HumanAdapter : MonoBehaviour
    {
        [SerializeField]
        private int _fraction = 1;
        [SerializeField]
        private float _health = 20;

        /// <summary>
        /// Raised on a death whose Human has a RagdollToDead action, with the killer (null if the
        /// damage source is not a registered HumanCharacter) and the victim.
        /// </summary>
        public static System.Action<HumanCharacter, HumanCharacter> OnKillingHum;

        HumanCharacter _humanRPGObject;
        public HumanCharacter HumanRPGObject {
            get {
                return _humanRPGObject;
            }
            // When a character is replaced, handlers are detached while held objects are
            // reconciled and respawned, then reattached. Hold changes made during the swap
            // therefore never reach OnAddInteraction or OnRemoveInteraction.
            set {
                if (_humanRPGObject != null) {
                    _humanIntrObj.OnAddActiveInteraction -= OnAddInteraction;
                    _humanIntrObj.OnRemoveActiveInteraction -= OnRemoveInteraction;
                    RemoveAllClosed(value);
                    RPGGOTransformsManager.Remove(transform);
                    _humanRPGObject = value;
                    RPGGOTransformsManager.Add(transform, _humanRPGObject);
                    InitAI();
                    InitHumanRPGObject();
                    _humanIntrObj.OnAddActiveInteraction += OnAddInteraction;
                    _humanIntrObj.OnRemoveActiveInteraction += OnRemoveInteraction;
                }
                else if (value != null) {
                    _humanRPGObject = value;
                    RPGGOTransformsManager.Add(transform, _humanRPGObject);
                    InitAI();
                }

            }
        }
        private Human _humanIntrObjCached;
        /// <summary>
        /// This getter has side effects: the first successful lookup spawns equipment and
        /// subscribes handlers, and a null result is looked up again on every read.
        /// </summary>
        private Human _humanIntrObj {
            get {
                if (_humanIntrObjCached == null) {
                    _humanIntrObjCached = InteractiveObject.Get(transform) as Human;
                    if (_humanIntrObjCached != null) {
                        InitHumanRPGObject();
                        _humanIntrObj.OnAddActiveInteraction += OnAddInteraction;
                        _humanIntrObj.OnRemoveActiveInteraction += OnRemoveInteraction;
                    }
                }
                return _humanIntrObjCached;
            }
        }

        /// <summary>
        /// Starts at 1, grows while attack preparation is ready, is capped at 3 and scales the
        /// power of the next attack.
        /// </summary>
        private float _attackMultiplier = 1f;
        private AttackPreperingInteraction _attackPreperingInter;

        /// <summary>
        /// Decremented once per UpdateRPG call; damage applies only while it is negative. For
        /// example, 3 goes 2, 1, 0, -1, so damage resumes on the fourth tick.
        /// </summary>
        private float _undeadDelay;
        public float UndeadDelay {
            get {
                return _undeadDelay;
            }

            set {
                _undeadDelay = value;
            }
        }
        #region Unity_Message
        void Start() {
            // The first UpdateRPG runs immediately, then once a second.
            this.InvokeRepeating("UpdateRPG", 0, 1);
            this.gameObject.AddComponent<UndeadVisualEffect>();
        }
        void FixedUpdate() {
            if (_humanRPGObject == null || _humanIntrObj == null)
                return;
            // While a ready preparation is active, each step grows the multiplier and drains
            // endurance. When endurance reaches zero or the multiplier reaches 3, the multiplier
            // is clamped to 3 and the forward attack fires. At any other time the multiplier
            // resets to 1.
            if (_attackPreperingInter != null && _attackPreperingInter.IsReady) {
                _attackMultiplier = _attackMultiplier + MathFunctions.AttackMultiplierGrow(Time.fixedDeltaTime);
                _humanRPGObject.CurrentEndurence = _humanRPGObject.CurrentEndurence - MathFunctions.AttackMultiplierEndurenceRate(Time.fixedDeltaTime);

                if (_humanRPGObject.CurrentEndurence <= 0 || _attackMultiplier >= 3) {
                    if (_attackMultiplier > 3)
                        _attackMultiplier = 3;
                    if (_humanIntrObj.Actions.Attacks.AttackToForward != null)
                        _humanIntrObj.Actions.Attacks.AttackToForward.StartAction(null);
                }
            }
            else
                _attackMultiplier = 1f;

        }
        #endregion

        /// <summary>
        /// A value of exactly 0 counts as dead or unable to melee.
        /// </summary>
        private void RecalcAbilitys() {
            _humanIntrObj.Data.AbilityActivData.IsAlive = _humanRPGObject.CurrentHealth > 0;
            _humanIntrObj.Data.AbilityActivData.CanMeleeAttack = _humanRPGObject.CurrentEndurence > 0;
        }
        /// <summary>
        /// Удаляет все закрепленные интеракции кроме одинаковых одежек с теми, что переданы(По видимости интеракшна).
        /// </summary>
        /// <param name="_newHuman"></param>
        private void RemoveAllClosed(HumanCharacter _newHuman) {
            // A held object survives only if it is ClothArmor whose Appearance matches a
            // ClothArmor carried by the new character; its transform is then re-registered to that
            // item so the spawned object is reused. Every other held object has its hold broken
            // and its GameObject destroyed.
            var interactions = _humanIntrObj.ActiveInteractions;
            foreach (var interaction in interactions) {
                var holdInteraction = interaction as HoldInteraction;
                if (holdInteraction != null) {
                    bool notCompare = true;
                    var submissive = RPGGOTransformsManager.GetRPGGO(holdInteraction.SubmessiveObject.ObjTransform);
                    foreach (var closed in _newHuman.ClosedOnHuman.AllCarringObjects) {
                        if (submissive is DZ_RPG_Engine.ClothArmor && closed.CarredRPGGameObject is DZ_RPG_Engine.ClothArmor && submissive.Appearance == closed.CarredRPGGameObject.Appearance) {
                            RPGGOTransformsManager.Add(holdInteraction.SubmessiveObject.ObjTransform, closed.CarredRPGGameObject);
                            notCompare = false;
                            break;
                        }
                    }
                    if (notCompare) {
                        holdInteraction.Break();
                        Destroy(holdInteraction.SubmessiveObject.ObjTransform.gameObject);
                    }
                }
            }
        }
        /// <summary>
        /// Спавнит недостоющее и подключает интеракшн на перетаскивание. 
        /// </summary>
        private void InitHumanRPGObject() {
            // Held items are collected by their registered RPG object so they are not spawned
            // twice; after RemoveAllClosed, this list includes the reused clothing.
            List<RPGGameObject> alreadyHolding = new List<RPGGameObject>();
            foreach (var interaction in _humanIntrObj.ActiveInteractions) {
                var holdInteraction = interaction as HoldInteraction;
                if (holdInteraction != null) {
                    alreadyHolding.Add(RPGGOTransformsManager.GetRPGGO(holdInteraction.SubmessiveObject.ObjTransform));
                }
            }
            foreach (var carredByBody in _humanRPGObject.ClosedOnHuman.AllCarringObjects) {
                if (alreadyHolding.Contains(carredByBody.CarredRPGGameObject))
                    continue;
                else {
                    // Body items are spawned and held neutrally on the body. Weapons are spawned
                    // at the character's position and taken using the carry type cast by numeric
                    // value to TakingTypes.
                    if (carredByBody.UsedClosingType == CarringType.onBody) {
                        var clothObj = SpawnerRPGObjects.Spawn(carredByBody.CarredRPGGameObject);
                        TPC_Controller.DZInteractiveObject.ClothArmor cloth = (clothObj) as TPC_Controller.DZInteractiveObject.ClothArmor;
                        new HoldInteraction(TakingTypes.onBody, _humanIntrObj, cloth, HoldAnimationTypes.neutral).Start();
                    }
                    if (carredByBody.CarredRPGGameObject is Weapon) {
                        carredByBody.CarredRPGGameObject.Position = transform.position;
                        var weaponObj = SpawnerRPGObjects.Spawn(carredByBody.CarredRPGGameObject);
                        MeleeWeapon mW = weaponObj as MeleeWeapon;
                        mW.StartTakeInteraction(_humanIntrObj, (TakingTypes)carredByBody.UsedClosingType, true);
                    }
                }
            }
        }
        /// <summary>
        /// Обновление характеристик.
        /// </summary>
        private void UpdateRPG() {
            // UndeadDelay counts down even without a character; the argument 1 matches the
            // one-second repeat interval.
            UndeadDelay--;
            if (_humanRPGObject == null)
                return;
            _humanRPGObject.Update(1);
            _humanRPGObject.Position = transform.position;
            _humanRPGObject.Orientation = transform.rotation;
            RecalcAbilitys();
        }
        #region Interaction

        private void OnAddInteraction(Interaction interaction) {
            if (interaction is HoldInteraction) {
                // A new hold is mirrored into the RPG carry slots, with the taking type cast by
                // value to CarringType.
                _humanRPGObject.ClosedOnHuman.TryCarryObject((CarringType)(interaction as HoldInteraction).TakingType,
                    RPGGOTransformsManager.GetRPGGO(interaction.SubmessiveObject.ObjTransform));
            }
            if (interaction is AttackInteraction) {
                // Each attack costs endurance based on the weapon's power, and the code expects
                // the submissive object to be a MeleeWeapon. Power is the charged multiplier times
                // a strength factor, so a full charge of 3 triples it.
                _humanRPGObject.CurrentEndurence = _humanRPGObject.CurrentEndurence - MathFunctions.AttackEndurenceRate((interaction.SubmessiveObject as MeleeWeapon).AttackPower);
                (interaction as AttackInteraction).PowerMultiplier = _attackMultiplier * MathFunctions.AttackPowerMultiplier(_humanRPGObject.MaxSterngth);
                (interaction as AttackInteraction).SpeedMultiplier = MathFunctions.AttackSpeedMultiplier(_humanRPGObject.MaxSterngth);
                RecalcAbilitys();
            }
            // Only damage aimed at this Human counts, and only once UndeadDelay has gone negative.
            if (interaction is DamageInteraction && interaction.SubmessiveObject == _humanIntrObj && UndeadDelay < 0) {
                _humanRPGObject.CurrentHealth = _humanRPGObject.CurrentHealth - (interaction as DamageInteraction).Damag.Value;
                RecalcAbilitys();
                if (_humanRPGObject.CurrentHealth <= 0) {
                    // A dead non-player character loses its control components, so no further jobs
                    // are issued.
                    if (!_humanRPGObject.ControlledByPlayer)
                        ClearAI();
                    if (_humanIntrObj.Actions.Moving.RagdollToDead != null) {
                        if (OnKillingHum != null)
                            OnKillingHum.Invoke(RPGGOTransformsManager.GetRPGGO((interaction as DamageInteraction).Damag.Source.ObjTransform) as HumanCharacter, this._humanRPGObject);
                        // The camera event fires only when a player kills or dies; a source that is
                        // not a registered HumanCharacter is no player.
                        if ((RPGGOTransformsManager.GetRPGGO((interaction as DamageInteraction).Damag.Source.ObjTransform) as HumanCharacter)?.ControlledByPlayer == true ||
                            _humanRPGObject.ControlledByPlayer) {
                            CameraShowingInterestingEvents.OnHumanKilling(_humanIntrObj.ObjTransform);
                        }
                        // Rigidbodies under the parent that have no Animator get drag 2 for the
                        // fall; DisableRagdolDrag resets it to 0 one second later.
                        foreach (var body in _humanIntrObj.ObjTransform.parent.GetComponentsInChildren<Rigidbody>())
                            if (body.GetComponent<Animator>() == null)
                                body.drag = 2;

                        _humanIntrObj.Actions.Moving.RagdollToDead.StartAction(null);
                        Invoke("DisableRagdolDrag", 1);
                    }
                }
            }
            if (interaction is AttackPreperingInteraction) {
                // Kept so FixedUpdate can charge the attack multiplier; OnRemoveInteraction clears
                // it.
                _attackPreperingInter = interaction as AttackPreperingInteraction;
            }
        }

        private void OnRemoveInteraction(Interaction interaction) {
            if (interaction is HoldInteraction) {
                // Removing a hold frees the matching RPG carry slot.
                _humanRPGObject.ClosedOnHuman.Breake(RPGGOTransformsManager.GetRPGGO(interaction.SubmessiveObject.ObjTransform));
            }
            if (interaction == _attackPreperingInter) {
                _attackPreperingInter = null;
            }
        }
        /// <summary>
        /// One second after death, a non-player character drops what it holds in either hand or
        /// both hands as master, and the ragdoll drag returns to 0.
        /// </summary>
        private void DisableRagdolDrag() {
            if (_humanIntrObj == null)
                return;
            //автоуронит, есть еще один вариант проверки :(
            if (!HumanRPGObject.ControlledByPlayer) {
                foreach (var interaction in _humanIntrObj.ActiveInteractions) {
                    var holdInteraction = interaction as HoldInteraction;
                    if (holdInteraction != null) {
                        if (holdInteraction.MasterObject == _humanIntrObj)
                            if (holdInteraction.TakingType == TakingTypes.inBothHands
                                            || holdInteraction.TakingType == TakingTypes.inRightHand || holdInteraction.TakingType == TakingTypes.inLeftHand) {
                                holdInteraction.Break();
                            }
                    }
                }
            }

            foreach (var body in _humanIntrObj.ObjTransform.parent.GetComponentsInChildren<Rigidbody>())
                if (body.GetComponent<Animator>() == null)
                    body.drag = 0;
        }
        #endregion
        #region AiController
        /// <summary>
        /// Removes player and AI components alike. Destroy takes effect at the end of the frame, so
        /// during InitAI the old and new components briefly coexist.
        /// </summary>
        private void ClearAI() {
            if (GetComponent<AICharacterAdapter>() != null)
                Destroy(GetComponent<AICharacterAdapter>());
            if (GetComponent<UserCharacterAdapter>() != null)
                Destroy(GetComponent<UserCharacterAdapter>());

            if (GetComponent<UserController>() != null)
                Destroy(GetComponent<UserController>());
            if (GetComponent<TPC_Controller.AI.AIController>() != null)
                Destroy(GetComponent<TPC_Controller.AI.AIController>());
        }
        /// <summary>
        /// ControlledByPlayer selects UserController with UserCharacterAdapter, or AIController
        /// with AICharacterAdapter; the AI adapter's Start relies on the registration made just
        /// before this call.
        /// </summary>
        private void InitAI() {
            ClearAI();

            if (_humanRPGObject.ControlledByPlayer) {
                gameObject.AddComponent<UserController>();
                this.gameObject.AddComponent<UserCharacterAdapter>();
            }
            else {
                gameObject.AddComponent<TPC_Controller.AI.AIController>();
                this.gameObject.AddComponent<AICharacterAdapter>();
            }

        }
        #endregion
        /// <summary>
        /// The handlers are detached only if the Human was found, because reading _humanIntrObj
        /// here would run the lazy lookup and spawn equipment.
        /// </summary>
        private void OnDestroy() {
            RPGGOTransformsManager.Remove(transform);
            if (_humanIntrObjCached != null) {
                _humanIntrObj.OnAddActiveInteraction -= OnAddInteraction;
                _humanIntrObj.OnRemoveActiveInteraction -= OnRemoveInteraction;
            }
        }
    }
}
