using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Geometry tests and constructions on element points. Places and lengths are equal within
/// m_Dist, the radius within which EltGraphMgr.AffinePnt merges a position into an existing
/// point; directions are equal within EqualUtil's angle tolerance.
/// </summary>
public static class EltFunc
{
    const float m_Dist = 0.1f;

    //------------------------------------------------------
    //      PREDICATES
    //------------------------------------------------------
    public static bool IsSamePlace(Vector2 _P1, Vector2 _P2)
    {
        return Vector2.Distance(_P1, _P2) < m_Dist;
    }

    public static bool IsSameLength(float _L1, float _L2)
    {
        return Mathf.Abs(_L1 - _L2) < m_Dist;
    }

    /// <summary>
    /// Same way only: opposite vectors are not the same direction.
    /// </summary>
    public static bool IsSameDirection(Vector2 _Dir1, Vector2 _Dir2)
    {
        return EqualUtil.AreSameDirection(_Dir1, _Dir2);
    }

    /// <summary>
    /// The same vertices, in any order.
    /// </summary>
    public static bool IsSameArea(List<Vector2> _LPnt1, List<Vector2> _LPnt2)
    {
        if (_LPnt1.Count != _LPnt2.Count)
        {
            return false;
        }
        for (int i = 0; i < _LPnt1.Count; i++)
        {
            if (!_LPnt2.Exists(p => IsSamePlace(p, _LPnt1[i])))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same or opposite direction.
    /// </summary>
    public static bool AreParallel(Vector2 _Dir1, Vector2 _Dir2)
    {
        return EqualUtil.AreSameDirection(_Dir1, _Dir2) || EqualUtil.AreSameDirection(_Dir1, -_Dir2);
    }

    public static bool AreLinesParallel(EltLineBase _L1, EltLineBase _L2)
    {
        return AreLinesParallel(_L1.m_P1, _L1.m_P2, _L2.m_P1, _L2.m_P2);
    }

    public static bool AreLinesParallel(Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        return AreParallel(_A2 - _A1, _B2 - _B1);
    }

    /// <summary>
    /// Collinear: the infinite lines through the points are the same, whatever the kind of line.
    /// </summary>
    public static bool AreLinesSame(EltLineBase _L1, EltLineBase _L2)
    {
        return AreLinesSame(_L1.m_P1, _L1.m_P2, _L2.m_P1, _L2.m_P2);
    }

    public static bool AreLinesSame(Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        return AreLinesParallel(_A1, _A2, _B1, _B2) && LineTouchPnt(_B1, _A1, _A2);
    }

    /// <summary>
    /// The same segment, in either order.
    /// </summary>
    public static bool AreTwoVectorAtSamePlace(Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        return (IsSamePlace(_A1, _B1) && IsSamePlace(_A2, _B2)) || (IsSamePlace(_A1, _B2) && IsSamePlace(_A2, _B1));
    }

    /// <summary>
    /// The two segments share an end.
    /// </summary>
    public static bool IsSegmentAdjacent(Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        return IsSamePlace(_A1, _B1) || IsSamePlace(_A1, _B2) || IsSamePlace(_A2, _B1) || IsSamePlace(_A2, _B2);
    }

    /// <summary>
    /// The segment is a radius: one end on the centre, the other on the rim.
    /// </summary>
    public static bool IsSegmentOnCircle(Vector2 _Center, float _Radius, Vector2 _P1, Vector2 _P2)
    {
        if (IsSamePlace(_P1, _Center))
        {
            return IsSameLength(Vector2.Distance(_P2, _Center), _Radius);
        }
        if (IsSamePlace(_P2, _Center))
        {
            return IsSameLength(Vector2.Distance(_P1, _Center), _Radius);
        }
        return false;
    }

    public static bool PointsAreAligned_LL(Vector2 _P1, Vector2 _P2, Vector2 _P3)
    {
        return AreParallel(_P2 - _P1, _P3 - _P1);
    }

    public static bool PntIsInsideSegmentSector(Vector2 _P, Vector2 _P1, Vector2 _P2)
    {
        return GeometryUtil.PntIsInsideSegmentSector(_P, _P1, _P2);
    }

    /// <summary>
    /// Distance to the infinite line through _L1 and _L2; callers test the sector themselves.
    /// </summary>
    public static bool LineTouchPnt(Vector2 _P, Vector2 _L1, Vector2 _L2, float _Dist)
    {
        return GeometryUtil.DistPntLine(_P, _L1, _L2) <= _Dist;
    }

    public static bool LineTouchPnt(Vector2 _P, Vector2 _L1, Vector2 _L2)
    {
        return LineTouchPnt(_P, _L1, _L2, m_Dist);
    }

    /// <summary>
    /// On the line and within its extent: the whole line for EltLine, the side of m_P2 for
    /// EltLineHalf, between the ends for a segment (EltLineBase.PntIsInSector).
    /// </summary>
    public static bool LineTouchPnt(Vector2 _P, EltLineBase _Line)
    {
        return LineTouchPnt(_P, _Line.m_P1, _Line.m_P2) && _Line.PntIsInSector(_P);
    }

    /// <summary>
    /// 1 when the first line covers the second, -1 when only the second covers the first, 0 when
    /// they are not collinear or neither covers the other. Equal lines give 1.
    /// </summary>
    public static int LineIncludeLine(EltLineBase _L1, EltLineBase _L2)
    {
        if (!AreLinesSame(_L1, _L2))
        {
            return 0;
        }
        if (LineCoverLine(_L1, _L2))
        {
            return 1;
        }
        if (LineCoverLine(_L2, _L1))
        {
            return -1;
        }
        return 0;
    }

    // _Cover and _Covered are collinear here; only their extents are compared.
    static bool LineCoverLine(EltLineBase _Cover, EltLineBase _Covered)
    {
        if (_Covered is EltLine)
        {
            return _Cover is EltLine;
        }
        if (!_Cover.PntIsInSector(_Covered.m_P1))
        {
            return false;
        }
        if (_Covered is EltLineHalf)
        {
            return _Cover is EltLine
                || (_Cover is EltLineHalf && Vector2.Dot(_Cover.m_P2 - _Cover.m_P1, _Covered.m_P2 - _Covered.m_P1) > 0f);
        }
        return _Cover.PntIsInSector(_Covered.m_P2);
    }

    /// <summary>
    /// A canonical order of two points: by x, then by y. -1 when _P1 comes first, 1 when _P2 does,
    /// 0 when equal.
    /// </summary>
    public static int ComparePosition(Vector2 _P1, Vector2 _P2)
    {
        if (_P1.x != _P2.x)
        {
            return _P1.x < _P2.x ? -1 : 1;
        }
        if (_P1.y != _P2.y)
        {
            return _P1.y < _P2.y ? -1 : 1;
        }
        return 0;
    }

    //------------------------------------------------------
    //      CONSTRUCTIONS
    //------------------------------------------------------
    public static Vector2 ComputeMiddle(Vector2 _P1, Vector2 _P2)
    {
        return (_P1 + _P2) / 2f;
    }

    /// <summary>
    /// The vector turned a quarter turn counter-clockwise, same length: (1,0) gives (0,1).
    /// </summary>
    public static Vector2 ComputePerpendicular(Vector2 _Dir)
    {
        return new Vector2(-_Dir.y, _Dir.x);
    }

    public static Vector2 ComputePerpendicular(Vector2 _P1, Vector2 _P2)
    {
        return ComputePerpendicular(_P2 - _P1);
    }

    /// <summary>
    /// Two points of the perpendicular bisector: the segment turned a quarter turn about its
    /// middle, so _Out2 - _Out1 equals ComputePerpendicular(_P1, _P2).
    /// </summary>
    public static void ComputeMediatrice(ref Vector2 _Out1, ref Vector2 _Out2, Vector2 _P1, Vector2 _P2)
    {
        Vector2 middle = ComputeMiddle(_P1, _P2);
        Vector2 half = ComputePerpendicular(_P1, _P2) / 2f;
        _Out1 = middle - half;
        _Out2 = middle + half;
    }

    /// <summary>
    /// The mean of the points.
    /// </summary>
    public static Vector2 ComputeGravityCenter(List<Vector2> _LPnt)
    {
        Vector2 sum = Vector2.zero;
        for (int i = 0; i < _LPnt.Count; i++)
        {
            sum += _LPnt[i];
        }
        return sum / _LPnt.Count;
    }

    /// <summary>
    /// Foot of the perpendicular from _P on the infinite line through _L1 and _L2.
    /// </summary>
    public static Vector2 PntProjectedOnLine(Vector2 _P, Vector2 _L1, Vector2 _L2)
    {
        Vector2 dir = _L2 - _L1;
        return _L1 + dir * (Vector2.Dot(_P - _L1, dir) / dir.sqrMagnitude);
    }

    /// <summary>
    /// Nearest point of the segment: the foot on the line, or the nearer end when the foot falls
    /// outside.
    /// </summary>
    public static Vector2 PntProjectedOnSegment(Vector2 _P, Vector2 _S1, Vector2 _S2)
    {
        Vector2 dir = _S2 - _S1;
        float t = Mathf.Clamp01(Vector2.Dot(_P - _S1, dir) / dir.sqrMagnitude);
        return _S1 + dir * t;
    }

    /// <summary>
    /// Crossing of the infinite lines (A1,A2) and (B1,B2). Parallel lines (AreParallel) give false
    /// and leave _Inter untouched.
    /// </summary>
    public static bool IntersectLineLine(ref Vector2 _Inter, Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        Vector2 dirA = _A2 - _A1;
        Vector2 dirB = _B2 - _B1;
        if (AreParallel(dirA, dirB))
        {
            return false;
        }
        float t = GeometryUtil.VectorProduct(_B1 - _A1, dirB) / GeometryUtil.VectorProduct(dirA, dirB);
        _Inter = _A1 + dirA * t;
        return true;
    }

    /// <summary>
    /// Crossing of the segments [A1,A2] and [B1,B2], ends included, so segments that meet at an
    /// end report that end. _Inter is written only when true.
    /// </summary>
    public static bool IntersectSegmentSegment(ref Vector2 _Inter, Vector2 _A1, Vector2 _A2, Vector2 _B1, Vector2 _B2)
    {
        Vector2 dirA = _A2 - _A1;
        Vector2 dirB = _B2 - _B1;
        if (AreParallel(dirA, dirB))
        {
            return false;
        }
        float det = GeometryUtil.VectorProduct(dirA, dirB);
        float t = GeometryUtil.VectorProduct(_B1 - _A1, dirB) / det;
        float u = GeometryUtil.VectorProduct(_B1 - _A1, dirA) / det;
        if (t < 0f || t > 1f || u < 0f || u > 1f)
        {
            return false;
        }
        _Inter = _A1 + dirA * t;
        return true;
    }

    /// <summary>
    /// Sorts the points by increasing angle (Atan2) around their gravity centre, which puts the
    /// corners of a convex shape in outline order.
    /// </summary>
    public static void TriLPnt(ref List<Vector2> _LPnt)
    {
        Vector2 center = ComputeGravityCenter(_LPnt);
        _LPnt.Sort((a, b) => Mathf.Atan2(a.y - center.y, a.x - center.x).CompareTo(Mathf.Atan2(b.y - center.y, b.x - center.x)));
    }

    /// <summary>
    /// A new list of the shape's points in outline order (TriLPnt).
    /// </summary>
    public static List<Vector2> TriPntFromShape(EltArea _Area)
    {
        List<Vector2> lPnt = new List<Vector2>(_Area.m_LPnt);
        TriLPnt(ref lPnt);
        return lPnt;
    }
}
