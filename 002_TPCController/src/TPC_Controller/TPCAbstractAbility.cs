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
	}
}
