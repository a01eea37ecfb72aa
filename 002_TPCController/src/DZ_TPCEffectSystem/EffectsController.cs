/*
 * Spawns hit effects from global combat events. A block spawns a random spark prefab at the hit
 * point. Damage spawns one of three blood prefabs, chosen by the damage value, facing back along
 * the damage vector. For humans with an animator the blood is parented to the spine bone.
 */
using UnityEngine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;

namespace DZ_TPCEffectSystem
{
    public class EffectsController : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _sparks;
        [SerializeField]
        private Transform[] _blood;

        void Start()
        {
            TPCGlobalEventSystem.OnBlock += OnBlock;
            TPCGlobalEventSystem.OnDamage += OnDamage;
        }

        private void OnDestroy()
        {
            TPCGlobalEventSystem.OnBlock -= OnBlock;
            TPCGlobalEventSystem.OnDamage -= OnDamage;
        }

        private void OnDamage(DamageParameters damag, InteractiveObject reciver)
        {
            // Chooses a tier: a value of 5 or more uses [0], from 3 up to 5 uses [1], and below 3
            // uses [2]. For example, 4 gives [1], and 2 gives [2] because the second test
            // overrides the first. _blood needs three entries.
            Transform bloodPrefab = _blood[0];
            if (damag.Value < 5)
            {
                bloodPrefab = _blood[1];
            }
            if (damag.Value < 3)
            {
                bloodPrefab = _blood[2];
            }
            // An angle of 0 makes this rotation the identity, so the facing actually comes from
            // the forward assignment on the next line.
            Transform blood = Instantiate(bloodPrefab, damag.Point, Quaternion.AngleAxis(0, -damag.Vector));
            blood.forward = -damag.Vector;
            if (reciver is Human h && h.Data.AnimatorTPC != null)
            {
                // Parenting to the spine bone makes the blood move with the body.
                blood.SetParent(h.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Spine));
            }
        }

        private void OnBlock(DamageParameters damag, InteractiveObject reciver)
        {
            Instantiate(_sparks[Random.Range(0, _sparks.Length)], damag.Point, Quaternion.identity);
        }

        void Update()
        {

        }
    }
}
