using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Cameras
{
    /// <summary>
    /// Runs in edit mode as well, so FollowTarget must cope with Application.isPlaying being false;
    /// SmoothDamp is skipped there.
    /// </summary>
    [ExecuteInEditMode]
    public class AutoCamWithTargetGetter : PivotBasedCameraRig
    {
        // This script is designed to be placed on the root object of a camera rig,
        // comprising 3 gameobjects, each parented to the next:

        // 	Camera Rig
        // 		Pivot
        // 			Camera
        public Transform Target
        {
            get { return m_Target; }
        }

        [SerializeField] private bool m_FollowVelocity = false;         // whether the rig should be aligned with the direction of travel

        float m_LastFlatAngle;                                          // The relative angle of the target and the rig from the previous frame.
        float m_CurrentTurnAmount;                                      // How much to turn the camera
        float m_TurnSpeedVelocityChange;                                // The change in the turn speed velocity
        [SerializeField] private float m_MoveSpeed = 3;                 // How fast the rig will move to keep up with the target's position.
        [SerializeField] private float m_TurnSpeed = 1;                 // How fast the rig will turn to keep up with the target's rotation.
        [SerializeField] private float m_RollSpeed = 0.2f;              // How fast the rig will roll (around Z axis) to match target's roll.
        [SerializeField] private bool m_FollowTilt = true;              // Whether the rig will tilt (around X axis) with the target.
        [SerializeField] private float m_SpinTurnLimit = 90;            // The threshold beyond which the camera stops turning.
        [SerializeField] private float m_TargetVelocityLowerLimit = 4f; // the minimum velocity above which the camera turns towards the object's velocity
        [SerializeField] private float m_SmoothTurnTime = 0.2f;         // the smoothing for the camera's rotation

        private Vector3 m_RollUp = Vector3.up;                          // The roll of the camera around the z axis ( derived from Target's roll )

        /// <summary>
        /// Moves the rig toward the target and eases its rotation toward the target's forward and
        /// up; turn rate is scaled by m_CurrentTurnAmount, which falls toward 0 when the target
        /// spins fast.
        /// </summary>
        protected override void FollowTarget(float deltaTime)
        {
            // if no target, or no time passed then we quit early, as there is nothing to do
            if (!(deltaTime > 0) || m_Target == null)
            {
                return;
            }

            // initialise some vars, we'll be modifying these in a moment
            var targetForward = m_Target.forward;
            var targetUp = m_Target.up;

            // Velocity mode reads targetRigidbody, so the target needs a Rigidbody while playing.
            if (m_FollowVelocity && Application.isPlaying)
            {
                // in follow velocity mode, the camera's rotation is aligned towards the object's velocity direction
                // but only if the object is traveling faster than a given threshold.

                if (targetRigidbody.velocity.magnitude > m_TargetVelocityLowerLimit)
                {
                    // velocity is high enough, so we'll use the target's velocty
                    targetForward = targetRigidbody.velocity.normalized;
                    targetUp = Vector3.up;
                }
                else
                {
                    // otherwise we'll use the real-world up vector
                    targetUp = Vector3.up;
                }
                // The turn amount eases toward 1 over m_SmoothTurnTime, so after a switch from
                // rotation mode the camera regains full turning gradually.
                m_CurrentTurnAmount = Mathf.SmoothDamp(m_CurrentTurnAmount, 1, ref m_TurnSpeedVelocityChange,
                                                     m_SmoothTurnTime);
            }
            else
            {
                // we're in 'follow rotation' mode, where the camera rig's rotation follows the object's rotation.
                // This section allows for the rotation from the object, so long as the object is only turning 
                // within a specific turn limit. This is to prevent the camera spinning on the spot if the target does a 180
                // very quickly, for example.

                // we need to get the angle of the target (relative to the camera rig's forward axis) in both the current
                // frame, and the previous frame.
                var currentFlatAngle = Mathf.Atan2(targetForward.x, targetForward.z)*Mathf.Rad2Deg;
                // Spin speed is in degrees per second. With the limit at 90, speeds at or below
                // 67.5 give a turn amount of 1, speeds at or above 90 give 0, and 78.75 gives 0.5.
                if (m_SpinTurnLimit > 0)
                {
                    // initialise the vars we'll fill
                    var targetSpinSpeed = Mathf.Abs(Mathf.DeltaAngle(m_LastFlatAngle, currentFlatAngle))/deltaTime;
                    var desiredTurnAmount = Mathf.InverseLerp(m_SpinTurnLimit, m_SpinTurnLimit*0.75f, targetSpinSpeed);
                    // The turn amount drops with a 0.1 s smoothing time and recovers with a 1 s
                    // one, so the camera stops turning quickly and resumes slowly.
                    var turnReactSpeed = (m_CurrentTurnAmount > desiredTurnAmount ? .1f : 1f);

                    if (Application.isPlaying)
                    {
                        m_CurrentTurnAmount = Mathf.SmoothDamp(m_CurrentTurnAmount, desiredTurnAmount,
                                                               ref m_TurnSpeedVelocityChange, turnReactSpeed);
                    }
                    else
                    {
                        // for editor mode, smoothdamp won't work because it uses deltaTime internally
                        m_CurrentTurnAmount = desiredTurnAmount;
                    }
                }
                else
                {
                    // this is the easiest way to handle this (assigning 1), because auto-orbit doesn't function in this mode anyway
                    m_CurrentTurnAmount = 1;
                }

                // Stored every frame so the next frame measures spin against this angle.
                m_LastFlatAngle = currentFlatAngle;
            }

            // Lerp with deltaTime*m_MoveSpeed is an exponential follow; a step of 1 or more snaps
            // straight to the target.
            transform.position = Vector3.Lerp(transform.position, m_Target.position, deltaTime*m_MoveSpeed);

            // camera's rotation is split into two parts, which can have independend speed settings:
            // rotating towards the target's forward direction (which encompasses its 'yaw' and 'pitch')
            if (!m_FollowTilt)
            {
                // Flattening a target that faces straight up or down leaves a zero vector, and
                // LookRotation cannot use that, so the rig's own forward is used instead.
                targetForward.y = 0;
                if (targetForward.sqrMagnitude < float.Epsilon)
                {
                    targetForward = transform.forward;
                }
            }
            // Built with the previous frame's roll-up, because m_RollUp is only updated after this
            // line.
            var rollRotation = Quaternion.LookRotation(targetForward, m_RollUp);

            // and aligning with the target object's up direction (i.e. its 'roll')
            m_RollUp = m_RollSpeed > 0 ? Vector3.Slerp(m_RollUp, targetUp, m_RollSpeed * deltaTime) : Vector3.up;
            // Rotation speed is the product of turn speed, the spin-limited turn amount and
            // deltaTime; a turn amount of 0 freezes yaw.
            transform.rotation = Quaternion.Lerp(transform.rotation, rollRotation, m_TurnSpeed*m_CurrentTurnAmount * deltaTime);
        }
    }
}
