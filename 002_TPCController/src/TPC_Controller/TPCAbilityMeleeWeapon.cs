using TPC_Controller.DZInteractiveObject;
using AttackTypes = TPC_Controller.TPCActionAttack.AttackTypes;

namespace TPC_Controller
{
	/// <summary>
	/// The attack actions, while the body is alive and holds a MeleeWeapon in the right hand or both
	/// hands: strikes, block (with a left-hand shield where there is one) and the heavy attack's
	/// preparing. Strikes and preparing need CanMeleeAttack.
	/// </summary>
	public class TPCAbilityMeleeWeapon : TPCAbstractAbility
	{
		private Human _human;
		private TPCAbilityRagdoll _ragdoll;
		private TPCActionAttack[] _actions;
		private BlockInteraction _block;

		public TPCAbilityMeleeWeapon (Human human, TPCAbilityRagdoll ragdoll)
		{
			_human = human;
			_ragdoll = ragdoll;
			// toRigth first: the first strike published becomes AnyAttack.
			_actions = new[] {
				new TPCActionAttack (AttackTypes.toRigth, () => Strike (AttackTypes.toRigth)),
				new TPCActionAttack (AttackTypes.toLeft, () => Strike (AttackTypes.toLeft)),
				new TPCActionAttack (AttackTypes.toForward, () => Strike (AttackTypes.toForward)),
				new TPCActionAttack (AttackTypes.startBlock, StartBlock),
				new TPCActionAttack (AttackTypes.stopBlock, StopBlock),
				new TPCActionAttack (AttackTypes.startPreperingHeavyAttack, StartPrepering),
				new TPCActionAttack (AttackTypes.stopPreperingHeavyAttack, StopPrepering)
			};
		}

		public override void OnFixedUpdate (float deltaTime)
		{
			bool canAct = _human.Data.AbilityActivData.IsAlive && !_ragdoll.InRagdoll && Held (TakingTypes.inRightHand, TakingTypes.inBothHands) != null;
			foreach (var action in _actions)
				Publish (action, canAct);
		}

		private MeleeWeapon Held (TakingTypes slot, TakingTypes otherSlot)
		{
			foreach (var interaction in _human.ActiveInteractions) {
				var hold = interaction as HoldInteraction;
				if (hold != null && hold.MasterObject == _human && (hold.TakingType == slot || hold.TakingType == otherSlot) && hold.SubmessiveObject is MeleeWeapon)
					return hold.SubmessiveObject as MeleeWeapon;
			}
			return null;
		}

		// An armour block (no weapon) does not count as a running block.
		private bool Runs<T> () where T : Interaction
		{
			foreach (var interaction in _human.ActiveInteractions)
				if (interaction is T && interaction.MasterObject == _human && !(interaction is BlockInteraction && (interaction as BlockInteraction).MeleeWeapon == null))
					return true;
			return false;
		}

		private void Strike (AttackTypes type)
		{
			var weapon = Held (TakingTypes.inRightHand, TakingTypes.inBothHands);
			if (_human.Data.AbilityActivData.CanMeleeAttack && weapon != null && !Runs<AttackInteraction> ())
				new AttackInteraction (_human, weapon, type).Start ();
		}

		private void StartBlock ()
		{
			var weapon = Held (TakingTypes.inLeftHand, TakingTypes.inLeftHand) ?? Held (TakingTypes.inRightHand, TakingTypes.inBothHands);
			if (weapon == null || Runs<BlockInteraction> ())
				return;
			_block = new BlockInteraction (_human, weapon);
			_block.Start ();
		}

		private void StopBlock ()
		{
			// Only the block started here: the one an attack raises for its wind-up stays.
			if (_block != null)
				_block.Break ();
			_block = null;
		}

		private void StartPrepering ()
		{
			var weapon = Held (TakingTypes.inRightHand, TakingTypes.inBothHands);
			if (_human.Data.AbilityActivData.CanMeleeAttack && weapon != null && !Runs<AttackPreperingInteraction> ())
				new AttackPreperingInteraction (_human, weapon).Start ();
		}

		private void StopPrepering ()
		{
			foreach (var interaction in _human.ActiveInteractions)
				if (interaction is AttackPreperingInteraction)
					interaction.Break ();
		}
	}
}
