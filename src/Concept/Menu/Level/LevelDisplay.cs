/*
 * Shows the player level as text and the progress within it on a slider. It fills both once from
 * the level manager after injection, then refreshes them on each level change event.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelDisplay : MonoBehaviour, IPostResolved
    {
        public Text Level;
        public Slider Progress;
        
        [Inject]
        private ILevelManager levelManager;

        public void PostResolved()
        {
            UpdateDisplay(levelManager.GetLevel(), levelManager.GetProgress(), levelManager.GetThreshold());
            
            // Only the current values are read above; later changes arrive through this listener.
            levelManager.AddListener(new LevelChangeEvent(), OnLevelChangeEvent);
        }

        private void OnLevelChangeEvent(LevelChangeEvent levelEvent)
        {
            UpdateDisplay(levelEvent.Level, levelEvent.Progress, levelEvent.Threshold);
        }

        private void UpdateDisplay(int currentLevel, float levelProgress, float levelThreshold)
        {
            Level.text = $"等级.{currentLevel}";
            // The maximum is set before the value, so the slider does not clamp the new progress
            // against the old threshold.
            Progress.maxValue = levelThreshold;
            Progress.value = levelProgress;
        }
    }
}
