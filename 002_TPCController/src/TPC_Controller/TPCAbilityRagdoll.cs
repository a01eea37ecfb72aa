using System.Collections.Generic;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// ragdollToDead while standing: the bones' rigidbodies go loose, the animator stops;
	/// ragdollToStand while in ragdoll and alive stands the body up again.
	/// </summary>
	public class TPCAbilityRagdoll : TPCAbstractAbility
	{
		private Human _human;
		private List<Rigidbody> _bones = new List<Rigidbody> ();
		private TPCActionOnStartUniversal _toDead;
		private TPCActionOnStartUniversal _toStand;

		public TPCAbilityRagdoll (Human human)
		{
			_human = human;
			foreach (var body in human.ObjTransform.GetComponentsInChildren<Rigidbody> ())
				if (body.transform != human.ObjTransform)
					_bones.Add (body);
			_toDead = new TPCActionOnStartUniversal (TPCActionTypes.ragdollToDead, () => Switch (true));
			_toStand = new TPCActionOnStartUniversal (TPCActionTypes.ragdollToStand, () => Switch (false));
		}

		public bool InRagdoll { get; private set; }

		public override void OnFixedUpdate (float deltaTime)
		{
			Publish (_toDead, !InRagdoll);
			Publish (_toStand, InRagdoll && _human.Data.AbilityActivData.IsAlive);
		}

		private void Switch (bool ragdoll)
		{
			InRagdoll = ragdoll;
			foreach (var body in _bones)
				body.isKinematic = !ragdoll;
			// The bones take over from the body's own collider while it lies.
			_human.ObjTransform.GetComponent<Collider> ().enabled = !ragdoll;
			if (_human.Data.AnimatorTPC != null)
				_human.Data.AnimatorTPC.enabled = !ragdoll;
			_human.Data.CurrentAnimationType = ragdoll ? TPC_Animator.AnimationType.death : TPC_Animator.AnimationType.none;
			// A falling body's running swing ends with it.
			foreach (var interaction in _human.ActiveInteractions)
				if (ragdoll && interaction is AttackInteraction && interaction.MasterObject == _human)
					interaction.Break ();
			// Withdrawn at once, so a second hit in the same step can't kill twice.
			OnFixedUpdate (0);
		}
	}
}
