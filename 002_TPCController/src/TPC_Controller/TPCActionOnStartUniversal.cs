namespace TPC_Controller
{
	/// <summary>
	/// An action of the given type that runs the given callback when started.
	/// </summary>
	public class TPCActionOnStartUniversal : TPCAbstractAction
	{
		private System.Action _onStart;

		public TPCActionOnStartUniversal (TPCActionTypes actionType, System.Action onStart)
			: base (actionType)
		{
			_onStart = onStart;
		}

		public override void StartAction (object parameter)
		{
			_onStart ();
		}
	}
}
