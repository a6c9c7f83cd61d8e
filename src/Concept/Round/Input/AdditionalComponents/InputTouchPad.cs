/*
 * A touch pad that latches the first dragging pointer. Each frame it raises the negated movement
 * since the last frame, divided by the larger screen side. On a 1920-wide screen, a 96-pixel move
 * to the right raises -0.05 horizontally.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
	public class InputTouchPad : InputCaller, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
	{
		public InputType HorizontalType;
		public InputType VecrticalType;
		
		private PointerEventData pointerData;
		private Vector3 lastPosition;
		private float maxScreenSide;

		public void OnDrag(PointerEventData eventData)
		{
			if (pointerData != null)
				return;
			
			pointerData = eventData;
			lastPosition = pointerData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Only the end of the latched pointer's drag clears it and raises zero on both axes.
			if (eventData != pointerData)
				return;
			Reset();
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			// Drag events start on the first movement instead of after the drag threshold.
			eventData.useDragThreshold = false;
		}

		private void Reset()
		{
			pointerData = null;
			RaiseInput(HorizontalType, 0);
			RaiseInput(VecrticalType, 0);
		}

		private void Awake()
		{
			maxScreenSide = Mathf.Max(Screen.width, Screen.height);
		}

		private void OnDisable()
		{
			 Reset();
		}

		private void Update()
		{
			if (pointerData == null)
				return;
			Vector3 position = pointerData.position;
			var delta = (position - lastPosition) / maxScreenSide;
			lastPosition = position;
			RaiseInput(HorizontalType, -delta.x);
			RaiseInput(VecrticalType, -delta.y);
		}
	}
}
