// Stand-in for the Unity engine: ScriptableObject, a data asset that lives outside the scene.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A data asset. CreateInstance makes an empty one, its field initializers run.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
