namespace TPC_Controller
{
	/// <summary>
	/// An attack-type action; AttackType tells which strike, block or charge step it starts.
	/// </summary>
	public class TPCActionAttack : TPCActionOnStartUniversal
	{
		public enum AttackTypes
		{
			none,
			toRigth,
			toLeft,
			toForward,
			startBlock,
			stopBlock,
			startPreperingHeavyAttack,
			stopPreperingHeavyAttack
		}

		private AttackTypes _attackType;

		public TPCActionAttack (AttackTypes attackType, System.Action onStart)
			: base (TPCActionTypes.attack, onStart)
		{
			_attackType = attackType;
		}

		public AttackTypes AttackType
		{
			get { return _attackType; }
		}
	}
}
