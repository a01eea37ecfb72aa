using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
	/// <summary>
	/// Added by UserController to the player's body: publishes the player's Human and its actions
	/// to the touch buttons through statics.
	/// </summary>
	public class TPCStaticActionListner : MonoBehaviour, ITPCActionsHandler
	{
		public static Human TPCHuman;
		public static System.Action<TPCAbstractAction> OnAddAction;
		public static System.Action<TPCAbstractAction> OnRemoveAction;

		private Human _human;
		private TPCController _controller;

		void Awake ()
		{
			_human = InteractiveObject.Get (transform) as Human;
			TPCHuman = _human;
			_controller = GetComponent<TPCController> ();
			_controller.AddHandler (this);
		}

		void OnDestroy ()
		{
			if (_controller != null)
				_controller.RemoveHandler (this);
			if (TPCHuman == _human)
				TPCHuman = null;
		}

		public void AddTPCAction (TPCAbstractAction action)
		{
			if (OnAddAction != null)
				OnAddAction (action);
		}

		public void RemoveTPCAction (TPCAbstractAction action)
		{
			if (OnRemoveAction != null)
				OnRemoveAction (action);
		}
	}
}
