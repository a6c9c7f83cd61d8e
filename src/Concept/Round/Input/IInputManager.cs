using System;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Input
{
    /// <summary>
    /// Delivers the player's input to subscribers per input type, scaled by the sensitivity
    /// setting.
    /// </summary>
    public interface IInputManager : IBean
    {
        bool GetStandaloneInputsStatus();
        void SetStandaloneInputsStatus(bool status);
        void SubscribeToInputEvent(InputType type, Action<float> action);
        void UnsubscribeFromInputEvent(InputType type, Action<float> action);
        void RaiseInputEvent(InputType type, float value, bool dependsOnSensitivity = true);
        void RaiseLogicalInputEvent(InputType type, bool value);
        void SetSensivity(float sensivity);
        float GetSensivity();
    }
}
