// Stand-in for the Unity engine: drawing (Sprite, SpriteRenderer, TrailRenderer,
// LineRenderer, Camera, Animator, CanvasGroup). Nothing is drawn; the state is kept.
namespace UnityEngine
{
    /// <summary>An image asset; here only a name, a blank placeholder.</summary>
    public class Sprite : Object
    {
        /// <summary>Host only: a blank sprite with the given name.</summary>
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2,
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    /// <summary>Draws a trail behind a moving object.</summary>
    public class TrailRenderer : Component
    {
        /// <summary>Removes the trail drawn so far.</summary>
        public void Clear() { }
    }

    /// <summary>Draws a line through its positions (two by default).</summary>
    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            // Copied on write, so that a copy made by Instantiate never shares the points.
            Vector3[] p = (Vector3[])positions.Clone();
            p[index] = position;
            positions = p;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Camera : Behaviour
    {
        /// <summary>The colour the screen is cleared with.</summary>
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
    }

    /// <summary>Plays animations; here it keeps the parameters the scripts set.</summary>
    public class Animator : Behaviour
    {
        System.Collections.Generic.Dictionary<string, int> ints = new System.Collections.Generic.Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            // Copied on write, so that a copy made by Instantiate never shares the parameters.
            ints = new System.Collections.Generic.Dictionary<string, int>(ints) { [name] = value };
        }

        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }

    /// <summary>Fades a group of UI elements together.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
