using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// A usable item beside the inventory; it reaches the player through the context it is
    /// initialised with.
    /// </summary>
    public abstract class BaseUsableItem : MonoBehaviour, IUsableItem
    {
        protected IPlayerManager PlayerManager;

        public abstract GoodsType GetItemType();

        public virtual void InitItem(InjectroContext context)
        {
            PlayerManager = context.GetBean<IPlayerManager>();
        }

        public abstract void UseItem();
    }
}
