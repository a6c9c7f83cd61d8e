using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario
{
    /// <summary>
    /// Runs the round's scenario: it knows the weapons of the round, where the player starts and
    /// where enemies go, and takes the round's gameplay events.
    /// </summary>
    public interface IScenarioManager : IBean
    {
        WeaponConfig[] GetActualWeapons();
        Transform GetPlayerStartTransform();
        Vector3 GetEnemyTargetPosition();
        IGameplayEvents GetEventsProcessor();
    }
}
