/*
 * Cloth armour item that adds a block power, set once in the constructor and kept in serialized
 * data.
 */
using System;
using UnityEngine;

namespace DZ_RPG_Engine
{
    [Serializable]
    public class ClothArmor : RPGGameObject
    {
        [SerializeField]
        private float _blockPower;

        public ClothArmor(Vector3 position, Quaternion orientation, float blockPower, int appearance, float weight)
            : base(position, orientation, appearance, weight)
        {
            _blockPower = blockPower;
        }

        public float BlockPower
        {
            get { return _blockPower; }
        }
    }
}
