using System;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Energy
{
    /// <summary>
    /// The energy that rounds cost: it refills over time up to a maximum, which can be raised once.
    /// </summary>
    public interface IEnergyManager : IBean
    {
        int GetEnergyCount();
        int GetMaxEnergy();

        /// <summary>
        /// Zero while the energy is full.
        /// </summary>
        TimeSpan GetTimeToNextEnergy();

        void IncreaseMaxEnergy();

        /// <summary>
        /// Fills the energy up to the maximum.
        /// </summary>
        void RestoreEnergy();

        /// <summary>
        /// Adds the signed amount, kept between zero and the maximum.
        /// </summary>
        void ChangeEnergy(int value);
    }
}
