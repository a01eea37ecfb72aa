// Part of the Unity engine stand-in: PersistentCall, a UnityEvent call set in an asset: target object, method name and an
// optional argument (parsed to the method's one parameter), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            var go = target as GameObject;
            // When the target is a GameObject, the object and then each of its components are
            // tried in order, and the first with a matching method is called; Unity calls the
            // method on the target object alone.
            IEnumerable<object> receivers = go != null ? new object[] { go }.Concat(go.GetComponents<Component>()) : new object[] { target };
            foreach (var r in receivers.ToArray())
            {
                object[] args;
                var m = Find(r.GetType(), dynamicArgs, out args);
                if (m == null) continue;
                m.Invoke(r, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture);
                return;
            }
        }

        MethodInfo Find(Type type, object[] dynamicArgs, out object[] args)
        {
            args = null;
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (argument != null)
                    {
                        if (ps.Length != 1) continue;
                        args = new[] { Parse(argument, ps[0].ParameterType) };
                        return m;
                    }
                    if (ps.Length == 0) { args = null; return m; }
                    if (dynamicArgs != null && ps.Length == dynamicArgs.Length
                        && ps.Select((p, i) => dynamicArgs[i] == null || p.ParameterType.IsInstanceOfType(dynamicArgs[i])).All(x => x))
                    { args = dynamicArgs; return m; }
                }
            return null;
        }

        /// <summary>
        /// The argument is kept as text and converted to the parameter's type when the call runs;
        /// Unity stores persistent arguments already typed.
        /// </summary>
        static object Parse(string s, Type t)
        {
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }
}
