using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RegistryTests : GameTest
    {
        [Fact]
        public void RPGGOContainerRegistersItsObjectUntilDestroyed()
        {
            var go = new GameObject("sword");
            var weapon = RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand);
            go.AddComponent<RPGGOContainer>().RpgGameObject = weapon;
            Assert.Same(weapon, RPGGOTransformsManager.GetRPGGO(go.transform));

            Object.Destroy(go);
            Assert.Same(weapon, RPGGOTransformsManager.GetRPGGO(go.transform));
            Engine.Step();
            Assert.True(go == null);
            Assert.DoesNotContain(weapon, RPGGOTransformsManager.GetAllRPG());
        }
    }
}
