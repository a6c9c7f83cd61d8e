using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Loadout
{
    /// <summary>
    /// The loadout screen: two weapon and two consumable slot buttons (indices 0 to 3) and a preview of
    /// the selected item.
    /// </summary>
    public interface ILoadoutView : IView, IBean
    {
        void RepaintLoadoutItem(int slotIndex, bool isEmpty, Sprite icon, string itemName, int count);
        void RepaintLoadoutItemPreview(GameObject modelPreview, string itemName, int power);
        void StopShowModelPreview();
    }
}
