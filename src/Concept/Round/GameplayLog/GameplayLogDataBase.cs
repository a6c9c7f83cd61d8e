/*
 * Asset data for gameplay log messages: per-type text wrapping and prefab, plus sets of animation
 * clips shared by one or more types.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.GameplayLog
{
    public class GameplayLogDataBase : ScriptableObject
    {
        public GameplayLogMessageContainer[] GameplayLogMessageContainers;

        public AnmationForLogMessage[] AnmationForLogMessages;
    }


    /// <summary>
    /// One entry lists several types and several clips; every listed type may use every listed
    /// clip.
    /// </summary>
    [Serializable]
    public class AnmationForLogMessage
    {
        public GameplayLogType[] Types;
        public AnimationClip[] AnimationClips;
    }


    [Serializable]
    public class GameplayLogMessageContainer
    {
        public GameplayLogType Type;
        /// <summary>
        /// Text placed before and after the message, such as "+" and " $" around "50".
        /// </summary>
        public string PreString;
        public string PostString;
        public LogMessageObject Prefab;
    }
}
