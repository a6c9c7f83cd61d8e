/*
 * Holds static tables that classify axis inputs by sensitivity dependence and list the non-axis
 * inputs that always update, plus a per-type dictionary of last values. In the code here, only
 * ChangeUseStandaloneInputsStatus acts: it passes the flag to the injected IInputManager.
 */
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Input
{
    public class StandaloneInputsManager : MonoBehaviour, IPostResolved, IBean
    {
        /// <summary>
        /// Horizontal and Vertical are flagged true and the two Move axes false.
        /// </summary>
        private static readonly Dictionary<InputType, bool> AxisInputsByDependsOnGlobalSensitivity = new Dictionary<InputType, bool>()
        {
            {InputType.Horizontal, true },
            {InputType.Vertical, true},
            {InputType.HorizontalMove, false },
            {InputType.VerticalMove, false}
        };
        private static readonly List<InputType> AlwaysUpdateNonAxisInputs = new List<InputType>()
        {
            InputType.Shoot
        };

        private const string Key = "UseStandaloneInputs";
        /// <summary>
        /// Filled by FillDictionary with one zero entry per InputType.
        /// </summary>
        private readonly Dictionary<InputType, float> lastValues = new Dictionary<InputType, float>();
        private static StandaloneInputsManager instance;

        public float Sensivity;

        [Inject]
        private IInputManager inputManager;

        public void PostResolved()
        {
        }

        /// <summary>
        /// No copy of the flag is kept here; IInputManager holds the only state.
        /// </summary>
        public void ChangeUseStandaloneInputsStatus(bool status)
        {
            inputManager.SetStandaloneInputsStatus(status);
        }

        private void FillDictionary()
        {
            foreach (var item in Enum.GetValues(typeof(InputType)))
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so running this
                // twice on the same instance fails.
                lastValues.Add((InputType)item, 0);
            }
        }
    }
}
