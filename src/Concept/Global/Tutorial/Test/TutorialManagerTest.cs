/*
 * Drives the tutorial manager through a three-step scenario in a loaded test scene. It prepares
 * mocks and fires the scene-load event by hand. For each agent in order it focuses it, simulates a
 * press, checks the pointer position and which agents carry an Animator, then releases the agent
 * and reports it processed. The fixed 0.1 s waits cover delayed Invoke calls in the manager and
 * view.
 */
using System.Collections;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Is = NUnit.Framework.Is;

namespace Brarorix.Concept.Global.Tutorial.Test
{
	public class TutorialManagerTest : BaseLoadSceneForTest
	{
		protected override string    SceneName
		{
			get
			{
				// The base class loads this scene; it must contain a TutorialManagerTestStuff
				// object listing the agents in step order.
				return "TutorialManagerTestScene";
			}
		}

		[UnityTest]
		public IEnumerator   Passes_Scenario()
		{
			yield return PrepareToTest();

			var TMan            = context.GetBean<ITutorialManager>();
			var TutMonster      = GameObject.FindObjectOfType<TutorialManagerTestStuff>();

			// The first step starts 0.1 s after the load event, so this wait lets the first agent
			// become the expected one before it is focused.
			yield return new WaitForSeconds(0.1f);
			TMan.TutorialAgentFocus(TutMonster.Agents[0]);

			// The view moves its pointer 0.1 s after SetPointerArea, so the position check below
			// needs this wait.
			yield return new WaitForSeconds(0.1f);
			TutMonster.Agents[0].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
			Assert.That(TutMonster.Pointer.transform.position, Is.EqualTo(TutMonster.Agents[0].transform.position));
			Assert.That(TutMonster.Agents[0].GetComponent<Animator>(), Is.Null);
			Assert.That(TutMonster.Agents[1].GetComponent<Animator>(), Is.Null);
			TutMonster.Agents[0].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
			// Reporting the expected agent advances the manager to the next element, making
			// Agents[1] the expected one.
			TMan.TutorialAgentProcessed(TutMonster.Agents[0]);

			TMan.TutorialAgentFocus(TutMonster.Agents[1]);
			yield return new WaitForSeconds(0.1f);
			TutMonster.Agents[1].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
			Assert.That(TutMonster.Pointer.transform.position, Is.EqualTo(TutMonster.Agents[1].transform.position));
			// Only the second agent is expected to carry an Animator while it is the current step;
			// the next block expects it gone.
			Assert.That(TutMonster.Agents[1].GetComponent<Animator>(), Is.Not.Null);
			TutMonster.Agents[1].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
			TMan.TutorialAgentProcessed(TutMonster.Agents[1]);

			TMan.TutorialAgentFocus(TutMonster.Agents[2]);
			yield return new WaitForSeconds(0.1f);
			TutMonster.Agents[2].GetComponent<ClickTutorialAgent>().OnPointerDown(null);
			Assert.That(TutMonster.Pointer.transform.position, Is.EqualTo(TutMonster.Agents[2].transform.position));
			Assert.That(TutMonster.Agents[1].GetComponent<Animator>(), Is.Null);
			Assert.That(TutMonster.Agents[2].GetComponent<Animator>(), Is.Null);
			TutMonster.Agents[2].GetComponent<ClickTutorialAgent>().OnPointerUp(null);
			TMan.TutorialAgentProcessed(TutMonster.Agents[2]);

			Assert.That(TutMonster.Pointer.gameObject.activeInHierarchy, Is.EqualTo(false));
		}

		private IEnumerator    PrepareToTest()
		{
			var privacyView = TestUtils.Mock<IPrivacyPolicyView>();
			// Open runs its callback at once, so the manager's StartTutorial is reached without
			// user input.
			privacyView.When(view => view.Open(Arg.Any<System.Action>()))
				.Do(info => ((System.Action)info[0]).Invoke());
			var sceneManager = TestUtils.Mock<ILoadSceneManager>();
			System.Action<SceneEvent> loadSceneEvent = null;
			// WhenForAnyArgs matches every AddListener call, so the type check keeps only the
			// load-event handler.
			sceneManager.WhenForAnyArgs(manager => manager.AddListener(new LoadSceneEvent(), Arg.Any<System.Action<SceneEvent>>(), Arg.Any<EventContextType>()))
				.Do(info =>
					{
						if (info[0] is LoadSceneEvent)
						{
							loadSceneEvent = (System.Action<SceneEvent>)info[1];
						}
					});
			yield return LoadScene();
			
			yield return new WaitForSeconds(0.1f);
			// Calling the captured handler in Single mode with the active scene lets OnSceneLoad
			// pick the scenario named after this scene.
			loadSceneEvent(new LoadSceneEvent() {Mode = UnityEngine.SceneManagement.LoadSceneMode.Single, Scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene()});
		}
	}
}
