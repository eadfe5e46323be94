using System.Collections;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Added on demand by TransitionIn and TransitionOut. Scales the object between nothing and
    /// its own scale on unscaled time, so it also runs while the game is paused.
    /// </summary>
    internal class BaseTransition : MonoBehaviour
    {
        const float duration = 0.2f;

        /// <summary>
        /// The scale the object has when shown, taken at the first transition.
        /// </summary>
        Vector3 shownScale;
        bool hasScale;

        /// <summary>
        /// How far the object is shown, 0 to 1.
        /// </summary>
        float shown = 1f;
        bool running;
        float target;

        public bool isOnOut
        {
            get { return running && target == 0f; }
        }

        public void In()
        {
            Keep();
            if (!gameObject.activeSelf)
            {
                shown = 0f;
                gameObject.SetActive(true);
            }
            else if (!running || target == 1f)
            {
                return;
            }
            Play(1f);
        }

        public void Out()
        {
            Keep();
            if (running && target == 0f)
            {
                return;
            }
            if (!running)
            {
                shown = 1f;
            }
            Play(0f);
        }

        void Keep()
        {
            if (!hasScale)
            {
                shownScale = transform.localScale;
                hasScale = true;
            }
        }

        void Play(float to)
        {
            StopAllCoroutines();
            target = to;
            if (!gameObject.activeInHierarchy)
            {
                Finish();
                return;
            }
            running = true;
            Apply();
            StartCoroutine(Tween());
        }

        IEnumerator Tween()
        {
            while (shown != target)
            {
                yield return null;
                float step = Time.unscaledDeltaTime / duration;
                shown = target > shown ? System.Math.Min(target, shown + step) : System.Math.Max(target, shown - step);
                Apply();
            }
            Finish();
        }

        /// <summary>
        /// Eases out: fast at first, slow at the end.
        /// </summary>
        void Apply()
        {
            float k = 1f - (1f - shown) * (1f - shown);
            transform.localScale = new Vector3(shownScale.x * k, shownScale.y * k, shownScale.z * k);
        }

        /// <summary>
        /// Ends at the shown scale either way; a finished TransitionOut then deactivates.
        /// </summary>
        void Finish()
        {
            running = false;
            shown = target;
            transform.localScale = shownScale;
            if (target == 0f)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Deactivated from outside mid-transition: the coroutine is gone, so the scale is put
        /// back here.
        /// </summary>
        void OnDisable()
        {
            if (running)
            {
                running = false;
                transform.localScale = shownScale;
            }
        }
    }
}
