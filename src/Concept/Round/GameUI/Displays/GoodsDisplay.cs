/*
 * Keeps a Text label showing the int value of one goods type, refreshed when the goods manager
 * reports a change to that type.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class GoodsDisplay : MonoBehaviour, IPostResolved
    {
        public GoodsType Type;

        private Text text;
        [Inject] private IGoodsManager goodsManager;

        /// <summary>
        /// Starts at -1 so the first refresh writes the label unless the value is -1.
        /// </summary>
        private int displayedValue = -1;

        public void PostResolved()
        {
            text = GetComponent<Text>();

            OnGoodsChange();
            // Type is read once here, so changing it later does not move the subscription.
            goodsManager.AddListener<int>(Type, eventBase => OnGoodsChange());
        }


        private void OnGoodsChange()
        {
            int value = goodsManager.GetGoodsValue<int>(Type);

            // Text is rewritten only when the value changes.
            if (value != displayedValue)
            {
                text.text = value.ToString();
                displayedValue = value;
            }
        }
    }
}
