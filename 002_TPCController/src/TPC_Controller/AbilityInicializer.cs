using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Builds the body's DataTPC, its Human and the abilities; TPCController calls Init once.
	/// </summary>
	public class AbilityInicializer : MonoBehaviour
	{
		public TPCAbstractAbility Init (Transform body)
		{
			var human = new Human (new DataTPC (body, body.GetComponent<Animator> ()), body);
			body.gameObject.AddComponent<InteractiveObjectDestroyer> ().IntrObject = human;
			var ragdoll = new TPCAbilityRagdoll (human);
			var moving = new TPCAbilityMoveOnGround (human, ragdoll);
			return new TPCAbilityManager (human, ragdoll, moving, new TPCAbilityJumping (human, moving), new TPCAbilityMeleeWeapon (human, ragdoll));
		}
	}
}
