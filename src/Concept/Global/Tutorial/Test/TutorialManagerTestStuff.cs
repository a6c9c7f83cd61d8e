/*
 * Holder the test finds in the scene to reach the pointer and agents.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial.Test
{
	public class TutorialManagerTestStuff : MonoBehaviour
	{
		public RectTransform	Pointer;
		public BaseTutorialAgent[]	Agents;
	}
	
}
