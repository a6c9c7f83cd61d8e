/*
 * Scene component exposing the preview prefab and the two target rects that the preview tests use.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.ModelPreview.Test
{
    public class ModelPreviewManagerTestContent : MonoBehaviour
    {
        public GameObject PreviewMode1;
        public RectTransform RectTransform1;
        public RectTransform RectTransform2;
    }
}
