/*
 * A UI button that raises a logical true on press and raises false on release only when RaiseOnUp
 * is set. While held, it repeats true every physics step if CanHoldDown is set, even when
 * standalone inputs are active.
 */
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
	public class InputButton : InputCaller, IPointerDownHandler, IPointerUpHandler
	{
		public InputType Type;
		public bool RaiseOnUp;
		public bool CanHoldDown;
		
		private bool hold;
		
		public void OnPointerDown(PointerEventData eventData)
		{
			RaiseInput(Type, true);
			hold = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (RaiseOnUp)
				RaiseInput(Type, false);
			hold = false;
		}

		protected override bool DisableInStandaloneInputs() => false;

		private void FixedUpdate()
		{
			if (!CanHoldDown || !hold) return;
			RaiseInput(Type, true);
		}
	}
}
