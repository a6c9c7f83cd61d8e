using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Injectro.Core;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Energy
{
    /// <summary>
    /// Pop-up that shows the energy against its maximum and, while it is not full, the time until
    /// the next energy comes back; both are redrawn every half second while it is open.
    /// </summary>
    public class EnergyView : BaseView, IEnergyView
    {
        private const float RepaintPeriod = .5f;

        public Text EnergyText;
        public Text TimerText;

        [Inject]
        private IEnergyManager energyManager;

        private SlowUpdateProc repaintUpdate;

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

        private void Awake()
        {
            repaintUpdate = new SlowUpdateProc(Repaint, RepaintPeriod);
        }

        private void Update()
        {
            repaintUpdate.ProceedOnFixedUpdate();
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
