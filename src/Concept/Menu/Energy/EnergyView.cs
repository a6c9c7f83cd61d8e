using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Energy
{
    /// <summary>
    /// Pop-up that shows the energy against its maximum and, while it is not full, the time until
    /// the next energy comes back; both are redrawn every frame while it is open.
    /// </summary>
    public class EnergyView : BaseView, IEnergyView
    {
        public Text EnergyText;
        public Text TimerText;

        [Inject]
        private IEnergyManager energyManager;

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
            Repaint();
        }

        public void CloseClick()
        {
            Close();
        }

        private void Update()
        {
            Repaint();
        }

        private void Repaint()
        {
            var maxEnergy = energyManager.GetMaxEnergy();
            var energyCount = energyManager.GetEnergyCount();
            EnergyText.text = string.Format("{0}/{1}", energyCount, maxEnergy);
            TimerText.gameObject.SetActive(energyCount < maxEnergy);
            var time = energyManager.GetTimeToNextEnergy();
            TimerText.text = string.Format("{0:00}:{1:00}", (int) time.TotalMinutes, time.Seconds);
        }
    }
}
