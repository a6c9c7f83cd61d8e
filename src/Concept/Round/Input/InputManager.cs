/*
 * Routes input events by type. It keeps one Input per InputType in an array indexed by the enum
 * value cast to int. Consumers register through SubscribeToInputEvent. Producers raise either
 * analog values, which are scaled by the sensitivity multiplier and clamped to [-1, 1], or logical
 * values sent as 1 or 0. The multiplier is loaded from preferences in PostResolved. Both
 * PostResolved and SubscribeToInputEvent build the array if it is missing, so subscribers that run
 * before PostResolved can still register.
 */
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Input
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class InputManager : MonoBehaviour, IInputManager, IPostResolved, IBean
    {
        private const float DefaultSensitivityValue = 1;
        private const float MinSensivityValue = 0.05f;

        [Inject]
        private IPreferenceManager preferenceManager;

        private Input[] inputs;

        /// <summary>
        /// Stored and returned only; no shown member of this class reads it.
        /// </summary>
        private bool useStandaloneInputs;
        private float sensivityMultiplier;

        public void PostResolved()
        {
            // Loaded with the minimum clamp used in SetSensivity, so a stored value below 0.05
            // takes effect as 0.05.
            sensivityMultiplier = Mathf.Max(MinSensivityValue, preferenceManager.LoadValue(OptionsKeys.SensitivityKey, DefaultSensitivityValue));
            if (inputs == null || inputs.Length == 0)
            {
                FillInputsArray();
            }
        }

        public bool GetStandaloneInputsStatus()
        {
            return useStandaloneInputs;
        }

        public void SetStandaloneInputsStatus(bool status)
        {
            useStandaloneInputs = status;
        }

        public void SubscribeToInputEvent(InputType type, Action<float> action)
        {
            if (inputs == null || inputs.Length == 0)
            {
                FillInputsArray();
            }
            // The enum value itself is the array index, so it must lie in 0..11.
            inputs[(int)type].Subscribe(action);
        }

        public void UnsubscribeFromInputEvent(InputType type, Action<float> action)
        {
            inputs[(int)type].Unsubscribe(action);
        }

        public void RaiseInputEvent(InputType type, float value, bool dependsOnSensitivity = true)
        {
            // With multiplier 1, a value of 3 becomes 1. With multiplier 0.5, a value of 0.5
            // becomes 0.25 and needs no clamping. When dependsOnSensitivity is false, the value is
            // only clamped.
            value = Mathf.Clamp(value * (dependsOnSensitivity ? sensivityMultiplier : 1), -1, 1);
            inputs[(int)type].Raise(value);
        }

        public void RaiseLogicalInputEvent(InputType type, bool value)
        {
            // Logical events skip both the sensitivity scaling and the clamp.
            inputs[(int)type].Raise(value ? 1 : 0);
        }

        public void SetSensivity(float sensivity)
        {
            // The multiplier never drops below 0.05, but the raw argument is what gets saved, so 0
            // is stored while 0.05 is used, also after a restart.
            sensivityMultiplier = Mathf.Max(MinSensivityValue, sensivity);
            preferenceManager.SaveValue(OptionsKeys.SensitivityKey, sensivity);
        }

        public float GetSensivity()
        {
            return sensivityMultiplier;
        }

        private void FillInputsArray()
        {
            // Because lookups use (int)type as the index, InputType values must run 0, 1, 2…
            // without gaps. Enum.GetValues returns them sorted by value, and any values past the
            // twelfth are not stored.
            inputs = new Input[12];
            int index = 0;
            foreach (InputType type in Enum.GetValues(typeof(InputType)))
            {
                if (index < inputs.Length)
                {
                    inputs[index++] = new Input(type);
                }
            }
        }
    }
}
