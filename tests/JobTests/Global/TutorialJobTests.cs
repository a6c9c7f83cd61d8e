/*
 * Drives a first launch from start to finish. PlayerPrefs are wiped, InitScene loads as the game
 * composes it, the privacy policy is accepted and the tutorial round's first step appears; held
 * horizontal input then moves it on to the shoot step. All three tests start from that shared
 * helper and then end the tutorial a different way: by pressing the click agent, by the skip
 * button, or by leaving for the menu and starting a round again. Each one checks both the global
 * tutorial view and the manager's IsTutorialShowing flag.
 */
using System.Collections;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Concept.Round.Input;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// The tutorial job: the first launch leads from the privacy policy into the tutorial round,
    /// whose scenario's steps the agents on its game view drive.
    /// </summary>
    public class TutorialJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G12_first_launch_runs_the_tutorial_steps_through_agents_and_no_step_shows_after_the_last()
        {
            yield return FirstLaunchToTheShootStep();
            // FindObjectOfType returns an active agent of the round's game view. The
            // press-and-release pair is what completes the shoot step, and the test expects that
            // to be the last step, so the view hides afterwards.
            var agent = Object.FindObjectOfType<ClickTutorialAgent>();
            agent.OnPointerDown(new PointerEventData());
            agent.OnPointerUp(new PointerEventData());

            Assert.That(Global<ITutorialView>().GetGameObject().activeSelf, Is.False);
            // The back key waits while a step shows.
            Assert.That(Global<ITutorialManager>().IsTutorialShowing(), Is.False);
        }

        [UnityTest]
        public IEnumerator G12_the_skip_button_ends_the_tutorial()
        {
            yield return FirstLaunchToTheShootStep();
            var tutorialView = Global<ITutorialView>().GetGameObject();
            tutorialView.GetComponent<TutorialView>().SkipTutorialClick();
            Assert.That(tutorialView.activeSelf, Is.False);
            Assert.That(Global<ITutorialManager>().IsTutorialShowing(), Is.False);
        }

        [UnityTest]
        public IEnumerator G12_the_menu_loaded_mid_tutorial_runs_no_step_and_the_round_played_again_starts_it_over()
        {
            yield return FirstLaunchToTheShootStep();
            // As a round lost or quit leaves for the menu.
            Global<ILoadSceneManager>().LoadSceneAsync("Menu");
            yield return WaitForScene("Menu");
            // Ten more frames after the menu loads give any tutorial step a chance to show before
            // the view is checked as hidden.
            yield return Frames(10);
            var tutorialView = Global<ITutorialView>().GetGameObject();
            Assert.That(tutorialView.activeSelf, Is.False);

            var missions = (MissionsView) Scene<IMissionsView>();
            missions.Open();
            missions.PlayClick();
            // Frames stops early once the view shows, so the 120 frames are only an upper bound on
            // how long the round may take to load.
            yield return Frames(120, () => tutorialView.activeSelf);
            // This is the first step's text again, not the shoot step's, so a new round starts the
            // tutorial from the beginning rather than resuming it.
            Assert.That(Text(tutorialView.transform, "descriptionText"), Is.EqualTo("Swipe the screen to look around."));
            // Skipped, it ends and waits for no later round.
            tutorialView.GetComponent<TutorialView>().SkipTutorialClick();
        }

        private static IEnumerator FirstLaunchToTheShootStep()
        {
            // Deleting PlayerPrefs makes this a first launch, which is why the privacy policy view
            // is expected to be showing.
            PlayerPrefs.DeleteAll();
            yield return LoadComposed("InitScene");
            Assert.That(Global<PrivacyPolicyView>().GetGameObject().activeSelf, Is.True);

            Global<PrivacyPolicyView>().AcceptClick();
            // The view is a global bean that exists before the round loads, so it can be fetched
            // before waiting for it to show.
            var tutorialView = Global<ITutorialView>().GetGameObject();
            yield return Frames(120, () => tutorialView.activeSelf);

            Assert.That(SceneManager.GetSceneByName("RoundMainT1_Tutorial").isLoaded && SceneManager.GetSceneByName("LocationSceneAlpha").isLoaded, Is.True);
            // The passed flag is already saved while the first step shows, not only after the last
            // step.
            Assert.That(Global<IPreferenceManager>().LoadValue("TutorialPassed", false), Is.True);
            Assert.That(tutorialView.GetComponentInChildren<Text>().text, Is.EqualTo("Swipe the screen to look around."));

            // The look held over frames, for the agent's time on the game view's touch pad.
            for (int frame = 0; frame < 15; frame++)
            {
                // The input goes to the round scene's input manager through Scene<T>, not to a
                // global bean, and is raised once per frame.
                Scene<IInputManager>().RaiseInputEvent(InputType.Horizontal, 1f);
                yield return null;
            }

            // One more frame after the input stops lets the step change before the text is read.
            yield return null;
            Assert.That(tutorialView.GetComponentInChildren<Text>().text, Is.EqualTo("Tap the button to shoot."));
            Assert.That(Global<ITutorialManager>().IsTutorialShowing(), Is.True);
        }
    }
}
