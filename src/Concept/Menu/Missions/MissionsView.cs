using UnityEngine;

namespace Brarorix.Concept.Menu.Missions
{
    /// <summary>
    /// The missions map screen as its line items see it: they report a click on the line and on its
    /// download button.
    /// </summary>
    public abstract class MissionsView : MonoBehaviour
    {
        public abstract void ItemClicked(MissionsLineUIItem item);
        public abstract void ItemDownloadClicked(MissionsLineUIItem item);
    }
}
