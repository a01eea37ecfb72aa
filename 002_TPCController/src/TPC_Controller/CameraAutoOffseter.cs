/*
 * Moves the camera between three offset poses, free, fight-to-right and fight-to-left, each given
 * by a sample transform. Start indexes the samples by mode and derives both fight poses from the
 * free pose. Each physics step first waits until the player's UserController is found. It then
 * eases this transform toward the current target pose, and CheckMode chooses the mode from the
 * look target's distance and whether a fight pose has a clear view. SetTargetOffsets holds off the
 * next mode decision after each change so the camera does not flicker.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TPC_Controller
{
    public class CameraAutoOffseter : MonoBehaviour
    {
        [System.Serializable]
        public class CameraOffsetParameters
        {
            public OffsetMode mode;
            /// <summary>
            /// The transform whose local pose is copied when this mode is active.
            /// </summary>
            public Transform offsetSemple;
        }

        public enum OffsetMode
        {
            free,
            fightToRight,
            fightToLeft
        }

        public Transform offsetsPivot;
        [SerializeField]
        private CameraOffsetParameters[] _offsets = new CameraOffsetParameters[0];

        /// <summary>
        /// Filled in Start and holding one entry per mode; RepositionOffsets, SetTargetOffsets and
        /// CheckOffsetViewed all require the modes they use.
        /// </summary>
        private Dictionary<OffsetMode, CameraOffsetParameters> _offsetsDict = new Dictionary<OffsetMode, CameraOffsetParameters>();
        private Transform _targetOffset;

        private float _nextTime;

        private UserController _userController;

        /// <summary>
        /// Starts as free, the enum's zero value.
        /// </summary>
        private OffsetMode _currentMode;

        private void Start()
        {
            foreach (CameraOffsetParameters offsSemple in _offsets)
            {
                // Dictionary.Add throws if two entries share a mode.
                _offsetsDict.Add(offsSemple.mode, offsSemple);
            }
            // This needs free, fightToRight and fightToLeft all present; a missing one throws
            // KeyNotFoundException.
            RepositionOffsets();
        }

        public void RepositionOffsets()
        {
            // Each fight sample is reset to the free pose and then swung around the pivot about
            // world up by _cameraAngle times 20 degrees, so the default 1 gives -20° for right and
            // +20° for left. Resetting first lets repeated calls avoid accumulating rotation.
            _offsetsDict[OffsetMode.fightToRight].offsetSemple.localPosition = _offsetsDict[OffsetMode.free].offsetSemple.localPosition;
            _offsetsDict[OffsetMode.fightToRight].offsetSemple.localRotation = _offsetsDict[OffsetMode.free].offsetSemple.localRotation;
            _offsetsDict[OffsetMode.fightToRight].offsetSemple.RotateAround(offsetsPivot.position, Vector3.up, -PlayerPrefs.GetFloat("_cameraAngle", 1) * 20);
            _offsetsDict[OffsetMode.fightToLeft].offsetSemple.localPosition = _offsetsDict[OffsetMode.free].offsetSemple.localPosition;
            _offsetsDict[OffsetMode.fightToLeft].offsetSemple.localRotation = _offsetsDict[OffsetMode.free].offsetSemple.localRotation;
            _offsetsDict[OffsetMode.fightToLeft].offsetSemple.RotateAround(offsetsPivot.position, Vector3.up, PlayerPrefs.GetFloat("_cameraAngle", 1) * 20);
        }

        private void FixedUpdate()
        {
            if (_userController == null)
            {
                if (TPCStaticActionListner.TPCHuman != null)
                {
                    _userController = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<UserController>();
                }
                // The frame on which the controller is found only stores it; easing and mode
                // checks start on the next step.
                return;
            }
            if (_targetOffset != null)
            {
                // Eases at 5 units per second and 150 degrees per second of fixed time.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, _targetOffset.localPosition, Time.fixedDeltaTime * 5);
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, _targetOffset.localRotation, Time.fixedDeltaTime * 150);
            }
            CheckMode();
        }

        private void CheckMode()
        {
            // Mode decisions are frozen until the hold-off set by SetTargetOffsets runs out.
            if (_nextTime > Time.time)
            {
                return;
            }
            // Without a look target, or when it is more than 7 units from the player, the camera
            // returns to free.
            if (_userController.LookTarget == null || Vector3.Distance(_userController.transform.position, _userController.LookTarget.position) > 7)
            {
                SetTargetOffsets(OffsetMode.free);
                return;
            }
            switch (_currentMode)
            {
                // From free, the right-side view is tried before the left one; if neither is clear
                // the camera stays free.
                case OffsetMode.free:
                    if (CheckOffsetViewed(OffsetMode.fightToRight))
                    {
                        SetTargetOffsets(OffsetMode.fightToRight);
                    }
                    else
                    {
                        if (CheckOffsetViewed(OffsetMode.fightToLeft))
                        {
                            SetTargetOffsets(OffsetMode.fightToLeft);
                        }
                    }
                    break;
                case OffsetMode.fightToLeft:
                    // A fight mode holds only while its own view stays clear.
                    if (!CheckOffsetViewed(OffsetMode.fightToLeft))
                    {
                        SetTargetOffsets(OffsetMode.free);
                    }
                    break;
                case OffsetMode.fightToRight:
                    if (!CheckOffsetViewed(OffsetMode.fightToRight))
                    {
                        SetTargetOffsets(OffsetMode.free);
                    }
                    break;
            }
        }

        private void SetTargetOffsets(OffsetMode mode)
        {
            // The hold-off is set only on a real mode change: 2 seconds after returning to free
            // and 0.5 seconds after entering a fight mode. The target pose is assigned either way.
            if (_currentMode != mode)
            {
                if (mode == OffsetMode.free)
                {
                    _nextTime = Time.time + 2;
                }
                else
                {
                    _nextTime = Time.time + 0.5f;
                }
                _currentMode = mode;
            }
            _targetOffset = _offsetsDict[mode].offsetSemple;
        }

        private bool CheckOffsetViewed(OffsetMode mode)
        {
            CameraOffsetParameters offset = _offsetsDict[mode];
            // Casts from 5 units in front of the sample back toward it, on layer mask 1 (layer 0
            // only). Any hit whose root is not the look target or the player blocks the view.
            RaycastHit[] hits = Physics.RaycastAll(offset.offsetSemple.position + offset.offsetSemple.forward * 5, -offset.offsetSemple.forward, 5, 1);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.root == _userController.LookTarget.root || hit.transform.root == _userController.transform.root)
                {
                    continue;
                }
                return false;
            }
            // A sphere cast of radius 0.5 running forward 5 units from the sample on mask 256
            // (layer 8) applies the same root test, and the view counts as clear only if both
            // casts pass.
            hits = Physics.SphereCastAll(offset.offsetSemple.position, 0.5f, offset.offsetSemple.forward, 5, 256);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.root == _userController.LookTarget.root || hit.transform.root == _userController.transform.root)
                {
                    continue;
                }
                return false;
            }
            return true;
        }
    }
}
