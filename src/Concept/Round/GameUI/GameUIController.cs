/*
 * Runs the game screen's logic on each Update: it times out the message and rebuilds the danger
 * indicators from the swarm's enemies around the player. The indicators are compared with the
 * camera's flattened forward. It keeps the last rotation and alpha sent per enemy id in
 * shownIndicators, and the turn button state in turnButtonActive, so the view is called only when
 * something changes. The player's HP is read in PostResolved before the HP listener is added, so
 * the first change is compared with a real value.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    /// <summary>
    /// Logic of the round's game screen. Messages are translated and taken down after their time.
    /// Every frame the enemies near the player that are out of the camera's sight get a danger
    /// indicator turned toward them, the nearer the more opaque, and the turn button shows while one
    /// is behind the player. A hit on the player splashes blood.
    /// </summary>
    [Singleton]
    public class GameUIController : BaseUIController, IGameUIController, IPostResolved
    {
        /// <summary>
        /// Beyond this angle from the camera's forward an enemy is behind the player.
        /// </summary>
        private const float BehindAngle = 90f;

        [Inject] private IGameView gameView;
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private ISwarmManager swarmManager;
        [Inject] private IPlayerManager playerManager;
        [Inject] private ICameraManager cameraManager;

        [SerializeField] private float dangerRadius = 30f;
        [Tooltip("Enemies within this angle of the camera's forward are in sight and get no indicator")]
        [SerializeField] private float sightAngle = 45f;

        /// <summary>
        /// Cleared each frame; the swarm manager's out argument then supplies the ids for this
        /// frame.
        /// </summary>
        private List<int> enemiesID = new List<int>();
        /// <summary>
        /// The rotation (x) and alpha (y) of the indicator shown for each enemy.
        /// </summary>
        private readonly Dictionary<int, Vector2> shownIndicators = new Dictionary<int, Vector2>();
        private bool turnButtonActive;
        /// <summary>
        /// Negative means no message is up; a later ShowMessage overwrites the end time, so the
        /// newest duration decides when the message comes down.
        /// </summary>
        private float messageEndTime = -1f;
        /// <summary>
        /// The HP at the last change, kept so a drop can be told from a rise.
        /// </summary>
        private float playerHP;

        public void PostResolved()
        {
            playerHP = playerManager.GetCurrentPlayerHP();
            playerManager.AddListener(new PlayerHPChangedEvent(), hpEvent => OnPlayerHPChanged());
        }

        public void ShowMessage(string message, float duration)
        {
            gameView.ShowMessage(localizationManager.Translate(message));
            messageEndTime = Time.time + duration;
        }

        public void ShowGameplayLog(LogMessageObject logMessageObject, Vector3 screenPosition)
        {
            gameView.ShowGameplayLog(logMessageObject, screenPosition);
        }

        public void SetAbilityCoolDown(Vector2 cooldown)
        {
            gameView.SetAbilityCoolDown(cooldown);
        }

        public void SwithAblityButtonToCooldownSlider(bool isAvailable)
        {
            gameView.SwithAblityButtonToCooldownSlider(isAvailable);
        }

        private void Update()
        {
            if (messageEndTime >= 0f && Time.time >= messageEndTime)
            {
                messageEndTime = -1f;
                gameView.DestroyMessage();
            }

            UpdateDangerIndicators();
        }

        private void UpdateDangerIndicators()
        {
            var playerPosition = playerManager.GetCurrentPlayerPosition();
            var forward = cameraManager.GetGameCameraForward();
            // Flattened so that the camera's pitch does not change the angles; the enemy direction
            // is flattened the same way.
            forward.y = 0f;
            enemiesID.Clear();
            swarmManager.GetEnemiesIDInRadius(playerPosition, dangerRadius, out enemiesID);

            bool enemyBehind = false;
            var inSight = new List<int>();
            foreach (int id in enemiesID)
            {
                var direction = swarmManager.GetEnemyContainerInfoByID(id).Position - playerPosition;
                direction.y = 0f;
                // Positive angles are to the right of the camera's forward, negative to the left;
                // an enemy straight to the right gives 90, which is out of sight at the default 45
                // but not behind, as that needs more than 90.
                float angle = Vector3.SignedAngle(forward, direction, Vector3.up);
                enemyBehind |= Mathf.Abs(angle) > BehindAngle;
                if (Mathf.Abs(angle) <= sightAngle)
                {
                    inSight.Add(id);
                    continue;
                }

                // The alpha falls off with horizontal distance; with the default radius of 30, an
                // enemy 12 away gives 1 - 12/30 = 0.6, and one at 30 or further gives 0.
                var indicator = new Vector2(angle, Mathf.Clamp01(1f - direction.magnitude / dangerRadius));
                // The Vector2 is compared exactly, so a moving enemy is still repainted on most
                // frames; a standing one is not.
                if (!shownIndicators.TryGetValue(id, out var shown) || !shown.Equals(indicator))
                {
                    shownIndicators[id] = indicator;
                    gameView.RepaintDangerousIndicator(id, indicator.x, indicator.y);
                }
            }

            // The keys are copied with ToList because removing from the dictionary while
            // enumerating it directly would throw; this drops the indicators of enemies now in
            // sight or no longer returned within the radius.
            foreach (int id in shownIndicators.Keys.Where(id => inSight.Contains(id) || !enemiesID.Contains(id)).ToList())
            {
                shownIndicators.Remove(id);
                gameView.ReturnDangerousIndicator(id);
            }

            if (enemyBehind != turnButtonActive)
            {
                turnButtonActive = enemyBehind;
                gameView.SetTurnButtonStatus(enemyBehind);
            }
        }

        private void OnPlayerHPChanged()
        {
            float newHP = playerManager.GetCurrentPlayerHP();
            // Only a drop in HP shows blood; healing just updates the stored value.
            if (newHP < playerHP)
            {
                gameView.ShowBlood();
            }

            playerHP = newHP;
        }
    }
}
