namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// Everything the player can own: currencies, crates, consumables and the weapon and
    /// equipment records.
    /// </summary>
    public enum GoodsType
    {
        None,
        Money,
        Crystalls,
        HealthPacks,
        BronzeCrate,
        SilverCrate,
        GoldCrate,
        Grenades,
        EquipedWeapons,
        BoughtWeapons,
        BoughtUpgrades,
        AmmoBag,
        EquipedConsumables,
        SmallBattery,
        BigBattery,
        Adrenalin,
        QuadDamage
    }
}
