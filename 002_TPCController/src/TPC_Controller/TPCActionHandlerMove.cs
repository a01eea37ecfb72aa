/*
 * Turns joystick axes into forward and turn values on a TPCActionMoveInput. With no look target,
 * forward input is dead-zoned, slowed near obstacles and squared, and turning is derived from the
 * character's facing as seen from the main camera. With a look target, the stick triggers dodges,
 * and the character is turned toward the target and kept near a preferred distance from it. The
 * shared UserControllerData carries the look target, which this handler may clear.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections.Generic;

namespace TPC_Controller
{
	public class TPCActionHandlerMove : TPCActionUserHandlerAbstract
	{
		private TPCActionMoveInput _actionMoveInput;
		/// <summary>
		/// NegativeInfinity marks an axis as not yet sent: no input equals it, so the next
		/// comparison in the handlers always pushes a value.
		/// </summary>
		private float _verticalValue = float.NegativeInfinity;
		private const string _verticalInput = "Vertical";
		private bool _needInit = true;
		/// <summary>
		/// Look mode aims to keep the target 1.8 units ahead, and applies no forward input between
		/// 1.3 and 2.3.
		/// </summary>
		private const float _prefDistForLookMode = 1.8f;
		private const float _toleranceForLookMode = 0.5f;
		/// <summary>
		/// Game time after which look mode drops its target; 0 means no drop is pending.
		/// </summary>
		private float timeStampForClearLookTarget = 0;
		private float _valueTurn = float.NegativeInfinity;
		private const string _inputHorizontal = "Horizontal";
		private float _valueStrafe = float.NegativeInfinity;
		/// <summary>
		/// Seconds during which turning keeps aligning the character even without movement;
		/// sideways input or a blocked path refills it to 1.
		/// </summary>
		private float _timeToAutoTurn = 0;

		public TPCActionHandlerMove (TPCAbstractAction action, UserControllerData data)
			: base (action, data)
		{
			_actionMoveInput = action as TPCActionMoveInput;
		}

		private const string analyticMove = "Fight_Joystick_Move";

		public override void Update (float deltaTime)
		{
			if (Data.LookTarget == null) {
				if (_needInit) {
					InitAxis ();
				}
				FreeMovingUpdate (deltaTime);
				// Returning to free mode cancels a pending target drop.
				if (timeStampForClearLookTarget > 0) {
					timeStampForClearLookTarget = 0;
				}
			} else {
				_needInit = true;
				LookMoving (deltaTime);
				if (timeStampForClearLookTarget > 0 && timeStampForClearLookTarget < Time.time) {
					Data.LookTarget = null;
					timeStampForClearLookTarget = 0;
				}
			}
		}

		private void InitAxis ()
		{
			_verticalValue = float.NegativeInfinity;
			_valueStrafe = float.NegativeInfinity;
			_valueTurn = float.NegativeInfinity;
		}

		private void FreeMovingUpdate (float deltaTime)
		{
			ForvardInputHandler ();

			TurnInputHandler(deltaTime);
		}

		private void LookMoving (float deltaTime)
		{
			Vector2 inputDirection = new Vector2(CrossPlatformInputManager.GetAxis(_inputHorizontal), CrossPlatformInputManager.GetAxis(_verticalInput));

			// Pushing the stick past 0.3 along an axis and within 45 degrees of it fires the
			// matching dodge, on every frame the stick is held there.
			if(inputDirection.y > 0.3f && Vector2.Angle(inputDirection, Vector2.up) <= 45) {
				// The forward dodge fires only while the target is more than 2 units away in local
				// space.
				if (Data.TPC_Transform.InverseTransformPoint (Data.LookTarget.position).magnitude > 2) {
					_actionMoveInput.DodgeToForward ();
					SendAnalytic(analyticDobgeF);
				}
			}

			if (inputDirection.y < -0.3f && Vector2.Angle(inputDirection, Vector2.down) <= 45)
			{
				_actionMoveInput.DodgeToBack();
				SendAnalytic(analyticDobgeB);
				// Dodging back from a target more than 3 units away schedules dropping it half a
				// second later.
				if (Data.TPC_Transform.InverseTransformPoint(Data.LookTarget.position).magnitude > 3)
				{
					timeStampForClearLookTarget = Time.time + 0.5f;
				}
			}

			if (inputDirection.x < -0.3f && Vector2.Angle(inputDirection, Vector2.left) <= 45)
			{
				_actionMoveInput.DodgeToLeft();
				SendAnalytic(analyticDobgeL);
			}

			if (inputDirection.x > 0.3f && Vector2.Angle(inputDirection, Vector2.right) <= 45)
			{
				_actionMoveInput.DodgeToRight();
				SendAnalytic(analyticDobgeR);
			}

			//Turn
			Vector3 directionToLookTarget = Data.TPC_Transform.InverseTransformPoint (Data.LookTarget.position);

			// A target ahead gives the sideways share of its direction, e.g. local (1,0,1) gives
			// about 0.707; a target behind gives a full 1 or -1 toward its side.
			if (directionToLookTarget.z > 0) {
				_valueTurn = directionToLookTarget.normalized.x;
			} else if(directionToLookTarget.x > 0) {
				_valueTurn = 1;
			}
			else {
				_valueTurn = -1;
			}
			_actionMoveInput.TurnAxis = _valueTurn;

			//Forward
			if (Mathf.Abs (directionToLookTarget.z - _prefDistForLookMode) > _toleranceForLookMode) {
				// E.g. the target at z=4 gives (4-1.8)/2=1.1, clamped to 0.8; at z=0.8 it gives
				// -0.5, clamped to -0.4.
				_actionMoveInput.ForwardAxis = Mathf.Clamp((directionToLookTarget.z - _prefDistForLookMode) / 2, -0.4f, 0.8f);
				if (directionToLookTarget.z > 0 && directionToLookTarget.z < 1.2f) {
					// Closer than 1.2 ahead, the character is also slid back by 3 units per
					// second, at most 0.5 per frame, unless a Default-layer collider lies within 1
					// unit behind it, one unit above its position.
					if (!Physics.Raycast (Data.TPC_Transform.position + Data.TPC_Transform.up, -Data.TPC_Transform.forward, 1, 1)) {
						Data.TPC_Transform.position -= Data.TPC_Transform.forward * Mathf.Clamp (deltaTime * 3, 0f, 0.5f);
					}
				}
			} else {
				_actionMoveInput.ForwardAxis = 0;
			}

			//Right

			_valueStrafe = 0;
			// Strafing is always zero in look mode.
			_actionMoveInput.StrafeAxis = _valueStrafe;

			Vector3 toLookTarget = Data.LookTarget.position - Data.TPC_Transform.position;
			// Any Default-layer collider between the character and the target drops the target, so
			// the next frame runs in free mode.
			if (Physics.Raycast (Data.TPC_Transform.position + Data.TPC_Transform.up, toLookTarget.normalized, toLookTarget.magnitude, 1))
			{
				Data.LookTarget = null;
			}
		}

		private void ForvardInputHandler()
		{
			float movementValue = CrossPlatformInputManager.GetAxis(_verticalInput);

			// Dead zone: stick values under 0.2 count as no input.
			if (Mathf.Abs(movementValue) < 0.2f)
			{
				movementValue = 0;
			}

			if (CrossPlatformInputManager.GetButton("Fire3"))
			{
				movementValue /= 2;
			}

			if (movementValue != 0)
			{
				Vector3 checkDirection = Data.TPC_Transform.forward;
				if (movementValue < 0)
				{
					checkDirection = checkDirection * -1;
				}
				RaycastHit hitInfo;
				// A solid obstacle within 5 units in the movement direction caps speed at 0.7;
				// within 1.5 units movement stops and one second of auto-turning begins.
				if (Physics.Raycast(Data.TPC_Transform.position + Data.TPC_Transform.up, checkDirection, out hitInfo, 5, 1) && hitInfo.collider.isTrigger == false)
				{
					movementValue = Mathf.Clamp(movementValue, -0.7f, 0.7f);
					if (hitInfo.distance < 1.5f)
					{
						movementValue = 0;
						_timeToAutoTurn = 1;
					}
				}
			}

			// Sent only when changed; squaring while keeping the sign softens small inputs, e.g.
			// 0.5 gives 0.25 and -0.7 gives -0.49.
			if (_verticalValue != movementValue)
			{
				_verticalValue = movementValue;
				_actionMoveInput.ForwardAxis = _verticalValue * Mathf.Abs(_verticalValue);
				if (_actionMoveInput.ForwardAxis != 0) {
					SendAnalytic(analyticMove);
				}
			}
		}

		private void TurnInputHandler(float deltaTime)
		{
			float turnValue = 0;
			_timeToAutoTurn -= deltaTime;

			// The horizontal axis never sets the turn value directly; it only keeps the auto-turn
			// window open for another second.
			if (Mathf.Abs(CrossPlatformInputManager.GetAxis(_inputHorizontal)) > 0.2f)
			{
				_timeToAutoTurn = 1;
			}
			// Turning acts while moving, while strafing (ignoring the NegativeInfinity marker) or
			// inside the auto-turn window; otherwise the turn value is 0.
			if (_verticalValue != 0 || (_valueStrafe != 0 && !float.IsNegativeInfinity(_valueStrafe) || _timeToAutoTurn > 0))
			{
				Vector3 forwardInCamera = Camera.main.transform.InverseTransformDirection(Data.TPC_Transform.forward);
				// Facing away from the camera, the turn is -2 times the forward's sideways part,
				// unclamped, e.g. x=0.3 gives -0.6; facing toward the camera gives a full -1 or 1
				// by side.
				if (forwardInCamera.z > 0)
				{
					turnValue = -forwardInCamera.x * 2;
				}
				else if (forwardInCamera.x > 0)
				{
					turnValue = -1;
				}
				else {
					turnValue = 1;
				}
			}
			if (_valueTurn != turnValue)
			{
				_valueTurn = turnValue;
				_actionMoveInput.TurnAxis = _valueTurn;
			}
		}

		private const string analyticDobgeL = "Fight_Joystick_Dodge_L";
		private const string analyticDobgeR = "Fight_Joystick_Dodge_R";
		private const string analyticDobgeF = "Fight_Joystick_Dodge_F";
		private const string analyticDobgeB = "Fight_Joystick_Dodge_B";
		private void SendAnalytic(string name)
		{
			// A "Saved"+name PlayerPrefs flag makes each event go out at most once per prefs
			// store.
			if (PlayerPrefs.GetInt("Saved" + name, 0) == 0) {
				PlayerPrefs.SetInt("Saved" + name, 1);
				MediatorUnityAnalytics.SendEvent(name, new Dictionary<string, object>());
			}
		}
	}
}
