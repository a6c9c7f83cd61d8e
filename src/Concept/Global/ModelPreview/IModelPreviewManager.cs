using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.ModelPreview
{
    /// <summary>
    /// Shows a rotatable 3D model over a place in the UI.
    /// </summary>
    public interface IModelPreviewManager : IBean
    {
        void StartShow(GameObject modelPrefab, RectTransform place);
        void StopShow();
    }
}
