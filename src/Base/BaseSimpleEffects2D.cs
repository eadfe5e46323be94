using System.Collections;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Simple effects on a SpriteRenderer. When spriteRenderer is left empty, the SpriteRenderer on
    /// the same object is used.
    /// </summary>
    public class BaseSimpleEffects2D : MonoBehaviour
    {
        public enum EffectType
        {
            flash
        }

        public SpriteRenderer spriteRenderer;

        bool running;
        Color color;

        /// <summary>
        /// flash: the sprite is hidden and shown in turns for duration seconds of game time, each
        /// turn lasting 0.1 / speed seconds, and then put back as it was. A new effect replaces
        /// the one running.
        /// </summary>
        public void StartEffect(EffectType type, float speed, float duration)
        {
            Stop();
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            if (spriteRenderer == null || !gameObject.activeInHierarchy || duration <= 0f)
            {
                return;
            }
            color = spriteRenderer.color;
            running = true;
            StartCoroutine(Flash(speed > 0f ? 0.1f / speed : 0.1f, duration));
        }

        /// <summary>
        /// Ends the running effect and puts the sprite back as it was.
        /// </summary>
        public void Stop()
        {
            StopAllCoroutines();
            if (running)
            {
                running = false;
                if (spriteRenderer != null)
                {
                    spriteRenderer.color = color;
                }
            }
        }

        IEnumerator Flash(float turn, float duration)
        {
            float time = 0f;
            while (time < duration)
            {
                bool hidden = ((int)(time / turn)) % 2 == 0;
                spriteRenderer.color = new Color(color.r, color.g, color.b, hidden ? 0f : color.a);
                yield return null;
                time += Time.deltaTime;
            }
            running = false;
            spriteRenderer.color = color;
        }

        void OnDisable()
        {
            Stop();
        }
    }
}
