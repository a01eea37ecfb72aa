// Stand-in for the iRobi UV paint asset: paints decals onto objects. Nothing is drawn here; each paint
// is recorded, and a restore removes the object's paint.
using System.Collections.Generic;
using UnityEngine;

namespace iRobi
{
    public static class UVPaint
    {
        public class Paint
        {
            public GameObject target;
            public Vector3 position;
            public Quaternion rotation;
            public Texture2D decal;
            public float size;
            public Color color;
        }

        private static float _size = 1f;
        private static Color _color = Color.white;

        public static readonly List<Paint> Painted = new List<Paint>();

        public static float DecalSize(float size)
        {
            return _size = size;
        }

        public static void DecalColor(Color color)
        {
            _color = color;
        }

        public static void Create(GameObject target, Vector3 position, Quaternion rotation, Texture2D decal)
        {
            Create(target, position, rotation, decal, _size);
        }

        public static void Create(GameObject target, Vector3 position, Quaternion rotation, Texture2D decal, float size)
        {
            if (target == null) return;
            Painted.Add(new Paint { target = target, position = position, rotation = rotation, decal = decal, size = size, color = _color });
        }

        public static void FullRestore(GameObject target)
        {
            Painted.RemoveAll(p => p.target == target);
        }
    }
}
