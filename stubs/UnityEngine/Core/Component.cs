// Unity engine stand-in: Component, Behaviour and MonoBehaviour (invokes and coroutines by scaled or real time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awakened;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public override string name { get { return _go.name; } set { _go.name = value; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        public bool CompareTag(string t) { return _go.tag == t; }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { _go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }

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
        public bool IsInvoking() { return _invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return _invokes.Any(i => i.Method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            _coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in _coroutines) if (c.Routine == routine) c.Done = true; }
        public void StopAllCoroutines() { foreach (var c in _coroutines) c.Done = true; }

        public static void print(object message) { Debug.Log(message); }
    }
}
