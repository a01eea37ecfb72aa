// Stand-in for Final IK (RootMotion.FinalIK): the interaction system, interaction objects and targets,
// the full body biped effectors and their weights. No IK is solved; interactions only run their events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector { LeftHand, RightHand }

    public class IKEffector
    {
        public float positionWeight;
        public float rotationWeight;
    }

    public class IKSolverFullBodyBiped
    {
        private readonly Dictionary<FullBodyBipedEffector, IKEffector> _effectors = new Dictionary<FullBodyBipedEffector, IKEffector>();

        public IKEffector GetEffector(FullBodyBipedEffector effector)
        {
            if (!_effectors.TryGetValue(effector, out var e)) _effectors[effector] = e = new IKEffector();
            return e;
        }
    }

    /// <summary>
    /// FullBodyBipedIK here is a plain object that holds its own solver, whereas in Final IK it is
    /// a MonoBehaviour component on the character.
    /// </summary>
    public class FullBodyBipedIK
    {
        public readonly IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    public class InteractionTarget : MonoBehaviour
    {
        public FullBodyBipedEffector effectorType;
    }

    public class InteractionObject : MonoBehaviour
    {
        [Serializable]
        public class Message
        {
            public string function;
            public GameObject recipient;
        }

        [Serializable]
        public class InteractionEvent
        {
            public float time;
            public Message[] messages = new Message[0];

            public void Send()
            {
                foreach (var m in messages)
                    if (m != null && m.recipient != null && !string.IsNullOrEmpty(m.function)) m.recipient.SendMessage(m.function);
            }
        }

        public Transform targetsRoot;
        public Transform positionOffsetSpace;
        public InteractionEvent[] events = new InteractionEvent[0];

        public InteractionTarget[] GetTargets()
        {
            return (targetsRoot != null ? targetsRoot : transform).GetComponentsInChildren<InteractionTarget>();
        }
    }

    // One interaction per effector; its time runs in LateUpdate and each event is sent when its time
    // comes. The interaction ends after its last event or on StopInteraction.
    public class InteractionSystem : MonoBehaviour
    {
        private class Running
        {
            public InteractionObject obj;
            public float time;
            public bool begun;
        }

        public FullBodyBipedIK ik { get; } = new FullBodyBipedIK();

        private readonly Dictionary<FullBodyBipedEffector, Running> _running = new Dictionary<FullBodyBipedEffector, Running>();

        public bool StartInteraction(FullBodyBipedEffector effector, InteractionObject interactionObject, bool interrupt)
        {
            if (interactionObject == null || (!interrupt && _running.ContainsKey(effector))) return false;
            _running[effector] = new Running { obj = interactionObject };
            return true;
        }

        public bool StopInteraction(FullBodyBipedEffector effector)
        {
            return _running.Remove(effector);
        }

        private void LateUpdate()
        {
            foreach (var pair in new List<KeyValuePair<FullBodyBipedEffector, Running>>(_running))
            {
                var r = pair.Value;
                if (!IsRunning(pair.Key, r)) continue;
                if (r.obj == null) { _running.Remove(pair.Key); continue; }
                float from = r.begun ? r.time : float.NegativeInfinity, end = 0;
                r.begun = true;
                r.time += Time.deltaTime;
                foreach (var e in r.obj.events)
                {
                    if (e == null) continue;
                    end = Mathf.Max(end, e.time);
                    if (e.time > from && e.time <= r.time)
                    {
                        e.Send();
                        if (!IsRunning(pair.Key, r) || r.obj == null) break;
                    }
                }
                if (IsRunning(pair.Key, r) && r.time >= end) _running.Remove(pair.Key);
            }
        }

        private bool IsRunning(FullBodyBipedEffector effector, Running r)
        {
            return _running.TryGetValue(effector, out var cur) && cur == r;
        }
    }
}
