using UnityEngine;

namespace Brarorix.Concept.Round.GameplayLog
{
    /// <summary>
    /// Pops up a gameplay log message of a type over a world position.
    /// </summary>
    public interface IGameplayLogManager
    {
        void ShowLogMassage(GameplayLogType type, string message, Vector3 worldPos);
        void ShowLogMassage(GameplayLogType type, int message, Vector3 worldPos);
    }
}
