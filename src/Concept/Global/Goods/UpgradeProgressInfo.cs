using System;

namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// A weapon upgrade that has been started but is not finished yet: which weapon, which of its
    /// upgrades, and when it completes, in seconds of the Unix clock. Two infos with the same values
    /// are equal.
    /// </summary>
    [Serializable]
    public struct UpgradeProgressInfo : IEquatable<UpgradeProgressInfo>
    {
        public int WeaponId;
        public int UpgradeIndex;
        public int FinishTime;

        public UpgradeProgressInfo(int weaponId, int upgradeIndex, int finishTime)
        {
            WeaponId = weaponId;
            UpgradeIndex = upgradeIndex;
            FinishTime = finishTime;
        }

        /// <summary>
        /// A time as FinishTime counts it.
        /// </summary>
        public static int TimeOf(DateTime time)
        {
            return (int) new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        public bool Equals(UpgradeProgressInfo other)
        {
            return WeaponId == other.WeaponId && UpgradeIndex == other.UpgradeIndex && FinishTime == other.FinishTime;
        }

        public override bool Equals(object obj)
        {
            return obj is UpgradeProgressInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(WeaponId, UpgradeIndex, FinishTime);
        }
    }
}
