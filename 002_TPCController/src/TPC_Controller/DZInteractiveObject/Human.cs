/*
 * Wraps a character as an InteractiveObject. The constructor collects the body attach points by
 * taking type, creates the action containers and subscribes to the global destroy event. Each
 * Update releases one queued IK effector and then refreshes the list of visible objects, at most
 * once per second. That list feeds GetPosibleInteractionsOnVisible, which offers a TakeInteraction
 * for each free attach point that a visible takeable object accepts.
 */
using System;
using TPC_Controller.DZInteractiveObject;
using RootMotion.FinalIK;
using UnityEngine;
using System.Collections.Generic;

namespace TPC_Controller.DZInteractiveObject
{
public class Human : InteractiveObject
{
    #region [Fields]

    private InteractionSystem _interactionSystem;
    private DataTPC _data;

    #region [ ActionCollections ]

    private ActionContainerCollection _actions;

    #endregion
    #endregion

    #region [ Ctor ]
    public Human(DataTPC data, Transform character) : base(character)
    {
        // Both containers register with the TPCController on this transform, so the character must
        // carry that component.
        _actions = new ActionContainerCollection(ObjTransform);

        /// Получить точки, в которых можно оружия
        foreach (var pivot in character.GetComponentsInChildren<TakingTypePivot>())
        {
            // Dictionary.Add throws on a duplicate key, so each TakeType may appear on at most one
            // pivot under the character.
            _posiblesToTake.Add(pivot.TakeType, pivot.transform);            
        }

        _data = data;
        _interactionSystem = character.GetComponent<InteractionSystem>();

        // A static event keeps a reference to this handler, so Destroy must remove it.
        InteractiveObject.OnInteractiveObjectDestroyed += OnIntrObjDestroy; // Отлавливаем, если объект уничтожался
    }

    #endregion

    #region [ Методы свойства ]
    public InteractionSystem Interaction_System
    {
        get { return _interactionSystem; }
    }

    /// <summary>
    /// TakeInteractionBuilder pushes effectors here. Update pops one per call, and the builder's
    /// FixedUpdate starts no queued interaction until this stack is empty.
    /// </summary>
    private Stack<FullBodyBipedEffector> _stopStack = new Stack<FullBodyBipedEffector>();
    public Stack<FullBodyBipedEffector> StopStack
    {
        get { return _stopStack; }
    }


    /// <summary>
    /// Maps each taking type to its body attach transform. TakeInteractionBuilder uses it as the
    /// parent when connecting an object.
    /// </summary>
    private Dictionary<TakingTypes, Transform> _posiblesToTake = new Dictionary<TakingTypes, Transform>();
    public Dictionary<TakingTypes, Transform> PosiblesToTake
    {
        get { return _posiblesToTake; }
    }

    public DataTPC Data
    {
        get { return _data; }
    }

    public ActionContainerCollection Actions
    {
        get { return _actions; }
    }
    #endregion


    public override void Destroy()
    {
        base.Destroy();
        InteractiveObject.OnInteractiveObjectDestroyed -= OnIntrObjDestroy;
    }

    #region [ Проверка видимости других объектов]

    /// <summary>
    /// Starts as an empty array so GetVisible never returns null before the first check.
    /// CheckVisible replaces it as a whole.
    /// </summary>
    private InteractiveObject[] _visibleItems = new InteractiveObject[0];
    public InteractiveObject[] GetVisible()
    {
        return _visibleItems;
    }

    /// <summary>
    /// Rebuilds the array without the destroyed object, so callers stop seeing it before the next
    /// one-second check.
    /// </summary>
    private void OnIntrObjDestroy(InteractiveObject intrObj)
    {
        var list = new List<InteractiveObject>();
        list.AddRange(_visibleItems);

        list.Remove(intrObj);

        _visibleItems = list.ToArray();
    }

    // Константы
    float radius = 15.0f;
    /// <summary>
    /// Degrees from forward on either side, so 60 gives a 120-degree cone. Objects within
    /// distanceMinimum get double this, 120 degrees either side.
    /// </summary>
    float angle = 60.0f;

    float distanceMinimum = 2.0f; /// Проверять при поиске лучем - только НЕ ядом стоящие

    /// <summary>
    /// Game time of the next allowed visibility check.
    /// </summary>
    private float _nextTimeCheckVisible = 0.0f;

    /// <summary> Проверяем, кто ВИДИМ </summary>
    private void CheckVisible()
    {
        // Throttles the scan to one run per second of game time. The first call runs at once
        // because the field starts at 0.
        if (Time.time < _nextTimeCheckVisible) return;
        _nextTimeCheckVisible = Time.time + 1.0f;

        // Eye point one unit along up, the same point GetVisiblePos reports for a Human.
        var cur = ObjTransform.position + ObjTransform.up;
        var cur_dir = ObjTransform.forward;

        List<InteractiveObject> tempList = new List<InteractiveObject>();

        foreach (var intrObj in InteractiveObject.GetAll())
        {
            var visPos = intrObj.GetVisiblePos();

            var vec = visPos - cur;

            var vecNormalized = vec.normalized;

            var mag = vec.magnitude;

            // Если растояние меньше минмального > сразу включаем
            if (mag > radius) continue; // Дальше определённого расстояния не видно

            // For example, a target 10 m away and 30 degrees off forward passes the 15 m radius
            // and the 60-degree cone. It then needs a clear ray on layer mask 1, the Default
            // layer.
            if (mag > distanceMinimum)
            {
                if (Vector3.Angle(vecNormalized, cur_dir) > angle) continue; // Если не в поле видимости - то не видно

                // The ray stops short by the target's visible radius so it does not hit the target
                // itself. For a Human (0.7) at 10 m, the ray is 9.3 m long.
                if (Physics.Raycast(cur, vecNormalized, mag - intrObj.GetVisibleRadius(), 1)) continue; // Если перед глазами препядствие
            }
            else
            {
                // Close objects skip the raycast and use the wider cone.
                if (Vector3.Angle(vecNormalized, cur_dir) > angle * 2f) continue;
            }
            tempList.Add(intrObj);

        }

        _visibleItems = tempList.ToArray();
    }
    #endregion

