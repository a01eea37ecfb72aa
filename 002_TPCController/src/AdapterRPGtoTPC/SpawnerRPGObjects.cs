/*
 * Turns an RPG object into its scene body according to its type: a Human prefab whose HumanAdapter
 * is given the character, a weapon prefab picked by Appearance, or a bare GameObject holding a new
 * cloth object built from Appearance and BlockPower.
 */
using UnityEngine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using DZ_RPG_Engine;

namespace AdapterRPGtoTPC
{
    // Spawns the game body of an RPG object; every spawned object is registered in RPGGOTransformsManager.
    public static class SpawnerRPGObjects
    {
        /// <summary>
        /// Returns the spawned interactive object: the body's Human, the weapon, or the cloth
        /// armour; null for other RPG objects.
        /// </summary>
        public static InteractiveObject Spawn(RPGGameObject rpgGameObject) {
            var asset = TPCComponentsAsset.Instance;

            if (rpgGameObject is HumanCharacter) {
                var character = Object.Instantiate(asset.HumanPrefab, rpgGameObject.Position, rpgGameObject.Orientation);
                var adapter = character.GetComponentInChildren<HumanAdapter>();
                adapter.HumanRPGObject = rpgGameObject as HumanCharacter;
                return InteractiveObject.Get(adapter.transform);
            }

            if (rpgGameObject is Weapon) {
                // Appearance is used as an index into TPCComponentsAsset.Weapons, so a value
                // outside that collection throws.
                var weapon = Object.Instantiate(asset.Weapons[rpgGameObject.Appearance], rpgGameObject.Position, rpgGameObject.Orientation);
                // RPGGOContainer on the weapon keeps a link back to its RPG object.
                weapon.AddComponent<RPGGOContainer>().RpgGameObject = rpgGameObject;
                return InteractiveObject.Get(weapon.transform);
            }

            // The full name is needed because both namespaces in use declare a ClothArmor.
            if (rpgGameObject is DZ_RPG_Engine.ClothArmor) {
                // Cloth has no prefab: an empty GameObject at the RPG pose hosts it, and the cloth
                // is handed to InteractiveObjectDestroyer on that object.
                var clothObj = new GameObject("ClothArmor");
                clothObj.transform.position = rpgGameObject.Position;
                clothObj.transform.rotation = rpgGameObject.Orientation;
                var cloth = new TPC_Controller.DZInteractiveObject.ClothArmor(rpgGameObject.Appearance, (rpgGameObject as DZ_RPG_Engine.ClothArmor).BlockPower, clothObj.transform);
                clothObj.AddComponent<RPGGOContainer>().RpgGameObject = rpgGameObject;
                clothObj.AddComponent<InteractiveObjectDestroyer>().IntrObject = cloth;
                return cloth;
            }

            return null;
        }
    }
}
