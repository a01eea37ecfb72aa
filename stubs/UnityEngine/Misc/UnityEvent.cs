// Part of the Unity engine stand-in: UnityEvent, persistent calls then runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in _listeners.ToArray()) l();
        }
    }
}
