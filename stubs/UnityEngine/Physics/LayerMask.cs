// Part of the Unity engine stand-in: LayerMask with Unity's built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        int m_Mask;
        public int value { get { return m_Mask; } }

        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        /// <summary>
        /// Only built-in names resolve; project-defined layers give -1, unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == null ? -1 : System.Array.IndexOf(Names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
