using UnityEngine;

/// <summary>
/// The part of EltCargoLine that places the hidden extreme points of the support line.
/// </summary>
public partial class EltCargoLine
{
    /// <summary>
    /// The two points where the infinite line through _src1 and _src2 leaves the square
    /// [-WorldEnd, WorldEnd]: _dst1 on the _src1 side, _dst2 on the _src2 side. They depend only on
    /// the line and that order, and SkinEltBase tells them by a coordinate at ±WorldEnd.
    /// </summary>
    void DefineTheTwoEtremePoints_LL(out Vector2 _dst1, out Vector2 _dst2, Vector2 _src1, Vector2 _src2)
    {
        Vector2 dir = _src2 - _src1;
        // Range of t for which _src1 + dir * t stays inside the square, narrowed axis by axis; an
        // axis the line runs along sets no bound.
        float tMin = float.NegativeInfinity;
        float tMax = float.PositiveInfinity;
        if (dir.x != 0f)
        {
            float t1 = (-WorldEnd - _src1.x) / dir.x;
            float t2 = (WorldEnd - _src1.x) / dir.x;
            tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
            tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
        }
        if (dir.y != 0f)
        {
            float t1 = (-WorldEnd - _src1.y) / dir.y;
            float t2 = (WorldEnd - _src1.y) / dir.y;
            tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
            tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
        }
        _dst1 = _src1 + dir * tMin;
        _dst2 = _src1 + dir * tMax;
    }
}
