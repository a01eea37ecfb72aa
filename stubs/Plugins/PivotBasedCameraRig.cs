// Stand-in for Standard Assets Cameras' PivotBasedCameraRig: a rig that follows its target each fixed
// step and targets the object tagged "Player" while it has none.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public abstract class PivotBasedCameraRig : MonoBehaviour
    {
        [SerializeField] protected Transform m_Target;
        protected Rigidbody targetRigidbody;

        protected abstract void FollowTarget(float deltaTime);

        protected virtual void FixedUpdate()
        {
            if (m_Target == null || !m_Target.gameObject.activeInHierarchy)
            {
                var player = GameObject.FindGameObjectWithTag("Player");
                if (player != null) SetTarget(player.transform);
            }
            FollowTarget(Time.fixedDeltaTime);
        }

        public virtual void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
            targetRigidbody = newTransform != null ? newTransform.GetComponent<Rigidbody>() : null;
        }
    }
}
