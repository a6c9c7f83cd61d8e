using System;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.PrivacyPolicy
{
    /// <summary>
    /// Shows the privacy notice and calls back once the player is done with it.
    /// </summary>
    public interface IPrivacyPolicyView : IBean
    {
        void Open(Action onDone);
    }
}
