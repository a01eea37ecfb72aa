// Part of the Unity engine stand-in: Animator. Parameters are stored (no animation runs); bones are found by Mixamo name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter name is accepted and stored here; Unity warns when a parameter that the
        /// controller does not define is set or read.
        /// </summary>
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { float v; return _floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        /// <summary>
        /// A trigger is stored here as a bool that stays true, so GetBool reads it as true; Unity
        /// resets a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { _bools[name] = true; }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return Find(transform, "mixamorig:" + humanBoneId); }

        static Transform Find(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (c.name == name) return c;
                var r = Find(c, name);
                if (r != null) return r;
            }
            return null;
        }
    }
}
