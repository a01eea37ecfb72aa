/*
 * Weapon and cloth templates, loaded on first access to Instance. The getters hand out copies, so
 * the templates themselves stay unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DZ_RPG_Engine
{
    // Каталог предметов (Resources/RPGObjectsAsset).
    public class RPGObjectsAsset : ScriptableObject
    {
        [SerializeField]
        private List<Weapon> _weapons = new List<Weapon>();
        [SerializeField]
        private List<ClothArmor> _clothes = new List<ClothArmor>();

        private static RPGObjectsAsset _instance;
        public static RPGObjectsAsset Instance
        {
            get
            {
                // Unity's == also treats a destroyed asset as null, so in that case the asset is
                // loaded again.
                if (_instance == null)
                    _instance = Resources.Load<RPGObjectsAsset>("RPGObjectsAsset");
                return _instance;
            }
        }

        // Новая копия index-го оружия данного типа.
        public Weapon GetWeapon(int index, WeaponType type)
        {
            // The index counts only weapons of the given type, in list order: index 1 with twoHand
            // is the second twoHand weapon. An index that is too high throws.
            return (Weapon)_weapons.FindAll(w => w.Weapon_Type == type)[index].Copy();
        }

        public ClothArmor GetCloth(int index)
        {
            return (ClothArmor)_clothes[index].Copy();
        }
    }
}
