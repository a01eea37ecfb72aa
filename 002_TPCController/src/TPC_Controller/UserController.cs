/*
 * Routes player input into the character's actions. UserController registers with TPCController as
 * an ITPCActionsHandler in OnEnable, and AddTPCAction and RemoveTPCAction receive the actions.
 * Each supported action type gets a handler, and Update ticks every handler each frame.
 * UserControllerData holds the character transform and the look target, in one instance shared by
 * all handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

namespace TPC_Controller
{
	public class UserControllerData
	{
		private Transform _lookTarget;
		private Transform _transform;

		public Transform LookTarget {
			get { return _lookTarget; }
			set { _lookTarget = value; }
		}

		public Transform TPC_Transform {
			get { return _transform; }
		}

		public UserControllerData(Transform transform)
		{
			_transform = transform;
		}
	}

	public class UserController : MonoBehaviour, ITPCActionsHandler
	{
		private UserControllerData _data;

        private TPCActionHandlerAbstract[] _handlers;

		private Dictionary<TPCActionTypes, TPCActionHandlerAbstract> _actionHandlers = new Dictionary<TPCActionTypes, TPCActionHandlerAbstract> ();

		#region getter/setter

		public Transform LookTarget{
			get{ return _data.LookTarget;}
			set{ _data.LookTarget = value; }
		}
		#endregion

		public void AddTPCAction(TPCAbstractAction action)
		{
			TPCActionUserHandlerAbstract newHandler = null;

			// Only move and inputJump actions get handlers, with jump tied to the "Jump" input
			// button; other types are ignored.
			switch (action.ActionType) {
			case TPCActionTypes.move:
				newHandler = new TPCActionHandlerMove (action, _data);
				break;
			case TPCActionTypes.inputJump:
				newHandler = new TPCActionHandlerButtonDown (action, _data, "Jump");
				break;
			default:
				break;
			}
			if (newHandler != null) {
				// Handlers are keyed by action type, so a second action of a type already held
				// makes Dictionary.Add throw; the array is rebuilt as the list Update iterates.
				_actionHandlers.Add (action.ActionType, newHandler);
				_handlers = new TPCActionHandlerAbstract[_actionHandlers.Count];
				_actionHandlers.Values.CopyTo (_handlers, 0);
			}
		}

		public void RemoveTPCAction(TPCAbstractAction action)
		{
			// Removal goes by action type, not by instance.
			_actionHandlers.Remove(action.ActionType);
			_handlers = new TPCActionHandlerAbstract[_actionHandlers.Count];
			_actionHandlers.Values.CopyTo (_handlers, 0);
		}

		void Awake ()
		{
			if (_handlers == null) {
				_handlers = new TPCActionHandlerAbstract[0];
			}
			_data = new UserControllerData (transform);
			this.gameObject.AddComponent<TPCStaticActionListner> ();
			
		}

		void OnEnable ()
		{
			GetComponent<TPCController> ().AddHandler (this);
		}

		void OnDisable ()
		{
			GetComponent<TPCController> ().RemoveHandler (this);
		}

		// Update is called once per frame
		void Update ()
		{
			foreach (var handler in _handlers) {
				handler.Update (Time.deltaTime);
			}
		}
	}
}
