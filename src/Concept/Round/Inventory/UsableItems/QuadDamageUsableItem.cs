/*
 * Raises the shoot manager's damage multiplier for Duration seconds and then sets it back to 1.
 * GrenadeInstance reads this multiplier when it explodes.
 */
using System.Collections;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// Multiplies the damage of shots for a while; another use starts the time again.
    /// </summary>
    public class QuadDamageUsableItem : BaseUsableItem
    {
        public float DamageMultiplier = 4f;
        public float Duration = 10f;

        private IShootManager shootManager;

        public override GoodsType GetItemType()
        {
            return GoodsType.QuadDamage;
        }

        public override void InitItem(InjectroContext context)
        {
            base.InitItem(context);
            shootManager = context.GetBean<IShootManager>();
        }

        public override void UseItem()
        {
            PlayerManager.PlayItemUsingAnimation(GoodsType.QuadDamage);
            shootManager.SetDamageMultiplier(DamageMultiplier);
            // Stopping the running timer makes a second use restart the full Duration. With uses
            // at 0 s and 6 s, the boost ends at 16 s.
            StopAllCoroutines();
            StartCoroutine(EndEffect());
        }

        private IEnumerator EndEffect()
        {
            // WaitForSeconds counts scaled game time, so a slowed time scale lengthens the boost
            // in real time.
            yield return new WaitForSeconds(Duration);
            shootManager.SetDamageMultiplier(1f);
        }
    }
}
