/*
 * Base of the per-action input handlers; by default each Update tick starts the action
 * unconditionally.
 */
namespace TPC_Controller
{
	public abstract class TPCActionHandlerAbstract
	{
		private TPCAbstractAction _action;

		public TPCActionHandlerAbstract (TPCAbstractAction action)
		{
			_action = action;
		}

		public TPCAbstractAction Action
		{
			get { return _action; }
		}

		public virtual void Update(float deltaTime)
		{
			Action.StartAction (null);
		}
	}
}
