/*
 * Drives picking up or dropping an object through FinalIK. TakebleObject calls Init on each
 * builder, which records the grip pivot's pose and the target root's offset from the pivot.
 * StartInteraction queues effector stops on the Human, places the targets and queues the base
 * interaction. FixedUpdate starts queued interactions only after the Human has drained its stop
 * stack. When OnConnectEvent runs, it queues the connect stops and starts, raises OnTakeObject,
 * and then either drops the object or reparents it onto the attach point with physics off. The
 * helper types in this file mark attach points, test taking-type conflicts, and tie
 * InteractiveObjects to Unity object lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;

namespace TPC_Controller.DZInteractiveObject
{

    /// <summary> Определяет, за какую точку взяли оружие, чтобы грамотно ориентировать его </summary>
    public class TakeInteractionBuilder : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Its targetsRoot is reparented several times: to the pivot in Init, then to the body
        /// point, the human or the object root depending on the taking type.
        /// </summary>
        [SerializeField] private InteractionObject _baseInteraction;
        /// <summary>
        /// The attach type this builder produces. None means a drop, and OnConnectEvent then
        /// releases the object.
        /// </summary>
        [SerializeField] private TakingTypes _takingType = TakingTypes.inBothHands;
        /// <summary> Захват подходт только с этой точки </summary>
        [SerializeField] private TakingTypes _avalibleFromTakingType;
        /// <summary>
        /// Key looked up in Human.PosiblesToTake to find the parent on connect. It is independent
        /// of _takingType.
        /// </summary>
        [SerializeField] private TakingTypes _connectTo = TakingTypes.inRightHand;
        /// <summary>
        /// The grip point on the object. During connection it briefly becomes the parent of the
        /// object root, so the grip lands exactly on the attach point.
        /// </summary>
        [SerializeField] private Transform _pivotTakebleObject;

        #region [ Настройка аниматора в листаниях]

        /// <summary>
        /// Pushed onto the Human's StopStack when the interaction starts. Human.Update stops them
        /// one per call.
        /// </summary>
        [SerializeField] private FullBodyBipedEffector[] OnStartStopList = new FullBodyBipedEffector[0];
        [SerializeField] private HoldAnimationTypes _OnStartHoldAnimation;
        /// <summary>
        /// Effectors pushed onto the Human's StopStack when the object connects.
        /// </summary>
        [SerializeField] private FullBodyBipedEffector[] OnConnectStopList = new FullBodyBipedEffector[0];
        /// <summary>
        /// Passed with OnTakeObject and used for the resulting HoldInteraction.
        /// </summary>
        [SerializeField] private HoldAnimationTypes _OnConnectHoldAnimation;
        /// <summary>
        /// Pushed in array order onto a stack, so the last entry starts first.
        /// </summary>
        [SerializeField] private InteractionObject[] OnConnectStartList = new InteractionObject[0];
        #endregion

        #region [ Автоматические цепи аниматоров ]

        /// <summary>
        /// Interactions waiting to start. FixedUpdate pops one per step, once the Human's StopStack
        /// is empty.
        /// </summary>
        private Stack<InteractionObject> _startStack = new Stack<InteractionObject>();

        #endregion

        /// <summary>
        /// TakebleObject attaches its handler only to the builder it is about to start.
        /// </summary>
        public Action<TakingTypes, HoldAnimationTypes> OnTakeObject;

        private TakebleObject _takebleObject;
        private Human _human;

        /// <summary>
        /// The takeable object's transform. It is what gets reparented to the attach point or
        /// detached on drop.
        /// </summary>
        private Transform _root;

        /// <summary>
        /// Pivot pose relative to its parent at Init, restored before every connection so the grip
        /// offset is known.
        /// </summary>
        private Vector3 _pivotTakebleDefPos;
        private Vector3 _pivotTakebleDefAng;

        #endregion

        #region [ Инициализация ]
        /// <summary> Заносим начальные значения характеристики </summary>
        public void Init(TakebleObject takebleObject)
        {
            // Init must run before StartInteraction, and _pivotTakebleObject and _baseInteraction
            // must be assigned.
            _takebleObject = takebleObject;

            _root = _takebleObject.ObjTransform;

            _pivotTakebleDefPos = _pivotTakebleObject.localPosition;
            _pivotTakebleDefAng = _pivotTakebleObject.localEulerAngles;


            // Parents the target root to the pivot temporarily to read its offset in pivot space.
            // worldPositionStays keeps it visually in place.
            _baseInteraction.targetsRoot.SetParent(_pivotTakebleObject,true);

            _interactionTargetDefLocalPosition = _baseInteraction.targetsRoot.localPosition;
            _interactionTargetDefLocalAngles   = _baseInteraction.targetsRoot.localEulerAngles;


            // Moves the target root back under the builder's parent. LateStart later reapplies the
            // stored offset.
            _baseInteraction.targetsRoot.SetParent(transform.parent,true);
        }

        #endregion

        #region [Взаимодействие с аниматором Юнити]

        private void FixedUpdate()
        {
            // Idle until StartInteraction sets _human. Starts are held back while any effector is
            // still queued for stopping.
            if (_human == null || _human.StopStack.Count > 0) return;
            if (_startStack.Count > 0)
            {
                var interactionObject = _startStack.Pop();
                foreach (var target in interactionObject.GetTargets())
                {
                    // Starts every target effector of one InteractionObject, passing true for
                    // FinalIK's interrupt flag.
                    _human.Interaction_System.StartInteraction(target.effectorType, interactionObject, true);
                }
            }            
        }

        #endregion

        #region [ Управление Подключением / Отключением 'оружия'= объекта] 
        private void OnConnectEvent()
        {
            // Runs once per StartInteraction, which resets this flag.
            if (_connectedComplited) return;
            
            // Проверяем, где захватили объект
            if (_takingType != TakingTypes.none)
            {
                // If the Human has no such attach point, it returns before changing anything. The
                // flag stays false, so a later call can try again.
                if (!_human.PosiblesToTake.TryGetValue(_connectTo, out _connectPivot)) return;
            }


            foreach (var stop in OnConnectStopList)
            {
                _human.StopStack.Push(stop);
            }
            foreach (var start in OnConnectStartList)
            {
                _startStack.Push(start);
            }

            // Set before raising OnTakeObject, so the handler cannot trigger a second connection.
            _connectedComplited = true;

            if (OnTakeObject != null)
            {
                // The TakebleObject handler starts a HoldInteraction and breaks the pending
                // TakeInteraction.
                OnTakeObject(_takingType,_OnConnectHoldAnimation);
            }

            if (_takingType == TakingTypes.none)
            {
                // A none builder still queues its stops and starts and raises the event, then
                // releases the object.
                OnDropEvent(); return;
            }

            if (_takingType == TakingTypes.inBothHands || _takingType == TakingTypes.inRightHand || _takingType == TakingTypes.inLeftHand)
            {
                // Hand targets follow the character rather than the object.
                _baseInteraction.targetsRoot.SetParent(_human.ObjTransform);
            }

            // Rigidbodies are made kinematic and colliders disabled so physics does not fight the
            // parenting.
            SwitchPhysic(false);

            // Resets the pivot to its default pose on the object before aligning.
            _pivotTakebleObject.SetParent(_root,true);
            _pivotTakebleObject.localPosition = _pivotTakebleDefPos;
            _pivotTakebleObject.localEulerAngles = _pivotTakebleDefAng;


            _pivotTakebleObject.SetParent(_connectPivot, true);
            _root.SetParent(_pivotTakebleObject, true);
            _movingToPivot = true;

            // Snaps the pivot onto the attach point, then inverts the hierarchy so the root sits
            // under the attach point and the pivot under the root again. If the grip is 0.1 m from
            // the root, the root ends up 0.1 m from the attach point with the grip exactly on it.
            _pivotTakebleObject.SetParent(_connectPivot, true);
            _pivotTakebleObject.localPosition = Vector3.zero;
            _pivotTakebleObject.localEulerAngles = Vector3.zero;
            _root.SetParent(_connectPivot,true);
            _pivotTakebleObject.SetParent(_root, true);
            _movingToPivot = false;


        }

        private void OnDropEvent()
        {
            // Turns physics back on and detaches the object to the scene root, keeping its world
            // pose.
            SwitchPhysic(true);
            _root.SetParent(null, true);
        }

        private void SwitchPhysic(bool isOn)
        {
            // Covers every rigidbody and collider under the object, children included.
            foreach (var body in _root.GetComponentsInChildren<Rigidbody>())
            {
                body.isKinematic = !isOn;
            }
            foreach (var collider in _root.GetComponentsInChildren<Collider>())
            {
                collider.enabled = isOn;
            }
        }

        #endregion
        private void Update()
        {
            if (!_movingToPivot) return;
            // Moves at 3 m per second and 180 degrees per second, so a pivot 0.6 m away arrives in
            // about 0.2 s.
            _pivotTakebleObject.position = Vector3.MoveTowards(_pivotTakebleObject.position, _connectPivot.position, Time.deltaTime * 3);
            _pivotTakebleObject.rotation = Quaternion.RotateTowards(_pivotTakebleObject.rotation, _connectPivot.rotation, Time.deltaTime * 180);

            // Only distance ends the move. The snap then zeroes any remaining rotation error.
            if (Vector3.Distance(_pivotTakebleObject.position, _connectPivot.position) < 0.01f)
            {
                _pivotTakebleObject.SetParent(_connectPivot, true);
                _pivotTakebleObject.localPosition = Vector3.zero;
                _pivotTakebleObject.localEulerAngles = Vector3.zero;
                _root.SetParent(_connectPivot, true);
                _pivotTakebleObject.SetParent(_root, true);
                _movingToPivot = false;
            }
        }
        #region [ Публичные методы ]

        /// <summary>
        /// Вызывать, чтобы Юнити подтвердил правильность действия и начал ВЗАИМОДЕЙСТВИЕ
        /// </summary>
        /// <param name="human"> Человек, с которым идёт взаимодействие </param>
        public void StartInteraction(Human human, bool initMode = false)
        {
            // Re-arms the one-shot connection and binds this builder to the given Human.
            _connectedComplited = false;
            _human = human;

            // Init mode skips reaching with IK: it queues the start stops and connects at once,
            // which raises OnTakeObject during this call.
            if (initMode)
            {
                foreach (var stop in OnStartStopList)
                {
                    _human.StopStack.Push(stop);
                }
                OnConnectEvent(); return;
            }

            // Interaction offsets are taken in the character's space.
            _baseInteraction.positionOffsetSpace = _human.ObjTransform;

            foreach (var stop in OnStartStopList)
            {
                _human.StopStack.Push(stop);
            }
            LateStart();
        }

        /// <summary>
        /// Offset of the target root in pivot space, captured by Init.
        /// </summary>
        private Vector3 _interactionTargetDefLocalPosition;
        private Vector3 _interactionTargetDefLocalAngles;

        private void LateStart()
        {
            // Types other than the hand types and none, such as onBody, put the targets at the
            // matching body attach point.
            if (_takingType != TakingTypes.inBothHands
                && _takingType != TakingTypes.inRightHand
                && _takingType != TakingTypes.inLeftHand
                && _takingType != TakingTypes.none)
            {
                Transform bodyPoint;
                // If the key is missing, bodyPoint is null and the targets end up at the scene root with
                // the stored local offsets treated as world values.
                _human.PosiblesToTake.TryGetValue(_takingType, out bodyPoint);


                _baseInteraction.targetsRoot.SetParent(bodyPoint, true);

                _baseInteraction.targetsRoot.localPosition = _interactionTargetDefLocalPosition;
                _baseInteraction.targetsRoot.localEulerAngles = _interactionTargetDefLocalAngles;                
            }
            else
            {
                // Hand and none types place the targets relative to the grip pivot, then move them
                // under the object root so they follow the object.
                _baseInteraction.targetsRoot.SetParent(_pivotTakebleObject, true);
                _baseInteraction.targetsRoot.localPosition = _interactionTargetDefLocalPosition;
                _baseInteraction.targetsRoot.localEulerAngles = _interactionTargetDefLocalAngles;                
                _baseInteraction.targetsRoot.SetParent(_root, true);               
                
            }


            // Started by FixedUpdate only after the start stops have drained.
            _startStack.Push(_baseInteraction);
        }


        #endregion


        /// <summary>
        /// Read by TakebleObject.ChecPosibleToTake to match the object's current hold type.
        /// </summary>
        public TakingTypes AvalibleFromTakingType
        {
            get { return _avalibleFromTakingType; }
        }

        public TakingTypes TakingType
        {
            get { return _takingType; }
        }

        #region [Moving To Pivot]
        private bool _movingToPivot = false;
        /// <summary>
        /// Attach point found in OnConnectEvent. Update moves the pivot toward it.
        /// </summary>
        private Transform _connectPivot;

        private bool _connectedComplited = false; // Флаг. чтобы выполнить метод только 1 раз
        #endregion


    }

    /// <summary>
    /// Отмечает конкретную тчку на теле персонажа, куда может присоситься оружие/объект.
    /// ( куда прицеплять сумки, двери, порталы, клинки, винтовки, контенеры и т.д. )
    /// </summary>
    public class TakingTypePivot : MonoBehaviour
    {
        /// <summary>
        /// Human collects these with GetComponentsInChildren, so each type may appear on at most
        /// one pivot per character.
        /// </summary>
        [SerializeField] TakingTypes _takeType = TakingTypes.inRightHand;

        public TakingTypes TakeType
        {
            get { return _takeType; }
        }
    }

    
    /// <summary>
    /// IsCompetitiv is true for equal types and for both hands paired with either hand, in either
    /// order. For example, inLeftHand against inRightHand is false and onBody against onBody is
    /// true.
    /// </summary>
    public static class Extension
    {
        /// <summary> Проверяем, не конфликтуют ли действия </summary>
        public static bool IsCompetitiv(this TakingTypes t1, TakingTypes t2)
        {            
            // Если они одинаковые
            if (t1 == t2) return true;
            
            // Если разные:
            
            // Если уже взято в обе руки и - хотя бы правую или левую
            if (t1 == TakingTypes.inBothHands && (t2 == TakingTypes.inRightHand || t2 == TakingTypes.inLeftHand)) return true;
            
            if (t1 == TakingTypes.inLeftHand && t2 == TakingTypes.inBothHands) return true;
            if (t1 == TakingTypes.inRightHand && t2 == TakingTypes.inBothHands) return true;
            return false;
        }
    }

    /// <summary>
    /// Lets Unity object destruction destroy the linked InteractiveObject. IntrObject must be set
    /// before this component is destroyed.
    /// </summary>
    public class InteractiveObjectDestroyer : MonoBehaviour
    {
        private InteractiveObject _intrObject;

        public InteractiveObject IntrObject
        {
            get { return _intrObject; }
            set { _intrObject = value; }
        }

        private void OnDestroy()
        {
            _intrObject.Destroy();            
        }
    }

    /// <summary>
    /// Builds the MeleeWeapon in Awake from inspector values and destroys it with the Unity object.
    /// The inspector value replaces MeleeWeapon's own damage delay default.
    /// </summary>
    public class MeleeWeaponInteractiveObject : MonoBehaviour
    {
        private InteractiveObject _io;

        [SerializeField] private float _attackDistance = 1.5f;
        [SerializeField] private float _attackPower = 1.0f;
        [SerializeField] private float _attackDuration = 1.0f;
        [SerializeField] private float _damageDelay = 1.0f;
        [SerializeField] private float _blockAngle = 30.0f;
        [SerializeField] private float _blockPower = 1.0f;

        private void Awake()
        {
            // The TakebleObject constructor calls Init on every TakeInteractionBuilder under this
            // transform, so they are ready after Awake.
            _io = new MeleeWeapon(_attackDistance, _attackPower, _attackDuration, _damageDelay, _blockAngle, _blockPower, this.transform);
        }

        private void OnDestroy()
        {
            _io.Destroy();
        }
    }

    /// <summary>
    /// Takeable armor that reacts to its own active-interaction events. An onBody HoldInteraction
    /// starts a BlockInteraction and dresses the wearer. Removing it undresses the wearer and
    /// breaks those BlockInteractions.
    /// </summary>
    public class ClothArmor : TakebleObject
    {
        private int _appearance = 0;
        private float _blockPower= 0.5f;

        public ClothArmor(int appearance, float blockPower, Transform takebleObjectTransform)
            : base(takebleObjectTransform)
        {
            _blockPower = blockPower;
            _appearance = appearance;
            // The subscriptions are removed in Destroy.
            OnAddActiveInteraction += OnAddInteraction;
            OnRemoveActiveInteraction += OnRemoveInteraction;
        }
        public float BlockPower
        {
            get { return _blockPower; }
        }

        public int Appearance
        {
            get { return _appearance; }
        }

        public override void Destroy()
        {
            base.Destroy();
            OnAddActiveInteraction -= OnAddInteraction;
            OnRemoveActiveInteraction -= OnRemoveInteraction;
        }

        private void OnAddInteraction(Interaction intr)
        {
            var holdInter = intr as HoldInteraction;
            if (holdInter != null)
            {
                if (holdInter.TakingType == TakingTypes.onBody)
                {
                    new BlockInteraction(holdInter.MasterObject as Human, this).Start();
                    // Appearance selects the entry in TPCComponentsAsset.Instance.Clothes worn by
                    // the holder.
                    CharacterBuilderStatic.DressCloth(holdInter.MasterObject.ObjTransform, TPCComponentsAsset.Instance.Clothes[Appearance],null);
                }
            }
        }

        private void OnRemoveInteraction(Interaction intr)
        {
            var holdInter = intr as HoldInteraction;
            if (holdInter != null)
            {
                if (holdInter.TakingType == TakingTypes.onBody)
                {
                    // Passes null clothing to undress the wearer.
                    CharacterBuilderStatic.DressCloth(holdInter.MasterObject.ObjTransform, null, null);
                    foreach (var i in ActiveInteractions)
                    {
                        if (i is BlockInteraction && i.SubmessiveObject == this) i.Break();
                    }
                }
            }
        }
    }
}
