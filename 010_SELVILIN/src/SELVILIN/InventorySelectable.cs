/*
 * Shared base for grid cells and items. It lazily caches its RectTransform and turns Unity's
 * select, pointer-enter, cancel and submit events into delegates that pass itself, so one listener
 * signature can handle both cells and items.
 */
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVILIN
{
	public abstract class InventorySelectable : Selectable, ICancelHandler, ISubmitHandler
	{

		private RectTransform _rectTr;
		public RectTransform  RectTr
		{
			get
			{
				if (_rectTr != null)
				{
					return _rectTr;
				}
				_rectTr = GetComponent<RectTransform>();

				return _rectTr;
			}
		}

		public CustomDelegate.GenericDelegate<InventorySelectable> OnSelectEvent;
		public CustomDelegate.GenericDelegate<InventorySelectable> OnCancelEvent;
		public CustomDelegate.GenericDelegate<InventorySelectable> OnSubmitEvent;
		public CustomDelegate.GenericDelegate<InventorySelectable> OnEnterEvent;

		/// <summary>
		/// base runs first so that Selectable updates its selection state before listeners react.
		/// </summary>
		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);

			LogManager.Input.Log("OnSelect:" + name);

			OnSelectEvent?.Invoke(this);
		}

        public override void OnPointerEnter(PointerEventData eventData)
        {
	        base.OnPointerEnter(eventData);
	        OnEnterEvent?.Invoke(this);
		}

        public void OnCancel(BaseEventData eventData)
		{
			LogManager.Input.Log("OnCancel:" + name);

			OnCancelEvent?.Invoke(this);
		}

		/// <summary>
		/// Subclass pointer handlers also call this directly, not only the event system.
		/// </summary>
		public void OnSubmit(BaseEventData eventData)
		{
			LogManager.Input.Log("OnSubmit:" + name);

			OnSubmitEvent?.Invoke(this);
		}
	}
}
