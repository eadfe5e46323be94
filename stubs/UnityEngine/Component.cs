// Stand-in for the Unity engine: Component (a part attached to a GameObject) and Behaviour
// (a component that can be enabled and disabled).
namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject. Its name and tag are the GameObject's.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    /// <summary>
    /// A component that can be switched off. A disabled MonoBehaviour gets no Start, Update or
    /// FixedUpdate.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
        }
    }
}
