using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.YesOrNoDialog
{
    /// <summary>
    /// Pop-up that asks the player a yes-or-no question, or says that there is not enough currency.
    /// </summary>
    public interface IYesOrNoPopupView : IView, IBean
    {
        /// <summary>
        /// Null button texts keep the pop-up's own labels; a null action only closes the pop-up.
        /// </summary>
        void OpenWithMessage(string header, string message, Action onNo, Action onYes, string noText = null,
            string yesText = null);

        void OpenNotEnoghCurrencyPopup(bool isGemCurrency);
    }
}
