namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// Background highlight of an offer in the shop; Disabled shows none.
    /// </summary>
    public enum SpecialOfferType
    {
        Disabled,
        GreenBg,
        BlueBg,
        YellowBg
    }
}
