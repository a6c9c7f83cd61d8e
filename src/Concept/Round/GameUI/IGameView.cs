using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    /// <summary>
    /// The round's game screen: messages, the indicators of enemies out of sight, the turn button
    /// and the UI markers over world points.
    /// </summary>
    public interface IGameView : IView, IBean
    {
        void ShowMessage(string message);
        void DestroyMessage();
        /// <summary>
        /// Shows danger indicator number index turned by rotation degrees, with the given alpha.
        /// </summary>
        void RepaintDangerousIndicator(int index, float rotation, float alpha);
        void ReturnDangerousIndicator(int index);
        void SetTurnButtonStatus(bool isActive);
        void AddUIMarker(int id, UIMarkBase markPrefab, Action onClick = null);
        void UpdateUIMarker(int id, Vector3 screenPosition);
        void DisableUIMarker(int id);
        void ShowGameplayLog(LogMessageObject logMessageObject, Vector3 screenPosition);
        void SetAbilityCoolDown(Vector2 cooldown);
        void SwithAblityButtonToCooldownSlider(bool isAvailable);
        /// <summary>
        /// Splashes blood over the screen, as when the player is hit.
        /// </summary>
        void ShowBlood();
    }
}
