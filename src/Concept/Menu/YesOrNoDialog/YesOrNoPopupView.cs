using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.YesOrNoDialog
{
    /// <summary>
    /// Pop-up with a header, a message and the no and yes buttons; either button closes it and then
    /// runs the action its opener passed. The not-enough-currency form has the yes button alone.
    /// </summary>
    public class YesOrNoPopupView : BaseView, IYesOrNoPopupView
    {
        public Text HeaderText;
        public Text MessageText;
        public GameObject NoButton;
        public Text NoButtonText;
        public Text YesButtonText;

        [Inject]
        private ILocalizationManager localizationManager;

        private string ownNoText;
        private string ownYesText;
        private Action onNoAction;
        private Action onYesAction;

        public override void PostResolved()
        {
            base.PostResolved();
            ownNoText = NoButtonText.text;
            ownYesText = YesButtonText.text;
        }

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public void OpenWithMessage(string header, string message, Action onNo, Action onYes, string noText = null,
            string yesText = null)
        {
            HeaderText.text = header;
            MessageText.text = message;
            NoButtonText.text = noText ?? ownNoText;
            YesButtonText.text = yesText ?? ownYesText;
            NoButton.SetActive(true);
            onNoAction = onNo;
            onYesAction = onYes;
            Open();
        }

        public void OpenNotEnoghCurrencyPopup(bool isGemCurrency)
        {
            OpenWithMessage(localizationManager.Translate(isGemCurrency ? "NOT ENOUGH GEMS" : "NOT ENOUGH MONEY"),
                localizationManager.Translate("Not_Enough_Currency_Description"), null, null, null,
                localizationManager.Translate("OK"));
            NoButton.SetActive(false);
        }

        public void NoClick()
        {
            CloseAndRun(onNoAction);
        }

        public void YesClick()
        {
            CloseAndRun(onYesAction);
        }

        /// <summary>
        /// The pop-up is closed first, so an action may open it again with new actions.
        /// </summary>
        private void CloseAndRun(Action action)
        {
            onNoAction = onYesAction = null;
            Close();
            action?.Invoke();
        }
    }
}
