using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    /// <summary>
    /// Starts the player's super abilities and tells their cooldowns and whether they let the player
    /// shoot.
    /// </summary>
    public interface IAbilityManager : IPostResolved
    {
        void StartAbility(AbilityType abilityType);
        /// <summary>
        /// x is the time since the ability started, y its full cooldown.
        /// </summary>
        Vector2 GetAblityCooldown(AbilityType abilityType);
        bool AbilityIsAvailable(AbilityType abilityType);
        bool AvailableToShoot();
    }
}
