/*
 * Shows what GameUIController decides and keeps the screen objects it takes from the pool in two
 * dictionaries keyed by the caller's id. Repaint and Return calls for danger indicators pair up by
 * enemy id. Marks go through Add, Update and Disable by their own id. The ability button and its
 * cooldown slider are shown one at a time.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.PauseUI;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI
{
    /// <summary>
    /// The round's game screen: the message, the danger indicators and UI marks taken from the pool
    /// by id, the turn button, the gameplay log popups, the ability button with its cooldown slider,
    /// the blood and the displays under it; its pause button opens the pause screen.
    /// </summary>
    public class GameView : BaseView, IGameView
    {
        [Inject] private IGameUIController gameUIController;
        [Inject] private IPauseView pauseView;
        [Inject] private IPoolManager poolManager;

        [SerializeField] private Text messageText;
        [SerializeField] private DangerIndicator dangerIndicatorPrefab;
        [SerializeField] private RectTransform dangerIndicatorsContainer;
        [SerializeField] private GameObject turnButton;
        [SerializeField] private RectTransform marksContainer;
        [SerializeField] private RectTransform gameplayLogContainer;
        [SerializeField] private Button abilityButton;
        [SerializeField] private Slider abilityCooldownSlider;
        [SerializeField] private BloodEmitter bloodEmitter;

        private readonly Dictionary<int, DangerIndicator> dangerIndicators = new Dictionary<int, DangerIndicator>();
        private readonly Dictionary<int, UIMarkBase> marks = new Dictionary<int, UIMarkBase>();

        public override IUIController GetCurrrentController()
        {
            return gameUIController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public void PauseClick()
        {
            pauseView.Open();
        }

        public void ShowMessage(string message)
        {
            messageText.text = message;
            messageText.gameObject.SetActive(true);
        }

        public void DestroyMessage()
        {
            messageText.text = string.Empty;
            messageText.gameObject.SetActive(false);
        }

        /// <summary>
        /// The indicator points up when its rotation is 0 and turns clockwise with it, as the
        /// enemy is found turning right from the camera's forward.
        /// </summary>
        public void RepaintDangerousIndicator(int index, float rotation, float alpha)
        {
            if (!dangerIndicators.TryGetValue(index, out var indicator))
            {
                indicator = poolManager.GetFromPool(dangerIndicatorPrefab);
                // Passing false keeps the prefab's local layout rather than its world position
                // under the new parent.
                indicator.transform.SetParent(dangerIndicatorsContainer, false);
                dangerIndicators.Add(index, indicator);
            }

            // UI z rotation is counter-clockwise, hence the minus: a rotation of 90 becomes -90 on
            // z, so the indicator points right.
            indicator.RectTransform.localEulerAngles = new Vector3(0f, 0f, -rotation);
            indicator.CanvasGroup.alpha = alpha;
        }

        public void ReturnDangerousIndicator(int index)
        {
            // An index with no indicator is ignored, so returning twice does nothing.
            if (dangerIndicators.TryGetValue(index, out var indicator))
            {
                dangerIndicators.Remove(index);
                poolManager.ReturnToPool(indicator);
            }
        }

        public void SetTurnButtonStatus(bool isActive)
        {
            turnButton.SetActive(isActive);
        }

        public void AddUIMarker(int id, UIMarkBase markPrefab, Action onClick = null)
        {
            var mark = poolManager.GetFromPool(markPrefab);
            mark.transform.SetParent(marksContainer, false);
            mark.Show(onClick);
            // Dictionary.Add throws on an id already present, so a mark must be disabled before
            // its id is added again.
            marks.Add(id, mark);
        }

        public void UpdateUIMarker(int id, Vector3 screenPosition)
        {
            // Positions for ids that were never added or are already disabled are ignored.
            if (marks.TryGetValue(id, out var mark))
            {
                mark.transform.position = screenPosition;
            }
        }

        /// <summary>
        /// The mark plays its hiding and goes back to the pool once that is over.
        /// </summary>
        public void DisableUIMarker(int id)
        {
            if (marks.TryGetValue(id, out var mark))
            {
                // Removed from the dictionary before the hide plays, so later updates do nothing
                // and the id can be reused while the old mark is still hiding.
                marks.Remove(id);
                poolManager.ReturnToPoolWithDelay(mark, mark.Hide());
            }
        }

        public void ShowGameplayLog(LogMessageObject logMessageObject, Vector3 screenPosition)
        {
            logMessageObject.transform.SetParent(gameplayLogContainer, false);
            logMessageObject.transform.position = screenPosition;
        }

        public void SetAbilityCoolDown(Vector2 cooldown)
        {
            // The x of the vector is the current value and the y the maximum; the maximum is set
            // first so the value is not clamped to the previous maximum.
            abilityCooldownSlider.maxValue = cooldown.y;
            abilityCooldownSlider.value = cooldown.x;
        }

        public void SwithAblityButtonToCooldownSlider(bool isAvailable)
        {
            // The button and the slider are opposites: one is active exactly when the other is
            // not.
            abilityButton.gameObject.SetActive(isAvailable);
            abilityCooldownSlider.gameObject.SetActive(!isAvailable);
        }

        public void ShowBlood()
        {
            bloodEmitter.Emit();
        }
    }
}
