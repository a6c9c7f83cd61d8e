/*
 * Runs the first-launch tutorial as scenarios, each tied to a scene name and made of ordered steps
 * that point at registered UI agents. When the init scene is the only loaded scene, PostResolved
 * opens the privacy policy, and its callback starts the tutorial and loads the tutorial scene.
 * Each single-mode load picks the first unpassed scenario for that scene. InitNextScenarioStep
 * then walks the scenario's elements, and TutorialAgentProcessed advances it when the expected
 * agent reports. Agents register by key and are dropped on every unload except the preview scene.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
	[Singleton]
	[PostResolveDependency(typeof(ILoadSceneManager), typeof(IPreferenceManager), typeof(IAnalyticsManager))]
	public class TutorialManager : MonoBehaviour, ITutorialManager
	{
		[SerializeField, SelectiveString("SceneNames")]
		private string              initScene;
		[SerializeField, SelectiveString("SceneNames")]
		private string              firstTutorialScene;
		[SerializeField, SelectiveString("SceneNames")]
		private string              firstTutorialLocationScene;
		[SerializeField, SelectiveString("SceneNames")]
		private string              defaultScene;

		[SerializeField]
		private TutorialScenario[]  scenarios;

		[Inject]
		private ILoadSceneManager loadSceneManager;
		[Inject]
		private ITutorialView tutorialView;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private IPreferenceManager preferenceManager;
		[Inject]
		private IInfoStashManager infoStashManager;
		[Inject]
		private ILoadingView loadingView;
		[Inject]
		private IPrivacyPolicyView privacyPolicyView;
		[Inject]
		private IAnalyticsManager analyticsManager;
		
		/// <summary>
		/// Agents by key, filled by TutorialAgentResolved; a key may be registered only once until
		/// the next unload clears the registry.
		/// </summary>
		private readonly Dictionary<string, BaseTutorialAgent> agents = new Dictionary<string, BaseTutorialAgent>();
		
		private TutorialScenario currentScenario;
		/// <summary>
		/// -1 means before the first element; InitNextScenarioStep increments before reading, so
		/// the first step uses index 0.
		/// </summary>
		private int         currentIndexInScenario = -1;
		
		private BaseTutorialAgent currentExpectedAgent;
		private TutorialScenarioElement currentScenarioElement;

		/// <summary>
		/// True while the view shows the expected agent; it keeps repeated focus from reopening the
		/// view.
		/// </summary>
		private bool agentShow;
		private bool isTutorialActive;

		private const int LineIDWithTutorialRound = 0;
		private const int TutorialRoundID = 11;
		
		public void PostResolved()
		{
			loadSceneManager.AddListener(new UnloadSceneEvent(), OnSceneUnload, EventContextType.Global);
			
			var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			// Start only from a lone init scene, so other scene setups neither reopen the policy
			// nor send session events.
			if (activeScene.name != initScene || UnityEngine.SceneManagement.SceneManager.sceneCount > 1)
			{
				return;
			}
			
			analyticsManager.SendEvent(AnalyticsEventType.SessionStart);
			analyticsManager.SendEventReliable(AnalyticsEventType.SessionAlive);
			privacyPolicyView.Open(StartTutorial);
		}

		public void TutorialAgentResolved(BaseTutorialAgent agent)
		{
			var key = agent.GetAgentKey();
			if (agents.ContainsKey(key))
			{
				throw new Exception(string.Format("Find dublicate tutorial keys on objects: {0} and {1}."
					, agents[key].gameObject, agent.gameObject));
			}
			agents.Add(key, agent);
		}

		public void TutorialAgentProcessed(BaseTutorialAgent agent)
		{
			// Reports from any agent other than the expected one are ignored, so they cannot
			// advance the scenario.
			if (agent != currentExpectedAgent)
			{
				return;
			}
			// The analytics event goes out only when the element's key differs from the empty
			// string.
			if (currentScenarioElement != null && currentScenarioElement.AnalyticsKey != string.Empty)
			{
				analyticsManager.SendEventReliable(AnalyticsEventType.TutMenu, currentScenarioElement.AnalyticsKey);
			}
			tutorialView.Close();
			agentShow = false;
			
			currentExpectedAgent = null;
			
			InitNextScenarioStep();
		}

		public void TutorialAgentFocus(BaseTutorialAgent agent)
		{
			if (!isTutorialActive)
			{
				return;
			}
			if (agent == currentExpectedAgent && !agentShow)
			{
				HandleAgent(agent);
			}
		}

		public void TutorialAgentFocusLost(BaseTutorialAgent agent)
		{
			if (!isTutorialActive)
			{
				return;
			}
			// Losing focus hides the view but keeps the agent expected, so refocusing shows it
			// again.
			if (agent == currentExpectedAgent && agentShow)
			{
				tutorialView.Close();
				agentShow = false;
			}
		}

		public void SkipTutorial()
		{
			// Resets progress and removes the load listener, so later loads choose no scenario.
			tutorialView.Close();
			currentScenario = null;
			currentIndexInScenario = -1;
			isTutorialActive = false;
			agentShow = false;
			currentExpectedAgent.DisableAgent();
			currentExpectedAgent = null;
			loadSceneManager.RemoveListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
		}

		public bool IsTutorialShowing()
		{
			return agentShow;
		}

		private void StartTutorial()
		{
			// "TutorialPassed" is saved as soon as the tutorial starts, so it is offered only on
			// the first launch even if left unfinished.
			isTutorialActive = !preferenceManager.LoadValue<bool>("TutorialPassed", false);
			if (isTutorialActive)
			{
				loadSceneManager.AddListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
				preferenceManager.SaveValue("TutorialPassed", true);
			}
			Invoke("LoadStartSceneDeferred", 0.1f);
		}

		private void LoadStartSceneDeferred()
		{
			if (isTutorialActive)
			{
				// Fills the info stash with the tutorial round's settings: fixed line and round
				// IDs, two weapons with no upgrades, and translated description and task, the task
				// also shown by the loading view.
				infoStashManager.SetLineID(LineIDWithTutorialRound);
				infoStashManager.SetRoundID(TutorialRoundID);
				infoStashManager.SetOverridedWeaponsInfo(new[]
					{
						new OverridedWeaponInfo {WeaponID = 0, WeaponUpgrades = new int[0]},
						new OverridedWeaponInfo {WeaponID = 1, WeaponUpgrades = new int[0]}
					}
				);
				infoStashManager.SetRoundDescription(localizationManager.Translate("Tutorial_Round_Description_Key"));
				var task = localizationManager.Translate("Tutorial_Task_Key");
				infoStashManager.SetRoundTask(task);
				loadingView.SetMissionText(task);
			}
			var scene = (!isTutorialActive) ? defaultScene : firstTutorialScene;
			loadSceneManager.LoadSceneAsync(scene);
			if (isTutorialActive)
			{
				// The tutorial round's location is loaded beside it, as the missions screen loads a round's.
				loadSceneManager.LoadSceneAsync(firstTutorialLocationScene, UnityEngine.SceneManagement.LoadSceneMode.Additive, true);
			}
			
		}

		private void OnSceneLoad(SceneEvent sceneEvent)
		{
			var evt = (LoadSceneEvent)sceneEvent;
			// Additive loads such as the tutorial location are skipped; only single-mode loads
			// choose a scenario.
			if (evt.Mode == UnityEngine.SceneManagement.LoadSceneMode.Additive)
			{
				return;
			}
			
			// Cleared first, so a scene with no unpassed match leaves no scenario active; the
			// first match in array order wins.
			currentScenario = null;
			for (int i = 0; i < scenarios.Length; i++)
			{
				var scenario = scenarios[i];
				if (scenario.ScenarioScene == sceneEvent.Scene.name && !scenario.IsPassed)
				{
					currentScenario = scenario;
					currentIndexInScenario = -1;
					break;
				}
			}
			if (currentScenario != null)
			{
				Invoke("InitNextScenarioStep", 0.1f);
			}
		}

		private void OnSceneUnload(SceneEvent sceneEvent)
		{
			// Any unload except "Preview Scene" empties the registry, so the next scene's agents
			// must register again.
			if (sceneEvent.Scene.name == "Preview Scene")
			{
				return;
			}
			agents.Clear();
			if (isTutorialActive)
			{
				tutorialView.Close();
			}
		}
		
		private void InitNextScenarioStep()
		{
			if (currentScenario == null)
			{
				return;
			}
			currentIndexInScenario++;
			// Past the last element the scenario is marked passed and cleared; with three elements
			// the index runs 0, 1, 2, and the fourth call sees 3 and ends. Only the array's final
			// scenario ends the whole tutorial.
			if (currentIndexInScenario >= currentScenario.ScenarioElements.Length)
			{
				if (currentScenario == scenarios[scenarios.Length - 1])
				{
					isTutorialActive = false;
				}
				currentScenario.IsPassed = true;
				currentScenario = null;
				currentIndexInScenario = -1;
				return;
			}
			
			currentScenarioElement = currentScenario.ScenarioElements[currentIndexInScenario];
			BaseTutorialAgent tutorialAgent;
			// A step whose key has no registered agent throws.
			if (!agents.TryGetValue(currentScenarioElement.UIElementKey, out tutorialAgent))
			{
				throw new Exception(string.Format("Not found tutorial agent for key: {0}.", currentScenarioElement.UIElementKey));
			}
			tutorialAgent.ActivateAgent();
			currentExpectedAgent = tutorialAgent;
			agentShow = false;
			
			// If the agent already has focus the view opens now; otherwise it waits for
			// TutorialAgentFocus.
			if (tutorialAgent.IsAgentInFocus())
			{
				HandleAgent(tutorialAgent);
			}
		}

		private void HandleAgent(BaseTutorialAgent tutorialAgent)
		{
			tutorialView.Open();
			// This must run before SetAreaDescription, which places the description relative to
			// the pointer chosen here.
			tutorialView.SetPointerArea(tutorialAgent.ParentCanvas, tutorialAgent.RectTransform, currentScenarioElement.PointerType);
			tutorialView.ToggleSkipTutorialButton(currentScenario.CanSkipped);
			var description = localizationManager.Translate(currentScenarioElement.DescriptionKey);
			tutorialView.SetAreaDescription(description);
			agentShow = true;
		}
	}
}
