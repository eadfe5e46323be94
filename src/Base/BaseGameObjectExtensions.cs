using Base;
using UnityEngine;

/// <summary>
/// Helpers on GameObject, in the global namespace because callers such as MainBulletLaser use them
/// without a using of Base. Positions and rotations are world ones, scale is the local one. When
/// add is true the value moves, turns or grows the object by that much; when false it is set.
/// The transitions show and hide an object with a short scale tween on unscaled time.
/// </summary>
public static class BaseGameObjectExtensions
{
    public static float GetPosX(this GameObject go)
    {
        return go.transform.position.x;
    }

    public static float GetPosY(this GameObject go)
    {
        return go.transform.position.y;
    }

    public static Vector2 GetPosXY(this GameObject go)
    {
        Vector3 p = go.transform.position;
        return new Vector2(p.x, p.y);
    }

    public static void SetPosX(this GameObject go, float x, bool add = false)
    {
        go.SetPosXY(x, add ? 0 : go.GetPosY(), add);
    }

    public static void SetPosY(this GameObject go, float y, bool add = false)
    {
        go.SetPosXY(add ? 0 : go.GetPosX(), y, add);
    }

    public static void SetPosXY(this GameObject go, Vector2 pos, bool add = false)
    {
        go.SetPosXY(pos.x, pos.y, add);
    }

    public static void SetPosXY(this GameObject go, float x, float y, bool add = false)
    {
        Vector3 p = go.transform.position;
        p.x = add ? p.x + x : x;
        p.y = add ? p.y + y : y;
        go.transform.position = p;
    }

    public static void SetRotY(this GameObject go, float y, bool add = false)
    {
        Vector3 e = go.transform.eulerAngles;
        e.y = add ? e.y + y : y;
        go.transform.eulerAngles = e;
    }

    public static void SetRotZ(this GameObject go, float z, bool add = false)
    {
        Vector3 e = go.transform.eulerAngles;
        e.z = add ? e.z + z : z;
        go.transform.eulerAngles = e;
    }

    public static void SetScaleXY(this GameObject go, float x, float y, bool add = false)
    {
        Vector3 s = go.transform.localScale;
        s.x = add ? s.x + x : x;
        s.y = add ? s.y + y : y;
        go.transform.localScale = s;
    }

    /// <summary>
    /// Activates the object and grows it in. Called during a TransitionOut, it turns that one
    /// back; on an object already shown it does nothing.
    /// </summary>
    public static void TransitionIn(this GameObject go)
    {
        Transition(go).In();
    }

    /// <summary>
    /// Shrinks the object out and then deactivates it. Does nothing when it is already
    /// inactive.
    /// </summary>
    public static void TransitionOut(this GameObject go)
    {
        if (go.activeSelf)
        {
            Transition(go).Out();
        }
    }

    /// <summary>
    /// True while a TransitionOut is running on the object.
    /// </summary>
    public static bool IsOnTransitionOut(this GameObject go)
    {
        BaseTransition t = go.GetComponent<BaseTransition>();
        return t != null && t.isOnOut;
    }

    static BaseTransition Transition(GameObject go)
    {
        BaseTransition t = go.GetComponent<BaseTransition>();
        return t != null ? t : go.AddComponent<BaseTransition>();
    }
}
