// Part of the Unity engine stand-in: ParticleSystem. Each particle is a ray along the system's forward with a little
// spread; hits become collision events and OnParticleCollision(hit object) goes to the system's scripts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        const float Spread = 5f, Reach = 10f;

        public int burstCount;
        bool _emitted;
        readonly List<ParticleCollisionEvent> _events = new List<ParticleCollisionEvent>();

        internal override void EngineFrame(float dt)
        {
            // Unity starts scripts made during the frame before its updates: the burst waits for its own.
            if (_emitted || GetComponents<MonoBehaviour>().Any(m => m.enabled && !m._started)) return;
            _emitted = true;
            if (burstCount > 0) Emit(burstCount);
        }

        public void Emit(int count)
        {
            _events.Clear();
            var origin = transform.position;
            for (int i = 0; i < count; i++)
            {
                var dir = transform.rotation * Quaternion.Euler(Random.Range(-Spread, Spread), Random.Range(-Spread, Spread), 0) * Vector3.forward;
                var hit = Physics.RaycastAll(origin, dir, Reach).FirstOrDefault(h => !h.collider.isTrigger);
                if (hit.collider != null)
                    _events.Add(new ParticleCollisionEvent { intersection = hit.point, normal = hit.normal, colliderComponent = hit.collider });
            }
            foreach (var go in _events.Select(e => e.colliderComponent.gameObject).Distinct().ToList())
                gameObject.SendMessage("OnParticleCollision", go, SendMessageOptions.DontRequireReceiver);
        }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(_events.Where(e => e.colliderComponent != null && e.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }
    }
}
