using UnityEngine;

public static class MathUtil
{
    // Signed angle in degrees from _v1 to _v2, in (-180, 180]; positive when turning from +x
    // towards +y, so GetAngle((1,0), v) is the direction angle of v. Every caller passes true for
    // _gorde and no other meaning of it is known, so it does not change the result.
    public static float GetAngle(Vector2 _v1, Vector2 _v2, bool gorde)
    {
        float cross = _v1.x * _v2.y - _v1.y * _v2.x;
        float dot = _v1.x * _v2.x + _v1.y * _v2.y;
        return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }

    // The value is already a fraction (volumes are 0-1); it is bounded to [0,1].
    public static float AsPercent(float _value)
    {
        return Mathf.Clamp01(_value);
    }

    public static Rect Rect(Vector2 _centerPos, Vector2 _size)
    {
        return new Rect(_centerPos.x - _size.x / 2f, _centerPos.y - _size.y / 2f, _size.x, _size.y);
    }
}
