using UnityEngine;

namespace Base
{
    /// <summary>
    /// MonoBehaviour with short helpers for the object's world position, rotation and scale. Each
    /// one forwards to the GameObject extension of the same name.
    /// </summary>
    public class BaseMonoBehaviour : MonoBehaviour
    {
        public float GetPosX()
        {
            return gameObject.GetPosX();
        }

        public float GetPosY()
        {
            return gameObject.GetPosY();
        }

        public Vector2 GetPosXY()
        {
            return gameObject.GetPosXY();
        }

        public void SetPosX(float x, bool add = false)
        {
            gameObject.SetPosX(x, add);
        }

        public void SetPosY(float y, bool add = false)
        {
            gameObject.SetPosY(y, add);
        }

        public void SetPosXY(Vector2 pos, bool add = false)
        {
            gameObject.SetPosXY(pos, add);
        }

        public void SetPosXY(float x, float y, bool add = false)
        {
            gameObject.SetPosXY(x, y, add);
        }

        public void SetRotZ(float z, bool add = false)
        {
            gameObject.SetRotZ(z, add);
        }
    }
}
