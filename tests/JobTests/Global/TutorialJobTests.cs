using System.Collections;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// The tutorial job: the first launch leads from the privacy policy into the tutorial scene,
    /// whose steps its agents drive.
    /// </summary>
    public class TutorialJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G12_first_launch_runs_the_tutorial_steps_through_agents_and_skips()
        {
            PlayerPrefs.DeleteAll();
            yield return LoadComposed("InitScene");
            // The tutorial round's content as the editor would make it: a canvas with two agents.
            var agents = new ClickTutorialAgent[2];
            SceneRegistry.Register("RoundMainT1_Tutorial", () =>
            {
                Add<SceneContext>();
                var canvas = Add<Canvas>();
                for (int i = 0; i < agents.Length; i++)
                {
                    agents[i] = new GameObject("Button" + i, typeof(RectTransform)).AddComponent<ClickTutorialAgent>();
                    agents[i].transform.SetParent(canvas.transform, false);
                    JsonUtility.FromJsonOverwrite("{\"agentKey\":\"Button" + i + "\"}", agents[i]);
                    agents[i].OnFocus();
                }
            });
            JsonUtility.FromJsonOverwrite("{\"scenarios\":[{\"ScenarioScene\":\"RoundMainT1_Tutorial\",\"CanSkipped\":true,\"ScenarioElements\":[" +
                                          "{\"UIElementKey\":\"Button0\",\"DescriptionKey\":\"Tutorial_Round_Description_Key\"}," +
                                          "{\"UIElementKey\":\"Button1\",\"DescriptionKey\":\"Tutorial_Task_Key\"}]}]}", Global<TutorialManager>());
            Assert.That(Global<PrivacyPolicyView>().GetGameObject().activeSelf, Is.True);

            Global<PrivacyPolicyView>().AcceptClick();
            var tutorialView = Global<ITutorialView>().GetGameObject();
            yield return Frames(60, () => tutorialView.activeSelf);

            Assert.That(SceneManager.GetSceneByName("RoundMainT1_Tutorial").isLoaded && SceneManager.GetSceneByName("LocationSceneAlpha").isLoaded, Is.True);
            Assert.That(Global<IPreferenceManager>().LoadValue("TutorialPassed", false), Is.True);
            Assert.That(tutorialView.GetComponentInChildren<Text>().text, Is.EqualTo("Learn to move, aim and shoot."));

            agents[0].OnPointerDown(null);
            agents[0].OnPointerUp(null);
            Assert.That(tutorialView.GetComponentInChildren<Text>().text, Is.EqualTo("Kill all the enemies"));
            Assert.That(Global<ITutorialManager>().IsTutorialShowing(), Is.True);

            tutorialView.GetComponent<TutorialView>().SkipTutorialClick();
            Assert.That(tutorialView.activeSelf, Is.False);
            Assert.That(Global<ITutorialManager>().IsTutorialShowing(), Is.False);
        }
    }
}
