/*
 * The base for on-screen input widgets. It forwards analog values scaled by Sensitivity, or
 * logical booleans, to the injected input manager. Both are suppressed while standalone inputs are
 * active, unless a subclass makes DisableInStandaloneInputs return false.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
	public class InputCaller : MonoBehaviour, IBean
	{
		public float Sensitivity;
		[Inject] private IInputManager inputManager;
		
		protected virtual void RaiseInput(InputType type, float value, bool dependsOnGlobalSensitivity = true)
		{
			if (inputManager.GetStandaloneInputsStatus() && DisableInStandaloneInputs())
			   return;
			inputManager.RaiseInputEvent(type, value * Sensitivity, dependsOnGlobalSensitivity);
		}

		protected virtual void RaiseInput(InputType type, bool value)
		{
			if (inputManager.GetStandaloneInputsStatus() && DisableInStandaloneInputs())
			    return;
			inputManager.RaiseLogicalInputEvent(type, value);
		}

		protected virtual bool DisableInStandaloneInputs() => true;
	}
}
