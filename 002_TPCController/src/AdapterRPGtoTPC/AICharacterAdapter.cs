/*
 * Drives a non-player character each physics step by choosing jobs for the AIController on the
 * same GameObject, reading its data from the HumanCharacter registered for this transform. While a
 * job is active it only supervises it: it breaks attacks on dead targets and, when hunting,
 * switches to the nearest visible living enemy and refreshes the list of visible living allies.
 * With no active job it runs a small state machine. CheckWeapon inspects the hands, FindWeapons
 * circles for about five seconds looking for a loose weapon to pick up, and FindEnemies attacks a
 * visible enemy or wanders to a random point.
 */
using System.Collections.Generic;
using UnityEngine;
using TPC_Controller;
using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;
using DZ_RPG_Engine;

namespace AdapterRPGtoTPC
{
    // Хардкод контроллер поведения.
    public class AICharacterAdapter : MonoBehaviour
    {
        // Текущее состояние — состояние состояний.
        private AIState _currentState;

        // Хуманоид рпгшный(мозги).
        HumanCharacter _humanRPGObject;

        // Контроллер тпшный управлялка.
        AIController _aiController;

        // Длительность непрерывного поиска оружия.
        float _findWeaponDuration = 5;

        // Перечень товарищей.
        List<Transform> _friends = new List<Transform>();

        // на какую дистанцию атаковать.
        float _attackDist = 1.5f;

        /// <summary>
        /// The transform must already be registered when Start runs, which HumanAdapter does just
        /// before adding this component; the cast yields null if the registered object is not a
        /// HumanCharacter.
        /// </summary>
        void Start() {
            _humanRPGObject = RPGGOTransformsManager.GetRPGGO(transform) as HumanCharacter;
            _aiController = GetComponent<AIController>();
        }

