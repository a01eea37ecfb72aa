// Unity engine stand-in: the attributes the scripts use (they only mark, nothing reads them but the serializer).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
