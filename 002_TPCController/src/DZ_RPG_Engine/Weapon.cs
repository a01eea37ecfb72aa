/*
 * Weapon item whose type and length (default 1) come only from serialized data; no constructor
 * sets them.
 */
using System;
using UnityEngine;

namespace DZ_RPG_Engine
{
    [Serializable]
    public class Weapon : RPGGameObject
    {
        [SerializeField]
        private WeaponType _weaponType;
        [SerializeField]
        private float _length = 1f;

        public WeaponType Weapon_Type
        {
            get { return _weaponType; }
        }

        public float Length
        {
            get { return _length; }
        }
    }
}
