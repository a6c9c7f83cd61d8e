/*
 * Singleton that shows short floating log messages on the game UI at the screen position of a
 * world point. PostResolved must run first: it builds one container lookup by type and one clip
 * list per type from the database asset. Each message is built from the type's text and prefab,
 * taken from the pool, and given a random clip when that type has any. It is placed by the main
 * camera's projection, then returned to the pool after its animation length.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.GameplayLog
{
    [Singleton]
    public class GameplayLogManager : MonoBehaviour, IGameplayLogManager, IPostResolved
    {
        [Inject] private IGameUIController gameUiController = null;
        [Inject] private ICameraManager cameraManager = null;
        [Inject] private IPoolManager poolManager = null;

        [SerializeField] private GameplayLogDataBase dataBase = null;

        /// <summary>
        /// Built once in PostResolved, one container per type; later duplicates are logged and
        /// dropped.
        /// </summary>
        private Dictionary<GameplayLogType, GameplayLogMessageContainer> messageContainersByType = null;
        /// <summary>
        /// Merged clip lists per type, without duplicates, from every database entry naming that
        /// type.
        /// </summary>
        private Dictionary<GameplayLogType, List<AnimationClip>> animationClips = null;


        public void PostResolved()
        {
            InitMessageObjectsByType();
            InitAnmationClips();
        }

        public void ShowLogMassage(GameplayLogType type, string message, Vector3 worldPos)
        {
            // Types with no container are skipped silently.
            if (!messageContainersByType.TryGetValue(type, out GameplayLogMessageContainer container))
            {
                return;
            }

            string resultMessage = container.PreString + message + container.PostString;

            // Pooled objects are reused, so text and animation are set again for each message.
            LogMessageObject logMessageObject = poolManager.GetFromPool(container.Prefab);
            logMessageObject.SetMessageText(resultMessage);

            // Types with no clips keep the object's current animation and length.
            if (animationClips.ContainsKey(type) && animationClips[type].Count > 0)
            {
                // The clip is replaced before GetAnimationLength below, so the pool delay matches
                // the chosen clip.
                logMessageObject.ReplaceAnimation(animationClips[type][Random.Range(0, animationClips[type].Count)]);
            }

            // The world position is converted to screen space with the main camera at the moment
            // of the call.
            gameUiController.ShowGameplayLog(logMessageObject, cameraManager.GetMainCamera().WorldToScreenPoint(worldPos));
            poolManager.ReturnToPoolWithDelay(logMessageObject, logMessageObject.GetAnimationLength());
        }

        /// <summary>
        /// Formats the number with ToString and uses the string overload.
        /// </summary>
        public void ShowLogMassage(GameplayLogType type, int message, Vector3 worldPos)
        {
            ShowLogMassage(type, message.ToString(), worldPos);
        }

        /// <summary>
        /// Entries merge by type, and a clip already in a list is not added again. For example,
        /// entry A with types {X, Y} and clips {c1, c2}, plus entry B with type {X} and clips {c2,
        /// c3}, gives X = [c1, c2, c3] and Y = [c1, c2].
        /// </summary>
        private void InitAnmationClips()
        {
            animationClips = new Dictionary<GameplayLogType, List<AnimationClip>>();

            foreach (var anmationForLogMessage in dataBase.AnmationForLogMessages)
            {
                foreach (var type in anmationForLogMessage.Types)
                {
                    if (!animationClips.ContainsKey(type))
                    {
                        animationClips.Add(type, new List<AnimationClip>());
                    }

                    foreach (var animationClip in anmationForLogMessage.AnimationClips)
                    {
                        if (!animationClips[type].Contains(animationClip))
                        {
                            animationClips[type].Add(animationClip);
                        }
                    }
                }
            }
        }

        private void InitMessageObjectsByType()
        {
            if (dataBase == null)
            {
                Debug.LogError("GameplayLogDataBase not set");
                return;
            }
                
            messageContainersByType = new Dictionary<GameplayLogType, GameplayLogMessageContainer>();
            foreach (var container in dataBase.GameplayLogMessageContainers)
            {
                // The first container for a type is kept; any later one for the same type only
                // logs an error.
                if (!messageContainersByType.ContainsKey(container.Type))
                {
                    messageContainersByType.Add(container.Type, container);
                }
                else
                {
                    Debug.LogError("MessageObjectsByType ContainsKey: " + container.Type);
                }
            }
        }
    }
}
