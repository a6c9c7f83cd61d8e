using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.Options
{
    /// <summary>
    /// Pop-up with the list of languages to choose from.
    /// </summary>
    public interface ILanguageView : IView
    {
        void LanguageItemClick(LanguageItem item);
    }
}
