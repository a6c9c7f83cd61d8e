/*
 * Computes the player level from experience. Progress within the current level rises until it
 * reaches a threshold that grows geometrically per level; the surplus carries over into the next
 * level. At PostResolved, the saved total experience is replayed from level 1 to rebuild the
 * current level and progress. Only levels above the saved maximum grant rewards: an energy refill,
 * the level-up view and crystals. Every level update raises a LevelChangeEvent through the event
 * controller.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Injectro.Core;
using UnityEngine;
using KeysCont = Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Level
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class LevelManager : MonoBehaviour, ILevelManager 
    {
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private ILoadSceneManager loadSceneManager;
        [Inject]
        private IEnergyManager energyManager;
        [Inject]
        private ILevelUpView levelUpView;
        [Inject]
        private IPreferenceManager preferenceManager;
        
        private EventController<LevelChangeEvent> eventController;

        [SerializeField] 
        private int baseExperience = 100;
        [SerializeField] 
        private float levelStepMult = 1.1f;
        [SerializeField] 
        private int crystalsForLevelUp = 4;

        /// <summary>
        /// Highest level already rewarded. Replaying saved experience at startup passes lower
        /// levels again without rewarding them twice.
        /// </summary>
        private int maxAchievedLevel = 1;
        private int currentLevel = 1;

        private float totalExperience;
        private float levelProgress;
        
        /// <summary>
        /// Uses the current level as the exponent. With the defaults, level 1 needs 100 × 1.1 = 110
        /// and level 2 needs 121.
        /// </summary>
        private float LevelThreshold => baseExperience * Mathf.Pow(levelStepMult, currentLevel);

        public void PostResolved()
        {
            // Must exist before UpdateLevel runs below, since UpdateLevel raises its event through
            // it.
            eventController = new EventController<LevelChangeEvent>(loadSceneManager, true);
            
            // Level progress itself is not saved. Starting from level 1 with the whole total as
            // progress lets UpdateLevel rebuild it. For example, 110 gives level 2 with progress
            // 0.
            levelProgress = totalExperience = preferenceManager.LoadValue(KeysCont.LevelKeys.TotalExperience, 0.0f);
            maxAchievedLevel = preferenceManager.LoadValue(KeysCont.LevelKeys.AchievedLevel, 1);

            UpdateLevel();
        }

        public void AddListener(LevelChangeEvent baseEvent, System.Action<LevelChangeEvent> action,
            EventContextType eventContextType = EventContextType.Scene) =>
            eventController.AddListener(baseEvent, action, eventContextType);

        public void RemoveListener(LevelChangeEvent baseEvent, System.Action<LevelChangeEvent> action,
            EventContextType eventContextType = EventContextType.Scene) =>
            eventController.RemoveListener(baseEvent, action, eventContextType);

        public int GetLevel() => currentLevel;

        public float GetProgress() => levelProgress;

        public float GetThreshold() => LevelThreshold;

        public void AddExp(int exp)
        {
            // Progress changes first so that UpdateLevel sees the gain; the running total is then
            // saved separately.
            levelProgress += exp;
            UpdateLevel();
            UpdateTotalExp(exp);
        }

        private void UpdateLevel()
        {
            // A loop rather than a single check, so one large gain can cross several levels. For
            // example, 240 at level 1 becomes 130 at level 2, then 9 at level 3. A gain of zero
            // skips the loop but still raises the event.
            while (levelProgress >= LevelThreshold)
            {
                // The threshold is read before the increment, so it is the cost of the level being
                // finished.
                levelProgress -= LevelThreshold;
                currentLevel++;
                if (currentLevel > maxAchievedLevel)
                {
                    OnLevelUp();
                }
            }

            eventController.RaiseEvent(new LevelChangeEvent()
            {
                Level = currentLevel,
                Progress = levelProgress,
                Threshold = LevelThreshold
            });
        }

        private void OnLevelUp()
        {
            energyManager.RestoreEnergy();
            levelUpView.Open();
            levelUpView.UpdateLevel(currentLevel, levelProgress, LevelThreshold);
            levelUpView.UpdateReward(GetRewardValue());
            goodsManager.Crystalls += GetRewardValue();
            // Updated for each new level, so a jump over several levels rewards each one once.
            maxAchievedLevel = currentLevel;
            preferenceManager.SaveValue(KeysCont.LevelKeys.AchievedLevel, maxAchievedLevel);
        }

        private void UpdateTotalExp(int exp)
        {
            // Adds to the saved total, not to the field, and writes the result back.
            totalExperience = preferenceManager.LoadValue(KeysCont.LevelKeys.TotalExperience, 0);
            totalExperience += exp;
            preferenceManager.SaveValue(KeysCont.LevelKeys.TotalExperience, totalExperience);
        }

        private int GetRewardValue()
        {
            return crystalsForLevelUp;
        }
    }
}
