/*
 * Pop-up with three exits: cancel only closes, proceed closes and starts the current mission
 * round, and upgrade closes and opens the upgrade view on equipped slot 0. The ad banner is turned
 * on in Open and off in Close.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.LowPower
{
	public class LowPowerView : BaseView, ILowPowerView
	{
		[Inject]
		private IMissionsUIController missionsController;
		
		[Inject]
		private IUpgradeView upgradeView;

		[Inject]
		private IAdsManager adsManager;
		
		public void CancelClick()
		{
			Close();
		}

		public void ProceedClick()
		{
			Close();
			missionsController.StartCurrentRound();
		}

		public void UpgradeClick()
		{
			Close();
			upgradeView.OpenOnEquipedSlot(0);
		}
		
		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public override void Open()
		{
			base.Open();
			adsManager.ToggleBanner(true);
		}

		public override void Close()
		{
			adsManager.ToggleBanner(false);
			base.Close();
		}
	}
}
