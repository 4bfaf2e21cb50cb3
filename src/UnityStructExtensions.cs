using UnityEngine;

// Extension forms of the Rect and Vector2 helpers; each hands on to its static twin.
public static class UnityStructExtensions
{
    public static Rect ZoomRect(this Rect _rct, float _fact)
    {
        return GeometryUtil.ZoomRect(_rct, _fact);
    }

    public static Rect SyncRectCenter(this Rect _rct, Vector2 _center)
    {
        return GeometryUtil.SyncRectCenter(_rct, _center);
    }

    public static Vector2 GetPosFromRect(this Rect _rct)
    {
        return GeometryUtil.GetPosFromRect(_rct);
    }

    public static Vector2 GetSizeFromRect(this Rect _rct)
    {
        return GeometryUtil.GetSizeFromRect(_rct);
    }

    public static Vector3 V2ToV3(this Vector2 _v)
    {
        return GUIUtil.V2ToV3(_v);
    }

    // The vector is the rect's top-left corner.
    public static Rect Rect(this Vector2 _pos, Vector2 _size)
    {
        return RectExtension.Rect(_pos, _size);
    }
}
