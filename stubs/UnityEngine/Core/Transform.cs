// Unity engine stand-in: UnityEngine.Transform - local and world position, rotation and scale in a hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and scale, and derives world values by walking up the parent
    /// chain. SetParent also compares the object's active state before and after the move, and when
    /// it changes, has Engine activate or deactivate the components under it.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        static Quaternion Fix(Quaternion q) { return q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0 ? Quaternion.identity : q; }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = Fix(value); } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? Fix(value) : Quaternion.Inverse(_parent.rotation) * Fix(value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        /// <summary>
        /// Multiplies scales component by component and ignores parent rotation, which Unity's
        /// lossyScale takes into account.
        /// </summary>
        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Vector3.Scale(Inv(_localScale), Quaternion.Inverse(_localRotation) * (inParent - _localPosition));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var inParent = _parent == null ? v : _parent.InverseTransformVector(v);
            return Vector3.Scale(Inv(_localScale), Quaternion.Inverse(_localRotation) * inParent);
        }
        static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

        public void Rotate(Vector3 axis, float angle) { localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            var was = wasActive ? CollectChildren<Transform>(false) : null;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                if (p != null) _localScale = Vector3.Scale(scale, Inv(p.lossyScale)); else _localScale = scale;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive && gameObject._inScene)
                foreach (var t in nowActive ? CollectChildren<Transform>(false) : was)
                    foreach (var c in t.gameObject._components.ToArray())
                        if (nowActive) Engine.Activate(c); else Engine.Deactivate(c);
        }
        internal void DetachForDestroy() { if (_parent != null) _parent._children.Remove(this); _parent = null; }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return _children.Count; } }
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException from the list, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return _children[index]; }
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (var part in path.Split('/'))
            {
                cur = cur._children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

        internal T[] CollectChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject._components) if (!c._destroyed && c is T) r.Add((T)(object)c);
            foreach (var ch in t._children) Collect(ch, includeInactive, r);
        }
        internal T FindInParent<T>()
        {
            for (var t = this; t != null; t = t._parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }
}
