using UnityEngine;
using UnityEngine.UI;

namespace Base
{
    /// <summary>
    /// A number shown in a Text. When label is left empty, the Text on the same object is used.
    /// </summary>
    public class BaseCounterLabelUI : MonoBehaviour
    {
        public Text label;

        int value;

        public int count
        {
            get { return value; }
            set
            {
                this.value = value;
                if (label == null)
                {
                    label = GetComponent<Text>();
                }
                if (label != null)
                {
                    label.text = value.ToString();
                }
            }
        }
    }
}
