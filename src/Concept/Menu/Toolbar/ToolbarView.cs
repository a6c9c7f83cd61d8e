/*
 * Toolbar view that opens itself as soon as injection has finished and turns button clicks into
 * calls on the back-button manager, the IAP view (on the Packages, Credits or Gems tab) or the
 * energy view, logging each click. On open it also finds the child named FreeGemsButton and sets
 * its label, hiding it when ZsfzSdkObject.GGInt equals "0".
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Toolbar
{
	public class ToolbarView : BaseView, IToolbarView
	{
		[Inject] private IBackButtonManager backButtonManager;
		[Inject] private IIAPView iiapView;
		[Inject] private IEnergyView energyView;

		/// <summary>
		/// Runs after dependencies are injected, so Open and ChangeUI can use them; the toolbar
		/// needs no separate open call.
		/// </summary>
		public override void PostResolved()
		{
			base.PostResolved();
			Open();
			ChangeUI();
		}

		/// <summary>
		/// The toolbar has no UI controller, so callers of this method get null here.
		/// </summary>
		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Toolbar;
		}

		public void BackButtonClick()
		{
			backButtonManager.BackButtonClicked();
			Debug.Log("点击后退,退出游戏");
		}

		public void PackageRecommendClick()
		{
			iiapView.Open(IAPViewTab.Packages);
			Debug.Log("打开购买礼包界面");
		}

		public void PurchaseCurrency()
		{
			iiapView.Open(IAPViewTab.Credits);
			Debug.Log("打开购买钱币界面");
		}

		public void AddEnergyClick()
		{
			energyView.Open();
			Debug.Log("打开增加能源");
		}

		public void FreeGemsClick()
		{
			iiapView.Open(IAPViewTab.Gems);
			Debug.Log("打开购买钻石界面");

		}
		
		/// <summary>
		/// Searches every RectTransform below this object, including inactive ones only if Unity
		/// returns them, and matches by exact object name.
		/// </summary>
		private void ChangeUI()
		{
			RectTransform[] childs = gameObject.transform.GetComponentsInChildren<RectTransform>();

			for (int i = 0; i < childs.Length; i++)
			{

				if (childs[i].gameObject.name == "FreeGemsButton")
				{
					// Both branches write the same label; only the "0" case also deactivates the
					// button.
					if (ZsfzSdkObject.GGInt != "0")
						childs[i].gameObject.transform.GetComponentInChildren<Text>().text = "免费钻石";
					else
					{
						childs[i].gameObject.transform.GetComponentInChildren<Text>().text = "免费钻石";
						childs[i].gameObject.SetActive(false);
					}
				}

			}
		}
				
		
	}
}
