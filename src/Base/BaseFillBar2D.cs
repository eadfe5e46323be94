using UnityEngine;

namespace Base
{
    /// <summary>
    /// A bar filled from 0 to 1, drawn as the x scale of its fill transform.
    /// </summary>
    public class BaseFillBar2D : MonoBehaviour
    {
        public Transform fill;

        float value;

        /// <summary>
        /// Kept between 0 and 1; a value that is not a number counts as 0.
        /// </summary>
        public float percent
        {
            get { return value; }
            set
            {
                this.value = float.IsNaN(value) || value < 0f ? 0f : (value > 1f ? 1f : value);
                if (fill != null)
                {
                    Vector3 s = fill.localScale;
                    s.x = this.value;
                    fill.localScale = s;
                }
            }
        }
    }
}
