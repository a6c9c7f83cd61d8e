using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    /// <summary>
    /// Logic of the round's game screen: timed messages, gameplay log popups and the ability
    /// button.
    /// </summary>
    public interface IGameUIController : IUIController, IBean
    {
        /// <summary>
        /// Shows the translated message for the given number of seconds.
        /// </summary>
        void ShowMessage(string message, float duration);
        void ShowGameplayLog(LogMessageObject logMessageObject, Vector3 screenPosition);
        /// <summary>
        /// x is the time since the ability started, y its full cooldown.
        /// </summary>
        void SetAbilityCoolDown(Vector2 cooldown);
        /// <summary>
        /// True shows the ability button, false the cooldown slider in its place.
        /// </summary>
        void SwithAblityButtonToCooldownSlider(bool isAvailable);
    }
}
