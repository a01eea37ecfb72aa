/*
 * Paints blood onto textures when the global damage event fires. The damaged object is painted at
 * the hit point. Any melee weapon that the damage source holds in its right hand or both hands is
 * painted as well. A static per-object counter stops painting after four hits. A
 * BloodUVPaintAutoRestore is attached to each painted object. It later restores the texture and
 * drops the count, and any new hit restarts its countdown.
 */
using System.Collections.Generic;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace DZ_TPCEffectSystem
{
    public class BloodUVPaintController : MonoBehaviour
    {
        [SerializeField]
        private Texture2D[] _decals;
        [SerializeField]
        private Texture2D _restore;

        /// <summary>
        /// Counts hits per painted object and is shared with BloodUVPaintAutoRestore, which removes
        /// an object's entry when it restores it.
        /// </summary>
        static private Dictionary<GameObject, int> _objectsPaintedCount = new Dictionary<GameObject, int>();

        private void Start()
        {
            TPCGlobalEventSystem.OnDamage += OnDamage;
            // Replacing the static dictionary here drops the counts kept by any earlier
            // controller.
            _objectsPaintedCount = new Dictionary<GameObject, int>();
            iRobi.UVPaint.DecalSize(0.7f);
        }

        private void OnDestroy()
        {
            TPCGlobalEventSystem.OnDamage -= OnDamage;
        }

        public static Dictionary<GameObject, int> ObjectsPaintedCount { get => _objectsPaintedCount; }

        private void OnDamage(TPC_Controller.DamageParameters damag, TPC_Controller.DZInteractiveObject.InteractiveObject reciver)
        {
            // The paint origin is the hit point moved back by the damage vector, and the paint is
            // aimed along that vector toward the hit.
            PaintObj(reciver.ObjTransform.gameObject, damag.Vector, damag.Point - damag.Vector);
            foreach (Interaction item in damag.Source.ActiveInteractions)
            {
                if (item is HoldInteraction h && item.SubmessiveObject is MeleeWeapon w)
                {
                    if (h.TakingType == TakingTypes.inBothHands || h.TakingType == TakingTypes.inRightHand)
                    {
                        // The weapon is painted at its own position with the damage direction
                        // reversed.
                        PaintObj(w.ObjTransform.gameObject, -damag.Vector, w.ObjTransform.position);
                    }
                }
            }
        }

        private void PaintObj(GameObject go, Vector3 vector, Vector3 point)
        {
            if (ObjectsPaintedCount.ContainsKey(go))
            {
                ObjectsPaintedCount[go]++;
            }
            else
            {
                ObjectsPaintedCount.Add(go, 1);
            }
            // The count is raised before this test, so hits 1 to 4 paint and the fifth and later
            // only refresh the restore timer.
            if (ObjectsPaintedCount[go] < 5)
            {
                // Each direction axis is jittered by up to ±0.1 so that repeated hits do not line
                // up exactly.
                iRobi.UVPaint.Create(go, point, Quaternion.LookRotation(vector + new Vector3(
                    UnityEngine.Random.Range(-0.1f,0.1f),
                    UnityEngine.Random.Range(-0.1f,0.1f),
                    UnityEngine.Random.Range(-0.1f,0.1f))),
                    _decals[UnityEngine.Random.Range(0, _decals.Length)]);
            }

            BloodUVPaintAutoRestore autoRestore = go.GetComponent<BloodUVPaintAutoRestore>();
            if (autoRestore == null)
            {
                autoRestore = go.AddComponent<BloodUVPaintAutoRestore>();
                autoRestore._restore = _restore;
            }
            else
            {
                // Resetting index restarts the restore countdown for an object that is already
                // bloodied.
                autoRestore.index = 0;
            }
        }
    }
}
