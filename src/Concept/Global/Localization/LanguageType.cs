namespace Brarorix.Concept.Global.Localization
{
    /// <summary>
    /// The languages the game can be shown in; None means no language is chosen yet.
    /// </summary>
    public enum LanguageType
    {
        None,
        Zh,
        Ru,
        Bn,
        De,
        Fr,
        Es,
        It,
        Ko,
        Ms,
        Nl,
        Pt,
        Tr,
        Ur
    }
}
