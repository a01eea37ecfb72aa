// Part of the Unity engine stand-in: UnityEventBase, the persistent calls an asset sets on an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void InvokePersistent(object[] args)
        {
            if (m_PersistentCalls == null) return;
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }
    }
}