    #region Events

    /// <summary>
    /// Stops at most one effector per call: it zeroes the effector's position and rotation weights,
    /// then stops its interaction.
    /// </summary>
    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // ждём, пока не кончатся команды Ik
        if (_stopStack.Count > 0)
        {
            Interaction_System.ik.solver.GetEffector(_stopStack.Peek()).positionWeight = 0f;
            Interaction_System.ik.solver.GetEffector(_stopStack.Peek()).rotationWeight = 0;


            Interaction_System.StopInteraction(_stopStack.Pop());
        }

        CheckVisible();
    }
    #endregion

    #region [ Реализация интерфейса ]
    /// <summary>
    /// Eye height used both as this character's viewpoint and as the point other viewers aim at.
    /// </summary>
    public override Vector3 GetVisiblePos()
    {
        return ObjTransform.position + ObjTransform.up;
    }

    /// <summary>
    /// Other viewers shorten their occlusion ray by this value.
    /// </summary>
    public override float GetVisibleRadius()
    {
        return 0.7f;
    }
    #endregion

    #region [ Методы получения информации о возможных действиях с окружением]
    /// <summary>
    /// Uses the visible list from the last throttled check, not a fresh scan.
    /// </summary>
    public Interaction[] GetPosibleInteractionsOnVisible()
    {
        List<Interaction> all = new List<Interaction>();
        foreach (var io in GetVisible())
        {
            all.AddRange(GetPosibleInteractions(io));
        }
        return all.ToArray();
    }

    /// <summary>
    /// Returns nothing while any TakeInteraction is active. Otherwise it marks attach points
    /// blocked by held objects: both hands block each hand, and either hand blocks both hands. For
    /// example, holding something inRightHand blocks inRightHand and inBothHands, so inLeftHand can
    /// still be offered. The none option is tested without that filter, and a non-takeable object
    /// yields an empty list.
    /// </summary>
    public override List<Interaction> GetPosibleInteractions(InteractiveObject interactiveObject)
    {
        List<Interaction> result = new List<Interaction>();

        List<TakingTypes> onInteractionNow = new List<TakingTypes>();
        // Список всех TakingType'ов - куда можно что-то взять из Inteactions                        
        if (ActiveInteractions.Length > 0)
            foreach (var i in ActiveInteractions)
            {
                if (i is TakeInteraction)
                {
                    return result; // Если до этого уже выполняем действие по взятию объекта в какую либо точку - ничего другого вернвть не можем
                }
                else if (i is HoldInteraction)
                {
                    var intr = (i as HoldInteraction);
                    onInteractionNow.Add(intr.TakingType);

                    if (intr.TakingType == TakingTypes.inBothHands)
                    {
                        onInteractionNow.Add(TakingTypes.inRightHand);
                        onInteractionNow.Add(TakingTypes.inLeftHand);
                    }
                    if (intr.TakingType == TakingTypes.inRightHand || intr.TakingType == TakingTypes.inLeftHand)
                    {
                        onInteractionNow.Add(TakingTypes.inBothHands);
                    }
                }
            }

        if (interactiveObject is TakebleObject)
        {
            var to = interactiveObject as TakebleObject;
            
            if (to.ChecPosibleToTake(this, TakingTypes.none))
            {
                result.Add(new TakeInteraction(_data, TakingTypes.none, this, to));
            }

            foreach (var place in this.PosiblesToTake.Keys)
            {
                if (onInteractionNow.Contains(place)) continue;

                if (to.ChecPosibleToTake(this, place)) result.Add(new TakeInteraction(_data, place, this, to));
            }
        }

        return result;
    }


    #endregion

    /// <summary>
    /// DataTPC stores the hold animation as its integer enum value.
    /// </summary>
    public void SetHoldAnimation(HoldAnimationTypes holdAnimation)
    {
        _data.HoldAnimationType = (int)holdAnimation;
    }

    /// <summary> Все контейнеры нальчия и действий </summary>
    public class ActionContainerCollection
    {
        /// <summary>
        /// Each container registers with the TPCController on tpcTransform as it is constructed.
        /// </summary>
        public ActionContainerCollection(Transform tpcTransform)
        {
            _attackActions = new MeeleAttackActionContainer(tpcTransform);
            _moving = new MoveActionContainer(tpcTransform);
        }

        private MeeleAttackActionContainer _attackActions;
        public MeeleAttackActionContainer Attacks
        {
            get { return _attackActions; }
        }
        MoveActionContainer _moving;

        public MoveActionContainer Moving
        {
            get { return _moving; }
        }
    }
}
}
