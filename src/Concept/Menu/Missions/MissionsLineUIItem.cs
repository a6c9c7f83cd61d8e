/*
 * Drives one mission-line button on the map: it shows the line's name, icon, progress slider and
 * download state, and it forwards clicks to the owning MissionsView. Init records the current
 * base, pin and filler sprites plus the given icon as defaults. UnSelectItem and DeInit restore
 * those defaults after SelectItem swaps in the selected sprites. The selected flag also drives a
 * scale animation in FixedUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Missions
{
	public class MissionsLineUIItem : MonoBehaviour
	{
		public Image LineIcon;
		
		public Text LineNameText;
		
		public Slider LineProgressSlider;
		
		public Image SliderFiller;
		
		public Image ItemBase;
		public Image PinImage;
		
		public GameObject DownloadingPanel;
		public Text DownloadingText;
		
		public GameObject HiglightElement;

		public Vector3 OnSelectScale;

		private MissionsView currentView;

		private Sprite defaultBaseSprite;
		
		private Sprite defaultPinSprite;

		private Sprite defaultFillerSprite;

		private Sprite defaultIconSprite;

		private bool isSelected;
		
		/// <summary>
		/// Must run before any select or unselect call, since it captures the default sprites those
		/// calls switch between.
		/// </summary>
		public void Init(MissionsView view, string lineName, Sprite iconSprite)
		{
			currentView = view;
			defaultBaseSprite = ItemBase.sprite;
			defaultPinSprite = PinImage.sprite;
			defaultFillerSprite = SliderFiller.sprite;
			defaultIconSprite = iconSprite;
			LineIcon.sprite = iconSprite;
			LineNameText.text = lineName;
			isSelected = false;
		}

		public void DeInit()
		{
			UnSelectItem();
		}

		public void HideProgressBar()
		{
			LineProgressSlider.gameObject.SetActive(false);
		}

		public void ItemClick()
		{
			currentView.ItemClicked(this);
		}

		public void DownloadButtonClick()
		{
			currentView.ItemDownloadClicked(this);
		}

		public void SelectItem(Sprite baseSprite, Sprite pinSprite, Sprite progressFillerSprite, Sprite iconSprite)
		{
			RepaintItem(baseSprite, pinSprite, progressFillerSprite, iconSprite);
			isSelected = true;
		}

		public void UnSelectItem()
		{
			RepaintItem(defaultBaseSprite, defaultPinSprite, defaultFillerSprite, defaultIconSprite);
			isSelected = false;
		}

		public void SetHighlightItem(bool status)
		{
			HiglightElement.SetActive(status);
		}

		public void SetNeedDownload(bool status)
		{
			DownloadingPanel.SetActive(status);
		}

		public void SetDownloadText(string text)
		{
			DownloadingText.text = text;
		}

		/// <summary>
		/// Also shows the slider again if HideProgressBar hid it; maxValue is set before value so
		/// the slider clamps against the new range, not the old one.
		/// </summary>
		public void SetLineProgress(int currentValue, int maxValue)
		{
			LineProgressSlider.gameObject.SetActive(true);
			LineProgressSlider.maxValue = maxValue;
			LineProgressSlider.value = currentValue;
		}
		
		private void RepaintItem(Sprite baseSprite, Sprite pinSprite, Sprite fillerSprite, Sprite iconSprite)
		{
			ItemBase.sprite = baseSprite;
			PinImage.sprite = pinSprite;
			SliderFiller.sprite = fillerSprite;
			LineIcon.sprite = iconSprite;
		}
		
		/// <summary>
		/// Moves the scale by at most 0.02 in vector length per fixed step toward OnSelectScale or
		/// one; e.g. going from (1,1,1) to (1.2,1.2,1.2) covers a distance of about 0.35 and takes
		/// about 18 steps.
		/// </summary>
		private void FixedUpdate()
		{
			Vector3 targetScale = isSelected ? OnSelectScale : Vector3.one;
			if(transform.localScale != targetScale)
				transform.localScale =  Vector3.MoveTowards(transform.localScale, targetScale, 0.02f);
		}
	}
}
