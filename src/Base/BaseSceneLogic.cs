using UnityEngine;

namespace Base
{
    /// <summary>
    /// Base of a scene's main logic. Subclasses override Awake and call it first.
    /// </summary>
    public class BaseSceneLogic : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
