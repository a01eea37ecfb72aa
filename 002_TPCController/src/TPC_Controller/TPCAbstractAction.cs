namespace TPC_Controller
{
	/// <summary>
	/// Something the body offers to do now; abilities publish actions while they can act, and
	/// handlers start them.
	/// </summary>
	public abstract class TPCAbstractAction
	{
		private TPCActionTypes _actionType;

		protected TPCAbstractAction (TPCActionTypes actionType)
		{
			_actionType = actionType;
		}

		public TPCActionTypes ActionType
		{
			get { return _actionType; }
		}

		public abstract void StartAction (object parameter);
	}
}
