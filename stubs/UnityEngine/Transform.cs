// Stand-in for the Unity engine: Transform and RectTransform, the place of a GameObject in a
// 2D hierarchy (a parent's position, z rotation and scale carry to its children).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation (euler angles in degrees) and scale, local to the parent. World values
    /// compose in 2D: a child point is scaled, turned by the z angle and moved by each parent.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 localScl = Vector3.one;

        /// <summary>
        /// Takes the place of the GameObject's previous Transform (AddComponent of a RectTransform).
        /// </summary>
        internal void TakeOver(Transform old)
        {
            localPos = old.localPos;
            localEuler = old.localEuler;
            localScl = old.localScl;
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Moves the object under newParent (null: the root). With worldPositionStays it keeps
        /// its world position, rotation and scale, else its local values.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScl = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            EngineLoop.Refresh(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.ToWorld(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.FromWorld(value); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        /// <summary>
        /// The world scale: the local scale times every parent's.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(localScl.x * ps.x, localScl.y * ps.y, localScl.z * ps.z);
            }
        }

        /// <summary>
        /// World euler angles: the local ones plus every parent's, each in 0..360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return Normalize(parentTransform == null ? localEuler : localEuler + parentTransform.eulerAngles); }
            set { localEuler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }

        /// <summary>
        /// A point given in this transform's space, in world space.
        /// </summary>
        internal Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = Rotate(new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z), localEuler.z) + localPos;
            return parentTransform == null ? q : parentTransform.ToWorld(q);
        }

        /// <summary>
        /// A world point in this transform's space.
        /// </summary>
        internal Vector3 FromWorld(Vector3 w)
        {
            Vector3 q = Rotate((parentTransform == null ? w : parentTransform.FromWorld(w)) - localPos, -localEuler.z);
            return new Vector3(Divide(q.x, localScl.x), Divide(q.y, localScl.y), Divide(q.z, localScl.z));
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0)
            {
                return v;
            }
            double r = degrees * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        static float Normalize(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        static Vector3 Normalize(Vector3 v)
        {
            return new Vector3(Normalize(v.x), Normalize(v.y), Normalize(v.z));
        }
    }

    /// <summary>
    /// The Transform of a UI element. Anchors and pivot sit at the centre, so anchoredPosition
    /// is the local position and rect is centred on it, sizeDelta wide and high.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPos; }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Rect rect
        {
            get { return new Rect { width = sizeDelta.x }; }
        }
    }
}
