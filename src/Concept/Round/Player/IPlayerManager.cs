using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// The round's player: health, hits and healing, the weapon in hand and its animations, where
    /// the player looks and walks. Raises player events such as PlayerHPChangedEvent.
    /// </summary>
    public interface IPlayerManager : IBean, IEventController<BaseEvent>
    {
        Vector3 GetCurrentPlayerPosition();
        float GetCurrentPlayerHP();
        bool IsPlayerAlive();
        void HitPlayer(float damage, Vector3 hitPoint);
        void HealPlayer(float amount);
        void SetInvincible(bool isInvincible);
        void SetWeapon(WeaponConfig weaponConfig);
        void SetPlayerLookAtDirection(Vector3 direction);
        void PlayerShoot(Vector3 direction);
        void PlayerReload();
        void PlayItemUsingAnimation(GoodsType itemType);
        void MoveOnRoute(Transform[] route);
        /// <summary>
        /// The muzzle of the weapon in hand, where shots and weapon sounds start.
        /// </summary>
        Vector3 GetProjectionMuzzlePoint();
        bool AvaibleToShoot();
    }
}
