/*
 * A particle's first collision paints a random texture onto the collider it hit, and then the
 * emitting GameObject destroys itself, so each instance paints at most once.
 * BloodUVPaintAutoRestore adds 0.01 to index every second. Once index exceeds 1, after about 100
 * seconds, it fully restores the object's texture, clears its entry in the shared paint count and
 * removes itself.
 */
using DZ_TPCEffectSystem;
using System;
using System.Collections.Generic;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

public class BloodUVPaint : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;

    [SerializeField]
    private Texture2D[] _decals;

    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    // Use this for initialization
    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnParticleCollision(GameObject other)
    {

        m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        if (m_CollisionEvents.Count > 0)
        {

            iRobi.UVPaint.DecalColor(Color.white);

            Debug.Log( m_CollisionEvents[0].normal );

            GameObject paintTarget = m_CollisionEvents[0].colliderComponent.gameObject;

            // The paint origin sits one unit out from the hit point along the surface normal.
            Vector3 position = m_CollisionEvents[0].intersection + m_CollisionEvents[0].normal;

            // The projection direction comes from this emitter's rotation, not from the surface
            // normal.
            Quaternion rotation = transform.rotation;

            Texture2D decal = _decals[UnityEngine.Random.Range(0, _decals.Length)];

            iRobi.UVPaint.Create(paintTarget, position, rotation, decal, iRobi.UVPaint.DecalSize(2)); // select GameObject you want painted

            // The whole emitter object is destroyed once it has painted.
            Destroy(gameObject);
        }

    }
}


namespace DZ_TPCEffectSystem
{
    public class BloodUVPaintAutoRestore : MonoBehaviour
    {
        public Texture2D _restore;
        /// <summary>
        /// Restore progress from 0 upward. BloodUVPaintController sets it back to 0 on a new hit,
        /// which delays the restore.
        /// </summary>
        public float index;

        
        void Start()
        {
            InvokeRepeating("Restore", 1, 1);
        }

        private void OnDestroy()
        {
        }

        private void Restore()
        {
            // Each one-second tick adds 0.01, so from 0 the threshold is passed after about 100
            // ticks.
            index += 0.01f;
            if (index > 1)
            {
                iRobi.UVPaint.FullRestore(gameObject);
                BloodUVPaintController.ObjectsPaintedCount.Remove(gameObject);
                Destroy(this);
            }
        }
    }
}
