/*
 * Shows a pop-up listing one or more rewards and turns the ad banner on while it is open. The
 * OpenWith methods open the view and pass each reward to the controller; the controller calls back
 * into DisplayReward with an icon and a count string, and that takes a pooled item and places it
 * under Content. Close hides the banner and returns every item to the pool, so the next open
 * starts empty.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Reward
{
	public class RewardView : BaseView, IRewardView
	{
		public RectTransform Content;
		public RewardUIItem RewardUIItemPrefab;

		[Inject]
		private IRewardUIController controller;
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private IAdsManager adsManager;

		/// <summary>
		/// Tracks the pooled items shown now, so DeInit can return each one; it is filled only by
		/// DisplayReward.
		/// </summary>
		private readonly List<RewardUIItem> rewardItems = new List<RewardUIItem>();

		public void OpenWithSingleReward(GoodsType goodType, int count)
		{
			Open();
			controller.DisplayReward(goodType, count);
		}

		public void OpenWithRewards(Dictionary<GoodsType, int> rewards)
		{
			Open();
			foreach (var reward in rewards)
			{
				controller.DisplayReward(reward.Key, reward.Value);
			}
		}

		/// <summary>
		/// Returns early when already open, so the banner is not toggled again; rewards sent in
		/// that case are added to the items already shown.
		/// </summary>
		public override void Open()
		{
			if (IsOpened)
			{
				return;
			}
			base.Open();
			adsManager.ToggleBanner(true);
		}


		/// <summary>
		/// DeInit runs after base.Close, so items are returned to the pool only after the view has
		/// closed.
		/// </summary>
		public override void Close()
		{
            adsManager.ToggleBanner(false);
            base.Close();
			DeInit();
		}

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public void AcceptClick()
		{
			Close();
		}

		/// <summary>
		/// Scale and local position are reset because a pooled item may come back with values from
		/// its earlier parent.
		/// </summary>
		public void DisplayReward(Sprite icon, string count)
		{
			var item = poolManager.GetFromPool(RewardUIItemPrefab);
			item.transform.SetParent(Content);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			item.Init(icon, count);
			rewardItems.Add(item);
		}

		/// <summary>
		/// Empties the list after returning items, so a second Close does not return the same items
		/// twice.
		/// </summary>
		private void DeInit()
		{
			for (var i = 0; i < rewardItems.Count; i++)
			{
				poolManager.ReturnToPool(rewardItems[i]);
			}
			rewardItems.Clear();
		}
	}
}
