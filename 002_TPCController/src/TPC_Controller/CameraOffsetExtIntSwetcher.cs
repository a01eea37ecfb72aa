/*
 * Chooses between exterior, interior and face-view camera offsets by casting a ray each physics
 * step from the auto-cam target toward the camera. If nothing is hit within the exterior distance,
 * the exterior offset is used. A hit farther than the interior distance selects the interior
 * offset, and a nearer hit selects face view. The CurrentTransform setter applies the chosen pose
 * to this transform. It lets moves to a closer offset happen at once, with the camera snapped
 * there, but holds moves to a farther offset until one second after the last change.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;

namespace TPC_Controller
{
    public class CameraOffsetExtIntSwetcher : MonoBehaviour
    {
        [SerializeField]
        private Transform transForExterior;
        [SerializeField]
        private Transform transForInterior;
        [SerializeField]
        private Transform transForFaceView;

        /// <summary>
        /// Both distances are replaced in Start from the offset transforms.
        /// </summary>
        private float _exteriorMinDist = 4;
        private float _interiorMinDist = 2;

        private AutoCamWithTargetGetter _autoCam;

        private float _nextOffsetChangeTime;

        private Transform _currentTransform;
        private float _timer;

        private void Start()
        {
            // Each threshold is the offset's distance from its parent plus 0.5. For example, an
            // exterior offset at local (0, 2, -3) has a magnitude of about 3.61 and gives about
            // 4.11.
            _exteriorMinDist = transForExterior.localPosition.magnitude + 0.5f;
            _interiorMinDist = transForInterior.localPosition.magnitude + 0.5f;
            _autoCam = transform.root.GetComponentInChildren<AutoCamWithTargetGetter>();
        }

        private void FixedUpdate()
        {
            Work();
        }

        private void Work()
        {
            if (_autoCam == null || Camera.main == null || _autoCam.Target == null)
            {
                return;
            }
            Ray checkRay = new Ray(_autoCam.Target.position, (Camera.main.transform.position - _autoCam.Target.position).normalized);
            // When this transform sits within about 0.71 units of its parent origin (a squared
            // magnitude below 0.5), the ray runs backward along the camera's forward axis instead
            // of toward the camera's position.
            if (transform.localPosition.sqrMagnitude < 0.5f)
            {
                checkRay = new Ray(_autoCam.Target.position, -Camera.main.transform.forward);
            }
            Debug.DrawLine(_autoCam.Target.position, _autoCam.Target.position + checkRay.direction.normalized * _exteriorMinDist);
            // Only layer 0 (mask 1) counts as an obstruction.
            if (Physics.Raycast(checkRay, out RaycastHit hit, _exteriorMinDist, 1))
            {
                if (hit.distance > _interiorMinDist)
                {
                    CurrentTransform = transForInterior;
                }
                else
                {
                    CurrentTransform = transForFaceView;
                }
            }
            else
            {
                CurrentTransform = transForExterior;
            }
        }

        public Transform CurrentTransform
        {
            get => _currentTransform;
            set
            {
                if (_currentTransform == value)
                {
                    return;
                }
                if (_currentTransform != null)
                {
                    // A farther offset has a larger local distance, and switching to it waits for
                    // the hold-off to expire.
                    if (_currentTransform.localPosition.sqrMagnitude < value.localPosition.sqrMagnitude)
                    {
                        if (_nextOffsetChangeTime > Time.time)
                        {
                            return;
                        }
                    }
                }
                if (_currentTransform != null)
                {
                    if (_currentTransform.localPosition.sqrMagnitude > value.localPosition.sqrMagnitude)
                    {
                        // Moving to a closer offset jumps the main camera straight to that
                        // offset's world position.
                        Camera.main.transform.position = value.position;
                    }
                }
                _currentTransform = value;
                // Every accepted change restarts the one-second hold on moving outward; the first
                // assignment, from null, is never held.
                _nextOffsetChangeTime = Time.time + 1;
                transform.localPosition = _currentTransform.localPosition;
                transform.localRotation = _currentTransform.localRotation;
            }
        }
    }
}
