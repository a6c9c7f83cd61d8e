using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Reward
{
	/// <summary>
	/// One pooled line of the reward pop-up: the reward icon and its count text.
	/// </summary>
	public class RewardUIItem : MonoBehaviour
	{
		public Image Icon;
		public Text CountText;

		/// <summary>
		/// Sets both the icon and the text, so a pooled item shows nothing of its previous reward.
		/// </summary>
		public void Init(Sprite icon, string count)
		{
			Icon.sprite = icon;
			CountText.text = count;
		}
	}
}
