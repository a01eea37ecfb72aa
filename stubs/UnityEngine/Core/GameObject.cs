// Unity engine stand-in: UnityEngine.GameObject - components, activation, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a game object's component list, with its own Transform first, and sends activation,
    /// Awake and message calls to Engine only for objects in the scene; objects built while
    /// Engine.BuildingTemplate is set stay out of the scene.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _inScene;
        bool _activeSelf = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, !Engine.BuildingTemplate) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _transform = new Transform();
            _transform._go = this;
            _components.Add(_transform);
            if (inScene) { _inScene = true; Engine.SceneObjects.Add(this); }
        }

        public Transform transform { get { return _transform; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var all = _transform.CollectChildren<Transform>(true).Select(t => t.gameObject).ToList();
            var before = all.Select(g => g.activeInHierarchy).ToList();
            _activeSelf = value;
            if (!_inScene) return;
            for (int i = 0; i < all.Count; i++)
            {
                bool now = all[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in all[i]._components.ToArray())
                {
                    if (now) Engine.Activate(c);
                    else Engine.Deactivate(c);
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _components.Add(c);
            if (_inScene) Engine.Enter(c);
            return c;
        }
        internal Component AddComponentNoAwake(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _transform.CollectChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _transform.FindInParent<T>(); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // The tag is never checked against a list of defined tags, so an unknown tag gives
            // null here, where Unity throws.
            return Engine.SceneObjects.FirstOrDefault(g => !g._destroyed && g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject Find(string name)
        {
            // Only the object's own name is compared, while Unity also reads a name containing '/'
            // as a path through the hierarchy.
            return Engine.SceneObjects.FirstOrDefault(g => !g._destroyed && g.activeInHierarchy && g.name == name);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in _components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c._destroyed) continue;
                    if (Engine.CallMessage(c, methodName, value)) received = true;
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
