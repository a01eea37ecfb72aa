/*
 * Base for on-screen buttons. It swaps an active and an inactive image to show the enabled state,
 * and routes pointer down and up to the virtual BtnDown and BtnUp, which subclasses override along
 * with Update.
 */
using TPC_Controller;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TPC_Controller.UI
{
	public class BaseBtnLogic : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.UI.Image _activeImage;

		public UnityEngine.UI.Image ActiveImage
		{
			get { return _activeImage; }
			set { _activeImage = value; }
		}

		[SerializeField]
		private UnityEngine.UI.Image _inactiveImage;

		public UnityEngine.UI.Image InactiveImage
		{
			get { return _inactiveImage; }
			set { _inactiveImage = value; }
		}

		private bool btnEnable = true;
		protected bool BtnEnable
		{
			get { return btnEnable; }
			set
			{
				// Both images must be assigned before the state first changes; since btnEnable
				// starts true, the scene's own image setup stands until the first switch to false.
				if (btnEnable == value)
				{
					return;
				}
				_activeImage.gameObject.SetActive(value);
				_inactiveImage.gameObject.SetActive(!value);
				btnEnable = value;
			}
		}

		#region MonoBehaviour

		protected virtual void Start()
		{
			// The EventTrigger is added at runtime, so a subclass overriding Start has to call
			// base.Start, or BtnDown and BtnUp are never called.
			EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry downEntry = new EventTrigger.Entry();
			downEntry.eventID = EventTriggerType.PointerDown;
			downEntry.callback.AddListener((data) => { BtnDown((PointerEventData)data); });
			trigger.triggers.Add(downEntry);

			EventTrigger.Entry upEntry = new EventTrigger.Entry();
			upEntry.eventID = EventTriggerType.PointerUp;
			upEntry.callback.AddListener((data) => { BtnUp((PointerEventData)data); });
			trigger.triggers.Add(upEntry);
		}

		protected virtual void OnDestroy()
		{

		}

		protected virtual void OnEnable()
		{
			
		}

		protected virtual void OnDisable()
		{
			
		}

		// Update is called once per frame
		protected virtual void Update()
		{
			
		}
		#endregion

		protected virtual void BtnDown(PointerEventData data)
		{
		}

		protected virtual void BtnUp(PointerEventData data)
		{
		}
	}
}
