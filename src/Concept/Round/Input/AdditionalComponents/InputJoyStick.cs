/*
 * An on-screen joystick. Pointer down and drag move the thumb under the pointer, clamp it to
 * MovementRange, and turn its offset into a per-axis target in -1..1 that is raised at once. Each
 * frame, Update eases the raised value toward that target by Velocity and raises it again.
 * Releasing recentres the thumb and lets the output glide back to zero. PostResolved must run
 * before any pointer event, because it caches the thumb transform.
 */
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
	public class InputJoyStick : InputCaller, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler, IPostResolved
	{
		public Image Base;
		public Image Thumb;
		public float Velocity = 0.2f;
		public float MovementRange = 100f;
		
		public InputType Horizontal;
		public InputType Verticle;
		public bool InvertX;
		public bool InvertY;

	    private RectTransform thumbRectTransform;
	    private Vector3 thumbStartPosition;
	    private Vector3 currentInput;
	    private Vector3 lastRisedInput;

	    public void PostResolved()
	    {
		    thumbRectTransform = Thumb.GetComponent<RectTransform>();
		    thumbStartPosition = thumbRectTransform.anchoredPosition3D;
		    lastRisedInput = Vector3.zero;
		    currentInput = Vector3.zero;
	    }

		public void OnPointerDown(PointerEventData eventData)
		{
			RaiseInputs(CalcInput(CalcThumbPosition(eventData)));
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			ResetJoystickState();
		}

		public void OnDrag(PointerEventData eventData)
		{
			RaiseInputs(CalcInput(CalcThumbPosition(eventData)));
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			ResetJoystickState();
		}

		private void ResetJoystickState()
		{
			thumbRectTransform.anchoredPosition3D = thumbStartPosition;
			currentInput = Vector3.zero;
		}

		private Vector3 CalcInput(Vector3 thumbLocalPosition)
	    {
		    var input = Vector3.zero;
		    // A thumb at local (60, 80) with range 100 already lies inside the circle and gives
		    // input (0.6, 0.8). Clamping per axis keeps each value within -1..1.
		    input.x = Mathf.Clamp(thumbLocalPosition.x, -MovementRange, MovementRange);
		    input.y = Mathf.Clamp(thumbLocalPosition.y, -MovementRange, MovementRange);
		    input.x = input.x / MovementRange;
		    input.y = input.y / MovementRange;
		    currentInput = input;
		    return input;
		}

	    private Vector3 CalcThumbPosition(PointerEventData data)
	    {
		    thumbRectTransform.position = data.position;
		    thumbRectTransform.localPosition= Vector3.ClampMagnitude(thumbRectTransform.localPosition, MovementRange);
		    return thumbRectTransform.localPosition;
	    }

	    private void RaiseInputs(Vector2 input)
	    {
		    var normX = !InvertX ? 1 : -1;
		    var normY = !InvertY ? 1 : -1;
		    RaiseInput(Horizontal, input.x * normX, false);
		    RaiseInput(Verticle, input.y * normY, false);
	    }
        
        private void Update()
        {
	        SmoothInput(currentInput, ref lastRisedInput);
	        RaiseInputs(lastRisedInput);
        }
        
		private void SmoothInput(Vector3 target, ref Vector3 current)
		{
			// Steps toward the target without overshooting. With Velocity 0.2 and target 1, the
			// value goes 0.2, 0.4 and so on, reaches 1 after five frames, and the clamp holds it
			// there.
			float velocityX = target.x > current.x ? Velocity : -Velocity;
			float velocityY = target.y > current.y ? Velocity : -Velocity;
			current.x = velocityX > 0 ? Mathf.Clamp(current.x + velocityX, -1, target.x) : Mathf.Clamp(current.x + velocityX, target.x, 1);
			current.y = velocityY > 0 ? Mathf.Clamp(current.y + velocityY, -1, target.y) : Mathf.Clamp(current.y + velocityY, target.y, 1);
		}

		public void OnDisable()
		{
			// Update stops while the component is disabled, so zero is raised once here to avoid
			// leaving the last value active.
			lastRisedInput = Vector3.zero;
			currentInput = Vector3.zero;
			ResetJoystickState();
			RaiseInputs(lastRisedInput);
		}
	}
}