        /// <summary>
        /// _currentState is never set explicitly, so a new component starts in CheckWeapon, the
        /// enum value 0.
        /// </summary>
        enum AIState {
            CheckWeapon = 0,
            FindWeapons = 1,
            FindEnemies = 5,
        }
        private abstract class JobNode {
            AbstractAIJob _job;
            JobNode _jobAfterComplite;
            JobNode _jobAfterFailed;

        }
        /// <summary>
        /// The return at the end of the active-job branch means the state machine below advances
        /// only while the controller has no job.
        /// </summary>
        void FixedUpdate() {
            if (_aiController.ActiveJob != null) {
                // An attack on a registered HumanCharacter whose health is at or below zero is
                // broken; targets that are not HumanCharacters are left running.
                if (_aiController.ActiveJob is AttackAIJob) {
                    RPGGameObject rpgTarget = RPGGOTransformsManager.GetRPGGO((_aiController.ActiveJob as AttackAIJob).Target);
                    if (rpgTarget is HumanCharacter && (rpgTarget as HumanCharacter).CurrentHealth <= 0)
                        _aiController.ActiveJob.Break();
                }

                // The scan repeats every step. The friend list is rebuilt from scratch, and the
                // target is replaced only when a living enemy is strictly closer. For example,
                // with the current target 6 units away and an enemy at 4, a new AttackAIJob for
                // the nearer enemy becomes active; at equal distance the old one stays. A wander
                // job is not an AttackAIJob, so any visible enemy interrupts it.
                if (_currentState == AIState.FindEnemies) {
                    AttackAIJob attackJob = _aiController.ActiveJob as AttackAIJob;
                    _friends = new List<Transform>();
                    foreach (InteractiveObject visibleInteractiveObj in _aiController.Human.GetVisible()) {
                        RPGGameObject rpgGO = RPGGOTransformsManager.GetRPGGO(visibleInteractiveObj.ObjTransform);
                        if (rpgGO is HumanCharacter) {
                            // Allies are living characters whose whole FractionMask equals this
                            // character's mask.
                            if ((rpgGO as HumanCharacter).FractionMask == _humanRPGObject.FractionMask && (rpgGO as HumanCharacter).CurrentHealth > 0)
                                _friends.Add(visibleInteractiveObj.ObjTransform);
                            if ((rpgGO as HumanCharacter).FractionMask != _humanRPGObject.FractionMask && (rpgGO as HumanCharacter).CurrentHealth > 0) {
                                if (attackJob == null || (Vector3.Distance(visibleInteractiveObj.ObjTransform.position, _aiController.transform.position) < Vector3.Distance(attackJob.Target.position, _aiController.transform.position))) {
                                    attackJob = new AttackAIJob(_humanRPGObject.AILevelMask);
                                    attackJob.Target = visibleInteractiveObj.ObjTransform;
                                    attackJob.AttackDist = _attackDist;
                                    _aiController.ActiveJob = attackJob;
                                }
                            }
                        }
                    }
                    // Allies go to whichever attack job ended up active; with no attack job the
                    // list stays only in the field.
                    if (attackJob != null)
                        attackJob.Friandly = _friends.ToArray();
                }
                return;
            }
            // With no active job, each step makes one state change or one job assignment.
            switch (_currentState) {
                case AIState.CheckWeapon:
                    bool weaponInHand = false;
                    // Only the first item in the right hand or both hands is checked, and any item
                    // there counts as armed. The attack distance changes only for a Weapon,
                    // becoming its length plus one (length 1.2 gives 2.2); otherwise it keeps its
                    // last value, initially 1.5.
                    foreach (CarredObject carredObject in _humanRPGObject.ClosedOnHuman.AllCarringObjects) {
                        if (carredObject.UsedClosingType == CarringType.inRightHand || carredObject.UsedClosingType == CarringType.inBothHands) {
                            if (carredObject.CarredRPGGameObject is Weapon)
                                _attackDist = 1 + (carredObject.CarredRPGGameObject as Weapon).Length;
                            weaponInHand = true;
                            break;
                        }
                    }
                    if (weaponInHand)
                        _currentState = AIState.FindEnemies;
                    else {
                        _currentState = AIState.FindWeapons;
                        // The five-second search window restarts each time the character is found
                        // unarmed.
                        _findWeaponDuration = 5;
                    }
                    break;
                case AIState.FindWeapons:
                    foreach (InteractiveObject visibleInteractiveObj in _aiController.Human.GetVisible()) {
                        RPGGameObject rpgGO = RPGGOTransformsManager.GetRPGGO(visibleInteractiveObj.ObjTransform);
                        // Only weapons that nobody carries are candidates.
                        if (rpgGO.CarredBy == null) {
                            if (rpgGO is Weapon) {
                                TakeObjectAIJob takeObjJob = new TakeObjectAIJob();
                                takeObjJob.ObjectForTake = visibleInteractiveObj;
                                // One-handed weapons go to the right hand. Two-handed weapons and
                                // shields are skipped while anything is in the left hand. Other
                                // weapon types keep the job's default take type.
                                if ((rpgGO as Weapon).Weapon_Type == WeaponType.oneHand)
                                    takeObjJob.TakeType = TakingTypes.inRightHand;
                                else if ((rpgGO as Weapon).Weapon_Type == WeaponType.twoHand) {
                                    bool freeHands = true;
                                    foreach (CarredObject carredObject in _humanRPGObject.ClosedOnHuman.AllCarringObjects) {
                                        if (carredObject.UsedClosingType == CarringType.inLeftHand)
                                            freeHands = false;
                                    }
                                    if (!freeHands)
                                        continue;
                                    takeObjJob.TakeType = TakingTypes.inBothHands;
                                }
                                else if ((rpgGO as Weapon).Weapon_Type == WeaponType.shield) {
                                    bool freeHands = true;
                                    foreach (CarredObject carredObject in _humanRPGObject.ClosedOnHuman.AllCarringObjects) {
                                        if (carredObject.UsedClosingType == CarringType.inLeftHand)
                                            freeHands = false;
                                    }
                                    if (!freeHands)
                                        continue;
                                    takeObjJob.TakeType = TakingTypes.inLeftHand;
                                }

                                // The loop stops at the first usable weapon, and the state returns
                                // to CheckWeapon so that the next idle step checks the result.
                                _aiController.ActiveJob = takeObjJob;
                                _currentState = AIState.CheckWeapon;
                                //Stop Search.
                                if (_aiController.Human.Actions.Moving.Move != null)
                                    _aiController.Human.Actions.Moving.Move.TurnAxis = 0;
                                break;
                            }
                        }
                    }
                    // Without a job the character turns at 0.5 while moving forward at 0.3,
                    // bringing new objects into view; once a take job is set, both axes are
                    // zeroed.
                    if (_aiController.Human.Actions.Moving.Move != null) {
                        if (_aiController.ActiveJob == null) {
                            _aiController.Human.Actions.Moving.Move.TurnAxis = 0.5f;
                            _aiController.Human.Actions.Moving.Move.ForwardAxis = 0.3f;
                        }
                        else {
                            _aiController.Human.Actions.Moving.Move.TurnAxis = 0f;
                            _aiController.Human.Actions.Moving.Move.ForwardAxis = 0f;
                        }
                    }

                    // At a 0.02 s fixed step the five seconds last about 250 steps. CheckWeapon
                    // then sends an unarmed character straight back here with a fresh timer.
                    _findWeaponDuration -= Time.fixedDeltaTime;
                    if (_findWeaponDuration < 0)
                        _currentState = AIState.CheckWeapon;
                    break;
                case AIState.FindEnemies:

                    // The first visible living enemy in visibility order is attacked; the
                    // nearest-target choice happens on later steps in the active-job branch.
                    foreach (InteractiveObject visibleInteractiveObj in _aiController.Human.GetVisible()) {
                        RPGGameObject rpgGO = RPGGOTransformsManager.GetRPGGO(visibleInteractiveObj.ObjTransform);
                        if (rpgGO is HumanCharacter && (rpgGO as HumanCharacter).FractionMask != _humanRPGObject.FractionMask && (rpgGO as HumanCharacter).CurrentHealth > 0) {
                            AttackAIJob attackJob = new AttackAIJob(_humanRPGObject.AILevelMask);
                            attackJob.Target = visibleInteractiveObj.ObjTransform;
                            attackJob.AttackDist = _attackDist;
                            _aiController.ActiveJob = attackJob;
                            return;
                        }
                    }
                    // The wander point is around the world origin, not around the character. The
                    // integer overload of Random.Range excludes its upper bound, so X and Z each
                    // fall in -10..9.
                    MoveToPointAIJob move = new MoveToPointAIJob();
                    move.Point = Vector3.zero + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
                    _aiController.ActiveJob = move;
                    break;
            }
        }


    }
}
