using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// A content screen of the gun shop controller opened from the loadout, where the back button
	/// returns, with the chosen weapon's model in its preview: kept while the screen is open, stopped
	/// while another one has the focus.
	/// </summary>
	public abstract class GunShopPanelView : BaseView
	{
		public RectTransform GunPreviewRect;

		[Inject]
		protected IGunShopUIController controller;
		[Inject]
		private IModelPreviewManager modelPreviewManager;
		[Inject]
		private IBackButtonManager backButtonManager;
		[Inject]
		private ILoadoutView loadoutView;

		private GameObject currentPreviewModel;

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Content;
		}

		public override void Close()
		{
			currentPreviewModel = null;
			modelPreviewManager.StopShow();
			base.Close();
		}

		public override void OnFocus()
		{
			modelPreviewManager.StartShow(currentPreviewModel, GunPreviewRect);
			base.OnFocus();
		}

		public override void OnFocusLost()
		{
			modelPreviewManager.StopShow();
			base.OnFocusLost();
		}

		protected void OpenFromLoadout()
		{
			base.Open();
			backButtonManager.SetBackPanel(loadoutView);
		}

		protected void ShowPreview(GameObject previewModel)
		{
			currentPreviewModel = previewModel;
			modelPreviewManager.StartShow(currentPreviewModel, GunPreviewRect);
		}
	}
}
