/*
 * Event raised by the localization manager after a language switch.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.Localization
{
    public class LanguageChangedEvent : BaseEvent
    {
        public LanguageChangedEvent()
        {
        }
    }
}
