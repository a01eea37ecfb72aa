namespace TPC_Controller
{
	/// <summary>
	/// A state of the controller; it publishes the actions it can do through the two delegates,
	/// which TPCController sets before OnStart.
	/// </summary>
	public abstract class TPCAbstractAbility
	{
		public System.Action<TPCAbstractAction> OnActionAddedDelegate;
		public System.Action<TPCAbstractAction> OnActionRemovedDelegate;

		public virtual void OnStart ()
		{
		}

		public virtual void OnFixedUpdate (float deltaTime)
		{
		}

		public virtual void OnAnimatorMove (float deltaTime)
		{
		}

		private System.Collections.Generic.List<TPCAbstractAction> _published = new System.Collections.Generic.List<TPCAbstractAction> ();

		/// <summary>
		/// Keeps the action published exactly while canAct is true.
		/// </summary>
		protected void Publish (TPCAbstractAction action, bool canAct)
		{
			if (canAct == _published.Contains (action))
				return;
			if (canAct) {
				_published.Add (action);
				OnActionAddedDelegate (action);
			} else {
				_published.Remove (action);
				OnActionRemovedDelegate (action);
			}
		}
	}
}
