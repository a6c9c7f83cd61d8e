/*
 * Keeps a slider in step with the player's current HP. After injection it takes the HP at that
 * moment as the slider's maximum, shows the current value and refreshes on every HP-changed event.
 */
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class HPSliderDisplay : MonoBehaviour, IPostResolved
    {
        private Slider slider;
        [Inject] private IPlayerManager playerManager;

        private float displayedValue = -1;

        public void PostResolved()
        {
            slider = GetComponent<Slider>();

            // The maximum is fixed at resolve time; with 100 there, HP 40 later fills 40% of the
            // slider.
            slider.maxValue = playerManager.GetCurrentPlayerHP();
            OnHPChange();
            playerManager.AddListener(new PlayerHPChangedEvent(),
                baseEvent => OnHPChange());
        }


        private void OnHPChange()
        {
            float healthValue = playerManager.GetCurrentPlayerHP();

            // The slider is written only when HP differs from the last value shown.
            if (healthValue != displayedValue)
            {
                slider.value = healthValue;
                displayedValue = healthValue;
            }
        }
    }
}
