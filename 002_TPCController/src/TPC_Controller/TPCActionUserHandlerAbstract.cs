/*
 * Adds UserControllerData to a handler; UserController passes one shared instance to each handler
 * it creates.
 */
namespace TPC_Controller
{
	public abstract class TPCActionUserHandlerAbstract : TPCActionHandlerAbstract
	{
		private UserControllerData _data;

		public TPCActionUserHandlerAbstract (TPCAbstractAction action, UserControllerData data)
			: base (action)
		{
			_data = data;
		}

		public UserControllerData Data{
			get{ return _data; }
		}
	}
}
