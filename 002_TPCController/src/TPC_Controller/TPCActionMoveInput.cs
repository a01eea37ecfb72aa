using TPC_Animator;

namespace TPC_Controller
{
	/// <summary>
	/// The move action: input axes the moving ability reads every step, and dodges it performs
	/// (passed on as the dodge animation type).
	/// </summary>
	public class TPCActionMoveInput : TPCAbstractAction
	{
		private System.Action<AnimationType> _onDodge;

		public TPCActionMoveInput (System.Action<AnimationType> onDodge)
			: base (TPCActionTypes.move)
		{
			_onDodge = onDodge;
		}

		public float ForwardAxis { get; set; }
		public float TurnAxis { get; set; }
		public float StrafeAxis { get; set; }

		/// <summary>
		/// The axes are the input; starting the action adds nothing.
		/// </summary>
		public override void StartAction (object parameter)
		{
		}

		public void DodgeToRight ()
		{
			_onDodge (AnimationType.dodgeRight);
		}

		public void DodgeToLeft ()
		{
			_onDodge (AnimationType.dodgeLeft);
		}

		public void DodgeToBack ()
		{
			_onDodge (AnimationType.dodgeBack);
		}

		public void DodgeToForward ()
		{
			_onDodge (AnimationType.dodgeForward);
		}
	}
}
