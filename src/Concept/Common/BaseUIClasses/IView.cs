using UnityEngine;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    /// <summary>
    /// A UI panel the panel manager can open, close and hand focus to.
    /// </summary>
    public interface IView
    {
        void Open();
        void Close();
        void OnFocus();
        void OnFocusLost();
        IUIController GetCurrrentController();
        GameObject GetGameObject();
        ViewType GetViewType();
        bool IsOverlapFocus();
    }
}
