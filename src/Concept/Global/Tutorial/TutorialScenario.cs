/*
 * Inspector data: each scenario names the scene that starts it, whether it is skippable and its
 * ordered steps; each step gives an agent key, pointer type, text key and analytics key.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
	[System.Serializable]
	public class TutorialScenario
	{
		[SelectiveString("SceneNames")]
		public string               ScenarioScene;
		public bool                 CanSkipped;
		public TutorialScenarioElement[] ScenarioElements;
		/// <summary>
		/// Set at runtime when the scenario ends; passed scenarios are not chosen again.
		/// </summary>
		[HideInInspector]
		public bool                 IsPassed;
	}

	[System.Serializable]
	public class TutorialScenarioElement
	{
		[SelectiveString("TutorialUIElements")]
		public string           UIElementKey;
		public TutorialPointerType      PointerType;
		public string           DescriptionKey;
		public string           AnalyticsKey;
	}
}
