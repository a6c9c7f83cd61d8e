/*
 * Draws the missions map for its controller and passes the player's clicks back to it. SetLines
 * must run before RepaintLine, SelectLine or any item click, because each of these looks a line up
 * in the dictionary SetLines fills. SetLines rebuilds that dictionary on each call and returns the
 * earlier items to the pool. SelectLine must run before RepaintRound, which reads the round count
 * of the selected line. A click on an item is mapped back to its line by searching the dictionary
 * for that item.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// The missions map: an item for each available line at its place on the map, and the panel of
	/// the round chosen in the selected line with its play button. The line items report their
	/// clicks here.
	/// </summary>
	public class MissionsView : BaseView, IMissionsView
	{
		public RectTransform Map;
		public MissionsLineUIItem LineItemPrefab;
		/// <summary>
		/// Given to the selected item together with the line's own selected icons.
		/// </summary>
		public Sprite SelectedPinSprite;
		public Sprite SelectedFillerSprite;

		[Header("Round panel")]
		[Space]
		public Text LineNameText;
		public Text RoundNumberText;
		public Text DescriptionText;
		public Text TaskText;
		public Text EnergyCostText;
		public Text PowerNeedText;
		public Text RewardText;
		public GameObject PassedMark;
		public GameObject PlayButton;

		[Inject] private IMissionsUIController controller;
		[Inject] private IPoolManager poolManager;
		[Inject] private ILocalizationManager localizationManager;
		[Inject] private IBackButtonManager backButtonManager;
		[Inject] private ILoadoutView loadoutView;

		/// <summary>
		/// One pooled item for each line from the last SetLines call, keyed by that line.
		/// </summary>
		private readonly Dictionary<MissionsLine, MissionsLineUIItem> items = new Dictionary<MissionsLine, MissionsLineUIItem>();
		/// <summary>
		/// Null after SetLines until SelectLine runs, so no returned item is unselected.
		/// </summary>
		private MissionsLine selectedLine;

		public override void Open()
		{
			base.Open();
			backButtonManager.SetBackPanel(loadoutView);
		}

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Content;
		}

		public void ItemClicked(MissionsLineUIItem item)
		{
			controller.MissionsLineClicked(LineOf(item));
		}

		public void ItemDownloadClicked(MissionsLineUIItem item)
		{
			controller.LineDownloadClicked(LineOf(item));
		}

		public void NextRoundClick()
		{
			controller.ChangeMission(true);
		}

		public void PreviousRoundClick()
		{
			controller.ChangeMission(false);
		}

		public void PlayClick()
		{
			controller.PlayClicked();
		}

		public void SetLines(List<MissionsLine> lines)
		{
			foreach (MissionsLineUIItem item in items.Values)
			{
				// Each item is de-initialised before it goes back to the pool.
				item.DeInit();
				poolManager.ReturnToPool(item);
			}

			items.Clear();
			// The selected line's item has just been returned, so the selection is dropped.
			selectedLine = null;
			foreach (MissionsLine line in lines)
			{
				MissionsLineUIItem item = poolManager.GetFromPool(LineItemPrefab);
				var itemTransform = (RectTransform) item.transform;
				itemTransform.SetParent(Map, false);
				// The line's place is given in parts of the map's size, from its lower left corner.
				itemTransform.anchorMin = line.NormalizedPositionOnMap;
				itemTransform.anchorMax = line.NormalizedPositionOnMap;
				// A zero offset puts the item's pivot right on its anchor; at (0.5, 0.25) it sits
				// halfway across and a quarter of the way up the map.
				itemTransform.anchoredPosition = Vector2.zero;
				item.Init(this, line.LineName, line.LineIcon);
				items.Add(line, item);
			}
		}

		/// <summary>
		/// Lines without an end, support and tournament, show no progress.
		/// </summary>
		public void RepaintLine(MissionsLine line, int passedRoundsCount, bool needDownload, float downloadProgress)
		{
			MissionsLineUIItem item = items[line];
			if (line.LineType == MissionsLineType.Support || line.LineType == MissionsLineType.Tournament)
			{
				item.HideProgressBar();
			}
			else
			{
				item.SetLineProgress(passedRoundsCount, line.Rounds.Length);
			}

			// The item stays highlighted while any round is not passed: 3 of 5 passed highlights
			// it, 5 of 5 does not.
			item.SetHighlightItem(passedRoundsCount < line.Rounds.Length);
			item.SetNeedDownload(needDownload);
			if (needDownload)
			{
				// The fraction is truncated to a percentage: 0.425 gives 42, shown as "42 %".
				item.SetDownloadText((int) (downloadProgress * 100) + " %");
			}
		}

		public void SelectLine(MissionsLine line)
		{
			if (selectedLine != null)
			{
				// Only the item selected before is unselected.
				items[selectedLine].UnSelectItem();
			}

			selectedLine = line;
			items[line].SelectItem(line.SelectedLineBaseIcon, SelectedPinSprite, SelectedFillerSprite, line.SelectedLineIcon);
			LineNameText.text = line.LineName;
		}

		public void RepaintRound(Round round, int roundNumber, int reward, bool isPassed, bool canPlay)
		{
			// roundNumber counts from 1, so the third round of five reads "3/5".
			RoundNumberText.text = roundNumber + "/" + selectedLine.Rounds.Length;
			DescriptionText.text = localizationManager.Translate(round.DescriptionKey);
			TaskText.text = localizationManager.Translate(round.MainTaskKey);
			EnergyCostText.text = round.EnergyCost.ToString();
			PowerNeedText.text = round.PowerNeed.ToString();
			RewardText.text = reward.ToString();
			PassedMark.SetActive(isPassed);
			// The play button is hidden while the controller says the round cannot be played, as
			// for a challenge still on cooldown.
			PlayButton.SetActive(canPlay);
		}

		private MissionsLine LineOf(MissionsLineUIItem item)
		{
			// A linear search by reference; First needs the item to be one of the current items.
			return items.First(pair => pair.Value == item).Key;
		}
	}
}
