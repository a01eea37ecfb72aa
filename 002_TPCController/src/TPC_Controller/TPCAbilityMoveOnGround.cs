/*
 * Each fixed step it publishes the move action only while CanMove holds, then does one of three
 * things in priority order. A running dodge comes first, then walking to DataTPC.autoMoveTarget,
 * then walking and turning from the action's axes. Every translation goes through MoveBy, which
 * refuses steps that close in on another living Human on the body's layer. The jumping ability
 * reads CanMove to decide whether its own action is offered.
 */
using TPC_Animator;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// The move action: walks (3 units/s at axis 1) and turns (180 deg/s) the body, dodges about 2
	/// units in 0.4 s and follows DataTPC.autoMoveTarget; not while dead, in ragdoll or knocked down.
	/// </summary>
	public class TPCAbilityMoveOnGround : TPCAbstractAbility
	{
		private const float _speed = 3f;
		private const float _turnSpeed = 180f;
		private const float _dodgeTime = 0.4f;
		private const float _dodgeSpeed = 5f;
		private const float _bodyRadius = 0.35f;

		private Human _human;
		private TPCAbilityRagdoll _ragdoll;
		private TPCActionMoveInput _move;
		private AnimationType _dodge;
		private float _dodgeTimeLeft;
		private AutoMoveTarget _autoMoveTarget;
		private float _autoMoveTime;

		public TPCAbilityMoveOnGround (Human human, TPCAbilityRagdoll ragdoll)
		{
			_human = human;
			_ragdoll = ragdoll;
			_move = new TPCActionMoveInput (OnDodge);
		}

		public bool CanMove ()
		{
			if (!_human.Data.AbilityActivData.IsAlive || _ragdoll.InRagdoll)
				return false;
			foreach (var interaction in _human.ActiveInteractions)
				if (interaction is DamageInteraction && interaction.SubmessiveObject == _human && (interaction as DamageInteraction).InFalling)
					return false;
			return true;
		}

		private void OnDodge (AnimationType dodge)
		{
			// The dodge timer doubles as a lock, so a dodge can't restart mid-dodge.
			if (_dodgeTimeLeft > 0 || !CanMove ())
				return;
			_dodge = dodge;
			_dodgeTimeLeft = _dodgeTime;
			_human.Data.CurrentAnimationType = dodge;
		}

		public override void OnFixedUpdate (float deltaTime)
		{
			bool canMove = CanMove ();
			Publish (_move, canMove);
			if (!canMove) {
				// Losing the ability to move cancels a running dodge at once.
				_dodgeTimeLeft = 0;
				return;
			}

			Transform body = _human.Data.TransformTPC;
			if (_dodgeTimeLeft > 0) {
				_dodgeTimeLeft -= deltaTime;
				// Any dodge type other than right, left or back falls back to forward; speed 5
				// over 0.4 s gives the 2 units.
				Vector3 side = _dodge == AnimationType.dodgeRight ? body.right : _dodge == AnimationType.dodgeLeft ? -body.right : _dodge == AnimationType.dodgeBack ? -body.forward : body.forward;
				MoveBy (body, side * _dodgeSpeed * deltaTime);
				// Clears the animation only if nothing replaced the dodge type meanwhile.
				if (_dodgeTimeLeft <= 0 && _human.Data.CurrentAnimationType == _dodge)
					_human.Data.CurrentAnimationType = AnimationType.none;
			} else if (_human.Data.autoMoveTarget != null) {
				AutoMove (body, deltaTime);
			} else {
				// The axes scale the 3 units/s speed without normalising, so forward 1 plus strafe
				// 1 moves about 4.24 units/s.
				MoveBy (body, (body.forward * _move.ForwardAxis + body.right * _move.StrafeAxis) * _speed * deltaTime);
				body.Rotate (Vector3.up, _move.TurnAxis * _turnSpeed * deltaTime);
			}
		}

		/// <summary>
		/// A step that brings the body closer to another living body's collider is not taken: the
		/// colliders keep bodies apart.
		/// </summary>
		private void MoveBy (Transform body, Vector3 step)
		{
			Vector3 next = body.position + step;
			// Probes a 0.35 radius sphere one body-up above the next position, on the body's own
			// layer only.
			foreach (var collider in Physics.OverlapSphere (next + body.up, _bodyRadius, 1 << body.gameObject.layer)) {
				var other = InteractiveObject.Get (collider.transform) as Human;
				// A collider blocks only a step that brings this body nearer to its transform, so
				// a step away from it is not blocked by it and overlapping bodies can part.
				if (other != null && other != _human && other.Data.AbilityActivData.IsAlive
				    && (collider.transform.position - next).sqrMagnitude < (collider.transform.position - body.position).sqrMagnitude)
					return;
			}
			body.position = next;
		}

		private void AutoMove (Transform body, float deltaTime)
		{
			AutoMoveTarget target = _human.Data.autoMoveTarget;
			// A different target object restarts the MaxTime clock.
			if (target != _autoMoveTarget) {
				_autoMoveTarget = target;
				_autoMoveTime = 0;
			}
			_autoMoveTime += deltaTime;

			// Flattened onto the plane of the body's up, so a height difference alone doesn't keep
			// the body from arriving.
			Vector3 toPoint = Vector3.ProjectOnPlane (target.Point - body.position, body.up);
			bool arrived = toPoint.magnitude <= target.Precision;
			Vector3 look = Vector3.ProjectOnPlane (arrived ? target.Direction : toPoint, body.up);
			if (!arrived)
				MoveBy (body, toPoint.normalized * Mathf.Min (toPoint.magnitude, _speed * deltaTime));
			if (look.sqrMagnitude > 0)
				body.rotation = Quaternion.RotateTowards (body.rotation, Quaternion.LookRotation (look, body.up), _turnSpeed * deltaTime);

			// Arriving also needs facing within 5 degrees; a zero look direction counts as turned.
			bool turned = look.sqrMagnitude == 0 || Vector3.Angle (body.forward, look) < 5;
			// A timeout reports false even when the body has arrived but not yet turned.
			if ((arrived && turned) || _autoMoveTime > target.MaxTime) {
				// Cleared first, so the callback may set a new target.
				_human.Data.autoMoveTarget = null;
				if (target.OnComplite != null)
					target.OnComplite (arrived && turned);
			}
		}
	}
}
