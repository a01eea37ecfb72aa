/*
 * Publishes the jump action only while the moving ability's CanMove holds. Starting the jump sets
 * a 0.5 s timer, and each fixed step lifts the body along a parabola by the height change since
 * the previous step.
 */
using TPC_Animator;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// The inputJump action: a short hop (0.4 units high, 0.5 s) with the jump animation type, while
	/// the body can move.
	/// </summary>
	public class TPCAbilityJumping : TPCAbstractAbility
	{
		private const float _jumpTime = 0.5f;
		private const float _jumpHeight = 0.4f;

		private Human _human;
		private TPCAbilityMoveOnGround _moving;
		private TPCActionOnStartUniversal _jump;
		private float _jumpTimeLeft;
		private float _height;

		public TPCAbilityJumping (Human human, TPCAbilityMoveOnGround moving)
		{
			_human = human;
			_moving = moving;
			_jump = new TPCActionOnStartUniversal (TPCActionTypes.inputJump, OnJump);
		}

		private void OnJump ()
		{
			// A jump in progress ignores new presses.
			if (_jumpTimeLeft > 0)
				return;
			_jumpTimeLeft = _jumpTime;
			_human.Data.CurrentAnimationType = AnimationType.jumpIdle;
		}

		public override void OnFixedUpdate (float deltaTime)
		{
			Publish (_jump, _moving.CanMove ());
			if (_jumpTimeLeft <= 0)
				return;

			_jumpTimeLeft = Mathf.Max (0, _jumpTimeLeft - deltaTime);
			// t runs from 0 to 1, so 4*h*t*(1-t) peaks at h = 0.4 when t = 0.5 and returns to 0 at
			// t = 1.
			float t = 1 - _jumpTimeLeft / _jumpTime;
			float height = 4 * _jumpHeight * t * (1 - t);
			// Moves by the difference from the last height rather than to an absolute height, so
			// other movement of the body in between is kept.
			_human.ObjTransform.position += _human.ObjTransform.up * (height - _height);
			// At t = 1 the height is 0, so _height is back to 0 for the next jump.
			_height = height;
			// Resets the animation only if nothing replaced jumpIdle during the jump.
			if (_jumpTimeLeft <= 0 && _human.Data.CurrentAnimationType == AnimationType.jumpIdle)
				_human.Data.CurrentAnimationType = AnimationType.none;
		}
	}
}
