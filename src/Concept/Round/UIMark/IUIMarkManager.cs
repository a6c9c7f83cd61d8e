using UnityEngine;

namespace Brarorix.Concept.Round.UIMark
{
    /// <summary>
    /// Shows UI marks that follow world targets on the screen edge when out of sight.
    /// </summary>
    public interface IUIMarkManager
    {
        /// <summary>
        /// Returns the id of the shown mark, or -1 if the type has no mark.
        /// </summary>
        int ShowMark(UIMarkType type, Transform targetTransform);
        void HideMark(int id);
    }
}
