/*
 * Holds the canvas group and rect transform of a danger indicator for other code to drive.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    public class DangerIndicator : MonoBehaviour
    {
        public CanvasGroup CanvasGroup = null;
        public RectTransform RectTransform = null;
    }
}
