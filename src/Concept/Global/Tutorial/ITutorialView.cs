using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
    /// <summary>
    /// The overlay that points at a UI element, describes the step and offers to skip the
    /// tutorial.
    /// </summary>
    public interface ITutorialView : IView, IBean
    {
        void SetPointerArea(Canvas targetCanvas, RectTransform targetTransform, TutorialPointerType pointerType);
        void SetAreaDescription(string description);
        void ToggleSkipTutorialButton(bool status);
    }
}
