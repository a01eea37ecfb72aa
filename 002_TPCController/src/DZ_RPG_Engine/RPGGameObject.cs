/*
 * Base for RPG items and characters: pose, appearance and weight, plus a runtime link to the
 * carrying character. Copy yields a shallow clone with that link cleared.
 */
using System;
using UnityEngine;

namespace DZ_RPG_Engine
{
    // Базовый рпг-объект. Позиция и ориентация хранятся во float-полях: Vector3/Quaternion не [Serializable].
    [Serializable]
    public abstract class RPGGameObject
    {
        private float _posX, _posY, _posZ;
        private float _rotX, _rotY, _rotZ, _rotW;

        [SerializeField]
        private int _appearance;
        [SerializeField]
        private float _weight;

        // Кто несёт объект (восстанавливается после загрузки).
        [NonSerialized]
        public HumanCharacter CarredBy;

        protected RPGGameObject() { }

        protected RPGGameObject(Vector3 position, Quaternion orientation, int appearance, float weight)
        {
            Position = position;
            Orientation = orientation;
            _appearance = appearance;
            _weight = weight;
        }

        public Vector3 Position
        {
            get { return new Vector3(_posX, _posY, _posZ); }
            set { _posX = value.x; _posY = value.y; _posZ = value.z; }
        }

        public Quaternion Orientation
        {
            // An object whose pose was never set returns (0,0,0,0) rather than the identity
            // rotation.
            get { return new Quaternion(_rotX, _rotY, _rotZ, _rotW); }
            set { _rotX = value.x; _rotY = value.y; _rotZ = value.z; _rotW = value.w; }
        }

        public int Appearance
        {
            get { return _appearance; }
        }

        // Новая копия, никем не несомая.
        internal RPGGameObject Copy()
        {
            // MemberwiseClone copies fields shallowly, so reference fields such as a
            // HumanCharacter's ClosedOnHuman would be shared with the source.
            var copy = (RPGGameObject)MemberwiseClone();
            copy.CarredBy = null;
            return copy;
        }
    }
}
