/*
 * Ties lifetimes together: destroying this component also destroys the InteractiveObject assigned
 * to it.
 */
using UnityEngine;
using TPC_Controller.DZInteractiveObject;
using TPC_Controller;

namespace TPC_Controller
{
	public class HitBox : MonoBehaviour
	{
		private InteractiveObject _interObject;
		public void SetInteractiveObject(InteractiveObject interObject)
		{
			_interObject = interObject;
		}
		void OnDestroy()
		{
			_interObject.Destroy();
		}
	}
}
