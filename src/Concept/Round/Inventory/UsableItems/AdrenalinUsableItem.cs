using System.Collections;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// Slows the game down for Duration seconds of real time; another use starts the time again.
    /// </summary>
    public class AdrenalinUsableItem : BaseUsableItem
    {
        public float TimeScale = 0.5f;
        public float Duration = 1f;

        public override GoodsType GetItemType()
        {
            return GoodsType.Adrenalin;
        }

        public override void UseItem()
        {
            PlayerManager.PlayItemUsingAnimation(GoodsType.Adrenalin);
            Time.timeScale = TimeScale;
            StopAllCoroutines();
            StartCoroutine(EndEffect());
        }

        private IEnumerator EndEffect()
        {
            // At the slower pace a second of real time passes as TimeScale seconds of game time.
            yield return new WaitForSeconds(Duration * TimeScale);
            Time.timeScale = 1f;
        }
    }
}
