/*
 * An InteractiveObject that can be picked up or dropped through its TakeInteractionBuilder
 * children. ChecPosibleToTake finds a builder matching the current hold type and the requested
 * type and remembers it. StartTakeInteraction then wires OnTakeObject to that builder and starts
 * it. When the builder connects, OnTakeObject starts a HoldInteraction and breaks the pending
 * TakeInteraction.
 */
using UnityEngine;
using TPC_Controller;

namespace TPC_Controller.DZInteractiveObject
{
    public class TakebleObject : InteractiveObject
    {
        private HoldAnimationTypes _holdAnimationType;

        public TakebleObject(Transform takebleObjectTransform) : base(takebleObjectTransform)
        {
            // With no transform, no builder is initialised.
            if (ObjTransform == null) return;
            foreach (var builder in ObjTransform.GetComponentsInChildren<TakeInteractionBuilder>())
            {
                builder.Init(this);
            }
        }

        /// <summary> Проверяем, всне ли других действий </summary>
        public bool ChecPosibleToTake(Human human, TakingTypes type)
        {
            TakingTypes currentTakingType = TakingTypes.none;

            foreach (var intr in ActiveInteractions)
            {
                // Any active interaction owned by another object makes the object unavailable.
                if (intr.MasterObject != human) return false;

                if (intr is HoldInteraction) currentTakingType = (intr as HoldInteraction).TakingType;
            }
            
            /// Если ничего не держим в руках - слишком далеко от ТПС мы не должны быть
            if (currentTakingType == TakingTypes.none)
            {
                // A loose object more than 4 m away is rejected, for example one lying 5 m off. A
                // held object skips this check.
                if(Vector3.Distance(ObjTransform.position,human.ObjTransform.position) > 4.0f) return false;
            }


            // The first builder matching both the current and the requested type wins. For
            // example, held inRightHand with none requested selects a builder whose from-type is
            // inRightHand and whose type is none.
            foreach (var builder in ObjTransform.GetComponentsInChildren<TakeInteractionBuilder>())
            {
                if (builder.AvalibleFromTakingType == currentTakingType && builder.TakingType == type)
                {
                    _lastTakeInteractionBuilder = builder;
                    return true;
                }
            }
                
            return false;
        }

        private TakeInteractionBuilder _lastTakeInteractionBuilder;
        private Human _human;


        public bool StartTakeInteraction(Human human, TakingTypes type, bool initMode = false)
        {
            

            // Init-mode drop: the handler is attached only for the synchronous StartInteraction,
            // which connects at once in init mode. Without a none builder, it breaks this object's
            // HoldInteractions instead. Both paths return true.
            if (type == TakingTypes.none && initMode)
            {
                foreach (var tib in ObjTransform.GetComponentsInChildren<TakeInteractionBuilder>())
                {
                    if(tib.TakingType == TakingTypes.none)
                    {
                        tib.OnTakeObject += OnTakeObject;
                        _human = human;
                        tib.StartInteraction(human, initMode);
                        tib.OnTakeObject -= OnTakeObject;
                        return true;    
                    }
                }
                foreach (var i in ActiveInteractions)
                {
                    if (i is HoldInteraction && i.SubmessiveObject == this) i.Break();
                }
                return true;
            }

            if (!ChecPosibleToTake(human, type)) return false;

            // Clears the handler from every builder so only the chosen one can raise it. Removing
            // a handler that was never added does nothing.
            foreach(var tib in ObjTransform.GetComponentsInChildren<TakeInteractionBuilder>()) tib.OnTakeObject -= OnTakeObject;

            _lastTakeInteractionBuilder.OnTakeObject += OnTakeObject;

            // Set before starting, because OnTakeObject builds the HoldInteraction with this
            // Human.
            _human = human;
            _lastTakeInteractionBuilder.StartInteraction(human, initMode);


            return true;
        }

        private void OnTakeObject(TakingTypes takingType, HoldAnimationTypes holdType)
        {
            // The HoldInteraction starts before the TakeInteraction is broken, and only the first
            // matching TakeInteraction is broken.
            new HoldInteraction(takingType, _human, this, holdType).Start();
            
            foreach (var i in ActiveInteractions)
            {
                if (i is TakeInteraction && i.SubmessiveObject == this)
                {
                    i.Break();
                    return;
                }
            }
            
        }
    }
}
