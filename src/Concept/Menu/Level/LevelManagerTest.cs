/*
 * Integration tests for the level manager. They use a substituted level-up view and a substituted
 * preference manager. The preference mock copies saved values into test fields and returns the
 * seeded fields on load, so a test can start from given persisted experience and maximum level.
 * One test feeds experience and checks level, progress, threshold and the event payload. The other
 * seeds saved progress and checks that startup rebuilds the level without showing a level-up.
 */
using System.Collections;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;
using KeysCont = Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Seed values for the mocked loads. They are reset in TearDown because a test may change
        /// them and the fixture instance is shared between tests.
        /// </summary>
        private float totalExp = 0;
        private int maxLevel = 1;

        private float progressCheck;
        private int levelCheck;
        private float thresholdCheck;
        
        protected override string SceneName
        {
            get { return "LevelManagerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Level_calculation_test()
        {
            var levelView = Substitute.For<ILevelUpView>();
            Mocks.Add(levelView);
            MockPreferenceManager();

            yield return LoadScene();
            
            var levelManager = context.GetBean<ILevelManager>();
            // Keeps the last event payload. Registration happens after loading, so the event
            // raised at startup is not captured.
            levelManager.AddListener(new LevelChangeEvent(), levelEvent =>
            {
                levelCheck = levelEvent.Level;
                progressCheck = levelEvent.Progress;
                thresholdCheck = levelEvent.Threshold;
            });
            
            Assert.That(levelManager.GetLevel(), Is.EqualTo(1));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(0.0f));
            
            // Level 1 needs 110, so 1 experience stays within it.
            levelManager.AddExp(1);
            Assert.That(progressCheck, Is.EqualTo(1.0f));
            Assert.That(levelCheck, Is.EqualTo(1));
            Assert.That(thresholdCheck, Is.EqualTo(110));
            
            // 1 + 109 = 110 reaches the level-1 threshold exactly. The level becomes 2 with
            // progress 0, and since 2 exceeds the saved maximum of 1, the level-up view opens.
            levelManager.AddExp(109);
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(0.0f));
            
            // 5 is below the level-2 threshold of 121, so the level stays 2.
            levelManager.AddExp(5);
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(5.0f));
            Assert.That(levelManager.GetThreshold(), Is.EqualTo(121));
            
            Assert.That(progressCheck, Is.EqualTo(5.0f));
            Assert.That(levelCheck, Is.EqualTo(2));
            Assert.That(thresholdCheck, Is.EqualTo(121));
            
            // Exactly one level-up happened in this test.
            levelView.Received(1).Open();
            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Level_Up_invocation_test()
        {
            // Seeded before MockPreferenceManager, because its Returns calls capture the field
            // values at setup time.
            totalExp = 110;
            maxLevel = 2;
            
            var levelView = Substitute.For<ILevelUpView>();
            Mocks.Add(levelView);
            MockPreferenceManager();
            
            yield return LoadScene();
            
            var levelManager = context.GetBean<ILevelManager>();
            // A saved total of 110 replays to level 2.
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            
            // Level 2 does not exceed the saved maximum of 2, so no level-up view opens.
            levelView.Received(0).Open();
            yield return null;
        }

        private void MockPreferenceManager()
        {
            var preferenceManager = Substitute.For<IPreferenceManager>();
            Mocks.Add(preferenceManager);

            preferenceManager.When(manager =>
                manager.SaveValue(KeysCont.LevelKeys.TotalExperience, Arg.Any<float>())).Do(info =>
            {
                totalExp = (float)info[1];
            });
            
            preferenceManager.When(manager =>
                manager.SaveValue(KeysCont.LevelKeys.AchievedLevel, Arg.Any<int>())).Do(info =>
            {
                maxLevel = (int)info[1];
            });
            
            // Returns takes the current field value. Saves made later update the field but not
            // what this load returns.
            preferenceManager.LoadValue(KeysCont.LevelKeys.TotalExperience, Arg.Any<float>()).Returns(totalExp);

            preferenceManager.LoadValue(KeysCont.LevelKeys.AchievedLevel, Arg.Any<int>()).Returns(maxLevel);
        }

        [TearDown]
        public void ResetValues()
        {
            totalExp = 0;
            maxLevel = 1;
        }
    }
}
