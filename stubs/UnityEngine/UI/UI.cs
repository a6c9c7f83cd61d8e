// Stand-in for the Unity engine: the UI components, holding the values the game sets (nothing is drawn), written
// from what the game's code calls.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        private float sliderValue;

        public float maxValue { get; set; } = 1f;

        /// <summary>Kept between 0 and maxValue, as the slider does.</summary>
        public float value
        {
            get => sliderValue;
            set => sliderValue = Mathf.Clamp(value, 0f, maxValue);
        }
    }

    public class Button : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity { get; set; }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; }
    }

    /// <summary>Fits its rectangle to the content; the content has no measured size here, so the rectangle stays.</summary>
    public class ContentSizeFitter : MonoBehaviour
    {
        public void SetLayoutHorizontal()
        {
        }

        public void SetLayoutVertical()
        {
        }
    }
}
