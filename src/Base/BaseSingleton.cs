using UnityEngine;

namespace Base
{
    /// <summary>
    /// Gives T one instance reachable from anywhere: the scene's T, or a new GameObject with a T
    /// when the scene has none.
    /// </summary>
    public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T found;

        public static T instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a new scene finds its own.
                if (found == null)
                {
                    found = FindObjectOfType<T>();
                    if (found == null)
                    {
                        found = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return found;
            }
        }
    }
}
