/*
 * Plays a short slow-motion kill cam. The static OnHumanKilling call reaches every enabled
 * instance. Each one targets the victim's hips bone, disables CameraAutoOffseter and registers a
 * 0.15 time-scale limit with TimeScaleManager. For 0.3 seconds of Time.time, physics steps turn
 * the camera toward the victim and creep closer. When the victim is not the player, they also
 * orbit around the victim. StopEffect undoes the disabling and the limit when the time runs out,
 * the victim is gone, or the component is disabled.
 */
using DZTimeScale;
using System;
using UnityEngine;

namespace TPC_Controller
{
    public class CameraShowingInterestingEvents : MonoBehaviour
    {
        private const float _duration = 0.3f;
        private const float _timeScale = 0.15f;

        /// <summary>
        /// Static, so one kill notifies every enabled instance that subscribed in OnEnable.
        /// </summary>
        private static Action<Transform> OnKillingEvent;

        private float _stopTime;

        private Transform _interestingObject;

        private TimeScaleLimit _timeLimit;
        private CameraAutoOffseter _cameraAutoOffseter;

        public static void OnHumanKilling(Transform humanObjectTransform)
        {
            if (OnKillingEvent != null)
            {
                OnKillingEvent(humanObjectTransform);
            }
        }

        private void OnEnable()
        {
            _cameraAutoOffseter = GetComponent<CameraAutoOffseter>();
            OnKillingEvent += OnKilling;
        }

        private void OnDisable()
        {
            OnKillingEvent -= OnKilling;
            StopEffect();
        }

        private void FixedUpdate()
        {
            // A _stopTime of 0 marks that no effect is running.
            if (_stopTime == 0)
            {
                return;
            }
            if (_stopTime <= Time.time || _interestingObject == null)
            {
                StopEffect();
                return;
            }
            Vector3 locInterest = transform.InverseTransformPoint(_interestingObject.position);
            // Yaw and pitch toward the victim scale with its local offset, 180 degrees per second
            // for each unit of offset.
            transform.Rotate(transform.up, locInterest.x * 180 * Time.fixedDeltaTime);
            transform.Rotate(transform.right, -locInterest.y * 180 * Time.fixedDeltaTime);
            // The camera advances at 5 units per second only while the victim is within about 26°
            // of straight ahead (normalized z above 0.9) and more than 2.5 units away.
            if (locInterest.normalized.z > 0.9f && locInterest.z > 2.5f)
            {
                transform.position += transform.forward * Time.fixedDeltaTime * 5;
            }
            // When the player is the victim, the camera only aims and does not orbit.
            if (TPCStaticActionListner.TPCHuman.ObjTransform.root == _interestingObject.root)
            {
                return;
            }
            // The orbit direction depends on which side the player is on. A player to the camera's
            // right (local x above 0) gives +180° per second around world up through the victim,
            // and a player to the left gives -180° per second.
            if (transform.InverseTransformPoint(TPCStaticActionListner.TPCHuman.ObjTransform.position).x > 0)
            {
                transform.RotateAround(_interestingObject.position, Vector3.up, 180 * Time.fixedDeltaTime);
            }
            else
            {
                transform.RotateAround(_interestingObject.position, Vector3.up, -180 * Time.fixedDeltaTime);
            }
        }

        private void OnKilling(Transform humanObjectTransform)
        {
            // The killed transform must have an Animator with a humanoid hips bone.
            _interestingObject = humanObjectTransform.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Hips);
            StartEffect();
        }

        private void StartEffect()
        {
            // Stopping first removes any earlier limit, so repeated kills restart the timer
            // without stacking time-scale limits.
            StopEffect();
            _stopTime = Time.time + _duration;
            _cameraAutoOffseter.enabled = false;
            _timeLimit = new TimeScaleLimit(_timeScale);
            TimeScaleManager.Add(_timeLimit);
        }

        private void StopEffect()
        {
            _stopTime = 0;
            // This runs from OnDisable even when no effect is active, so CameraAutoOffseter is
            // re-enabled whenever this component is disabled.
            _cameraAutoOffseter.enabled = true;
            if (_timeLimit != null)
            {
                TimeScaleManager.Remove(_timeLimit);
                _timeLimit = null;
            }
        }
    }
}
