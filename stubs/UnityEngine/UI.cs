// Stand-in for the Unity engine: the UI components Text and Image (UnityEngine.UI). Nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>Base of the UI elements that draw, with their tint.</summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A label.</summary>
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>A UI image; fillAmount (0..1) is the shown part of a filled image.</summary>
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}
