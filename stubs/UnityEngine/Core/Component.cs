// Unity engine stand-in: Component, Behaviour and MonoBehaviour (invokes and coroutines by scaled or real time).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awakened;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public override string name { get { return _go.name; } set { _go.name = value; } }
        public bool CompareTag(string t) { return _go.tag == t; }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

        internal virtual void EngineAwake() { }
        internal virtual void EngineFrame(float dt) { }
        internal virtual void EngineDestroyed() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_go == null || !_go._inScene || !_go.activeInHierarchy || _destroyed) return;
                if (value) Engine.Activate(this);
                else Engine.CallMessage(this, "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && _go != null && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;
        internal readonly List<Engine.Invocation> _invokes = new List<Engine.Invocation>();
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _invokes.Add(new Engine.Invocation { Method = methodName, Due = Time.time + time, Repeat = repeatRate });
        }
        public void CancelInvoke() { _invokes.Clear(); }
        public void CancelInvoke(string methodName) { _invokes.RemoveAll(i => i.Method == methodName); }

        /// <summary>
        /// The routine is started and its first step runs even when the GameObject is inactive,
        /// unlike Unity, which refuses to start a coroutine on an inactive GameObject and logs an
        /// error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            _coroutines.Add(c);
            Engine.Guard(c.Advance);
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in _coroutines) c.Done = true; }
    }
}
