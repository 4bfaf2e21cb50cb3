/*
 * Static 2D helpers built on Unity's Vector2 and Rect: rectangle growth, union, overlap and
 * distance; polylines smoothed through sample points; point-to-line and point-to-segment
 * distances; point-in-angle, triangle and convex-polygon tests; averages and a triangle's area and
 * incircle. The spline overloads nest: the two-argument list version estimates end directions and
 * calls the direction-taking list version, which uses CalcTangent at interior points and stitches
 * pieces made by the single-segment Hermite version. The containment tests build on VectorProduct
 * and PntIsInsideSegmentSector, and the incircle builds on GetTriSurface. No state is kept between
 * calls.
 */
using System.Collections.Generic;

using UnityEngine;


public class GeometryUtil
{
    #region to move utilis√©


    /// <summary>
    /// Rotates a vector a quarter turn counterclockwise, keeping its length: (3, 1) gives (-1, 3).
    /// </summary>
    static Vector2 ComputeOrtho(Vector2 _V0)
    {
        Vector2 V1 = new Vector2(-_V0.y, _V0.x);
        return V1;
    }

    #endregion to move
    #region rect util
    /// <summary>
    /// Tests the point against the rectangle grown by _Dist on every side, the same growth
    /// ExpandRect performs; a negative _Dist shrinks it instead.
    /// </summary>
    public static bool RectContainsPnt(Rect _R, Vector2 _Pos, float _Dist)
    {
        Rect expRect = _R;
        expRect.x -= _Dist;
        expRect.y -= _Dist;
        expRect.width += 2f * _Dist;
        expRect.height += 2f * _Dist;
        return expRect.Contains(_Pos);
    }
 
    // distance d'un point à une boite
    public static float DistToRect(Rect _R, Vector2 _Pos)
    {
        // Each axis gap is zero when the point lies within that axis range, so a point inside
        // gives 0. The larger gap is returned rather than the straight-line distance: for rect (0,
        // 0, 10, 10) and point (13, 14) the gaps are 3 and 4, giving 4, not 5.
        float dx, dy;
        float rMax = _R.x + _R.width;
        dx = (_Pos.x < _R.x)? _R.x - _Pos.x : ((_Pos.x > rMax) ? _Pos.x - rMax : 0f);
        rMax = _R.y + _R.height;
        dy = (_Pos.y < _R.y) ? _R.y - _Pos.y : ((_Pos.y > rMax) ? _Pos.y - rMax : 0f);
        return Mathf.Max(dx, dy);
    }

    // returns the union rect of the rects
    public static Rect Union(Rect _R1, Rect _R2)
    {
        Rect r;
        r = new Rect();
        // Takes the smaller origin and the larger far edge on each axis, so any gap between the
        // two rectangles is covered too.
        r.x = Mathf.Min(_R1.x, _R2.x);
        r.y = Mathf.Min(_R1.y, _R2.y);
        r.width = Mathf.Max(_R1.x + _R1.width, _R2.x + _R2.width) - r.x;
        r.height = Mathf.Max(_R1.y + _R1.height, _R2.y + _R2.height) - r.y;
        return r;
    }

    /// <summary>
    /// Two rectangles overlap exactly when their summed widths exceed their union's width and
    /// likewise for heights: widths 4 and 4 at x = 0 and x = 3 give a union width of 7, less than
    /// 8. Rectangles that only touch give equal values and count as not crossing.
    /// </summary>
    public static bool RctCrossRct(Rect _rct1, Rect _rct2)
    {
        Rect unionRct = Union(_rct1, _rct2);
        float sumW = _rct1.width + _rct2.width;
        float sumH = _rct1.height + _rct2.height;
        return ((sumW > unionRct.width) && (sumH > unionRct.height));// cross
    }

    /// <summary>
    /// Scales the size about the rectangle's center: width 10 with factor 0.5 becomes 5 and x moves
    /// right by 2.5, so the center stays put.
    /// </summary>
    public static Rect ZoomRect(Rect _Src, float _Fact)
    {
        Rect result = _Src;
        result.width *= _Fact;
        result.height *= _Fact;
        result.x += (_Src.width - result.width) / 2f;
        result.y += (_Src.height - result.height) / 2f;
        return result;
    }

    /// <summary>
    /// Same centering as the single-factor version, with separate horizontal and vertical factors.
    /// </summary>
    public static Rect ZoomRect(Rect _Src, float _FactW, float _FactH)
    {
        Rect result = _Src;
        result.width *= _FactW;
        result.height *= _FactH;
        result.x += (_Src.width - result.width) / 2f;
        result.y += (_Src.height - result.height) / 2f;
        return result;
    }

    public static Rect ExpandRect(Rect _Src, float _Dist)
    {
        Rect result = _Src;
        result.width += 2f * _Dist;
        result.height += 2f * _Dist;
        result.x -= _Dist;
        result.y -= _Dist;
        return result;
    }

    /// <summary>
    /// Keeps the size and moves the rectangle so its center lands on _Center.
    /// </summary>
    public static Rect SyncRectCenter(Rect _ToSync, Vector2 _Center)
    {
        Rect result = _ToSync;
        result.x = _Center.x - _ToSync.width / 2f;
        result.y = _Center.y - _ToSync.height / 2f;
        return result;
    }

    // Position du Rect
    public static Vector2 GetPosFromRect(Rect _rct)
    {
        return new Vector2(_rct.x, _rct.y);
    }
    // Dimension du Rect
    public static Vector2 GetSizeFromRect(Rect _rct)
    {
        return new Vector2( _rct.width, _rct.height);
    }
    #endregion
    #region spline in derness with hermite
    // Using Hermite interpolation
    public static List<Vector2> CreateSpline(Vector2 _P0, Vector2 _V0, Vector2 _P1, Vector2 _V1, float _LengthBetweenPoints)
    {
        // The curve is built in a frame tied to the chord V from _P0 to _P1: s runs along the
        // chord and local_y is a sideways offset along orthoV, which has the chord's own length,
        // so offsets are in chord units.
        List<Vector2> result = new List<Vector2>();

        result.Add(_P0);
        Vector2 V = _P1 - _P0;
        Vector2 orthoV = ComputeOrtho(V);
        float theta = Mathf.Atan2(V.y, V.x);
        float phi0 = Mathf.Atan2(_V0.y, _V0.x);
        float phi1 = Mathf.Atan2(_V1.y, _V1.x);

        // The slopes in that frame are the tangents of each end direction's angle relative to the
        // chord. Because the tangent function repeats every half turn, a direction vector and its
        // reverse give the same slope, and only direction, not length, matters.
        float tanPhi0 = Mathf.Tan(phi0 - theta);
        float tanPhi1 = Mathf.Tan(phi1 - theta);

        // With these coefficients y(s) = a s³ + b s² + c s has y(0) = 0 and y(1) = a + b + c = 0,
        // so the curve starts and ends on the chord, with slope tanPhi0 at s = 0 and 3a + 2b + c =
        // tanPhi1 at s = 1.
        float a = tanPhi0 + tanPhi1;
        float b = -2f * tanPhi0 - tanPhi1;

        float c = tanPhi0;
        // Sample count comes from chord length over spacing: a chord of 10 with spacing 3 gives 4
        // samples at s = 0, 0.2, 0.4 and 0.6, after which _P1 is appended. Coincident ends give no
        // samples, only the two end points.
        float nbIntervals = Mathf.Ceil(V.magnitude / _LengthBetweenPoints);
        for (int i = 0; i < nbIntervals; i++)
        {
            float s = i / (nbIntervals + 1);
            float local_y = a * (s * s * s) + b * (s * s) + c * s;
            Vector2 local_res = new Vector2();
            local_res = _P0 + s * V + local_y * orthoV;
            result.Add(local_res);
        }
        result.Add(_P1);
        return result;
    }

    /// <summary>
    /// Joins one Hermite piece per consecutive pair of points. The caller supplies the outer end
    /// directions _V0 and _VN; each interior point gets one direction from CalcTangent over its
    /// neighbours, and both pieces meeting there use it, so the joins are smooth.
    /// </summary>
    public static List<Vector2> CreateSpline(List<Vector2> _LPnt, Vector2 _V0, Vector2 _VN, float _LengthBetweenPoints)
    {
        List<Vector2> spline = new List<Vector2>();
        if (_LPnt.Count > 2)
        {
            List<Vector2> work = CreateSpline(_LPnt[0], _V0, _LPnt[1], CalcTangent(_LPnt[0], _LPnt[1], _LPnt[2]), _LengthBetweenPoints);
            // The last sample of each piece is the next piece's first point, so it is dropped to
            // avoid duplicates; only the final piece keeps its end point.
            work.RemoveAt(work.Count - 1);
            spline.AddRange(work);
            // Middle pieces run from point i to i + 1 for i = 1 up to Count - 3; with exactly
            // three points there are none and only the first and last pieces are built.
            for (int i = 1; i < _LPnt.Count - 2; i++)
            {
                Vector2 localV0 = CalcTangent(_LPnt[i - 1], _LPnt[i], _LPnt[i + 1]);
                Vector2 localV2 = CalcTangent(_LPnt[i], _LPnt[i + 1], _LPnt[i + 2]);
                work = CreateSpline(_LPnt[i], localV0, _LPnt[i + 1], localV2, _LengthBetweenPoints);
                work.RemoveAt(work.Count - 1);
                spline.AddRange(work);
            }
            int lastI = _LPnt.Count - 1;
            Vector2 localVN = CalcTangent(_LPnt[lastI - 2], _LPnt[lastI - 1], _LPnt[lastI]);
            work = CreateSpline(_LPnt[lastI - 1], localVN, _LPnt[lastI], _VN, _LengthBetweenPoints);
            spline.AddRange(work);
        }
        // cas spl√©ciaux
        if (_LPnt.Count == 0) { } // pas de spline √Ü toute
        else if (_LPnt.Count == 1) { spline.Add(_LPnt[0]); } // un simple point
        else if (_LPnt.Count == 2) { spline = CreateSpline(_LPnt[0], _V0, _LPnt[1], _VN, _LengthBetweenPoints); } // un segment

        return spline;
    }


    /// <summary>
    /// prevAngle and nextAngle are the directions from the middle point _P1 back to _P0 and on to
    /// _P2.
    /// </summary>
    public static Vector2 CalcTangent(Vector2 _P0, Vector2 _P1, Vector2 _P2)
    {
        // return the vector to the next pnt P2 exept if almost orthog incomming edge has same direction
        float prevAngle = Mathf.Atan2(_P0.y - _P1.y, _P0.x - _P1.x);
        float nextAngle = Mathf.Atan2(_P2.y - _P1.y, _P2.x - _P1.x);

        // The cosine test passes when the two edges, seen from _P1, are less than a right angle
        // apart, a sharp turn; then the unit vector at the mean of the two angles is returned.
        // Otherwise the unnormalised chord _P2 - _P0 is returned.
        if (Mathf.Cos(nextAngle - prevAngle) > Mathf.Cos(Mathf.PI / 2)) // not quite orthog
        {
            // give the bissectrice direction
                    float angle = (prevAngle + nextAngle) / 2;
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            

            }
        return _P2 - _P0;
    }

    /// <summary>
    /// Derives the two end directions from the first three and last three points and hands them to
    /// the direction-taking overload.
    /// </summary>
    public static List<Vector2> CreateSpline(List<Vector2> _LPnt, float _LengthBetweenPoints)
    {
        if (_LPnt.Count > 2)
        {
            Vector2 vDirN = _LPnt[2] - _LPnt[0];
            float angle = Mathf.Atan2(vDirN.y, vDirN.x);

            Vector2 vDirEdgeN = _LPnt[1] - _LPnt[0];
            float angleEdge = Mathf.Atan2(vDirEdgeN.y, vDirEdgeN.x);

            // angle0 = angleEdge + (angleEdge - angle) / 8 pushes the first edge's direction one
            // eighth further away from the direction of _P0 to _P2; with angleEdge 0.4 and angle
            // 0.2 radians it gives 0.425.
            float angle0 = (9f * angleEdge - angle) / 8f;
            Vector2 tangent0 = new Vector2(Mathf.Cos(angle0), Mathf.Sin(angle0));

            int indexN_1 = _LPnt.Count - 1;
            // The end direction is measured from the last point backward toward earlier ones; the
            // reversal does not change the slope the Hermite piece uses.
            Vector2 vDir1 = _LPnt[indexN_1 - 2] - _LPnt[(indexN_1)];
            float angle2 = Mathf.Atan2(vDir1.y, vDir1.x);

            Vector2 vDirEdge1 = _LPnt[indexN_1 - 1] - _LPnt[(indexN_1)];
            float angleEdge1 = Mathf.Atan2(vDirEdge1.y, vDirEdge1.x);

            float angle1 = (9f * angleEdge1 - angle2) / 8f;
            Vector2 tangent1 = new Vector2(Mathf.Cos(angle1), Mathf.Sin(angle1));
            return CreateSpline(_LPnt, tangent0, tangent1, _LengthBetweenPoints);
        }
        else// cas spl√©ciaux
        {
            // With two points both end directions are the chord itself, so both slopes are zero
            // and the samples lie on the straight segment.
            List<Vector2> spline = new List<Vector2>();
            if (_LPnt.Count == 0) { } // pas de spline √Ü toute
            else if (_LPnt.Count == 1) { spline.Add(_LPnt[0]); } // un simple point
            else if (_LPnt.Count == 2) { spline = CreateSpline(_LPnt[0], _LPnt[1] - _LPnt[0], _LPnt[1], _LPnt[1] - _LPnt[0], _LengthBetweenPoints); } // un segment
            return spline;
        }
    }
    #endregion
    #region point segment
    public static float DistPntLine(Vector2 _P, Vector2 _L1, Vector2 _L2)
    {
        Vector2 deltaL = _L2 - _L1;
        Vector2 deltaP = _P - _L1;
        float det = deltaL.x * deltaP.y - deltaL.y * deltaP.x; // det(vec(L)vec(P)) = abs(vecL)*dist. From
        // The absolute value drops which side of the line the point is on; _L1 and _L2 must
        // differ, which DistPntSegment checks before calling.
        return Mathf.Abs(det / deltaL.magnitude);
    }

    public static float DistPntSegment(Vector2 _P, Vector2 _L1, Vector2 _L2)
    {
        // compute the dist to the segment as the dist to the line unless the point can't be project inside
        if(_L1 == _L2)
        {
            return Vector2.Distance(_P, _L1);
        }
        if (PntIsInsideSegmentSector(_P, _L1, _L2))
        {
            return DistPntLine(_P, _L1, _L2);
        }
        // can't be project
        float dist1 = Vector2.Distance(_P, _L1);
        float dist2 = Vector2.Distance(_P, _L2);
        // Outside the strip the nearest point of the segment is whichever end is closer.
        return Mathf.Min(dist1, dist2);
    }

    /// <summary>
    /// Both dot products are non-negative exactly when the point's projection onto the line falls
    /// between _P1 and _P2, ends included, that is, inside the strip perpendicular to the segment.
    /// </summary>
    public static bool PntIsInsideSegmentSector(Vector2 _P, Vector2 _P1, Vector2 _P2)
    {
        float dot1 = Vector2.Dot(_P - _P1, _P2 - _P1);
        float dot2 = Vector2.Dot(_P - _P2, _P1 - _P2);
        return (dot1 >= 0f && dot2 >= 0f);
    }

    #endregion point segment
    #region point in contour
    // check if the sequence of points follow a direction (+ or -), that it follow an angle (in degree)
    public static bool IsASegment(List<Vector2> _Lv, int _indexS = 0, int _indexE = -1)
    {
        // _indexE is exclusive, and -1 selects the end of the list.
        if(_indexE == -1)
        {
            _indexE = _Lv.Count;
        }
        Vector2 localVect = Vector2.zero;
        Vector2 directVect = _Lv[_indexE - 1] - _Lv[_indexS];

        // Vector2.Angle never returns a negative value, so -1 marks that no reference angle has
        // been taken yet.
        float lastAngle = -1;
        // Each interior point's direction from the start is compared with the start-to-end
        // direction, and that angle must stay within 10 degrees of the first interior point's;
        // lastAngle is never updated, so drift is measured from that first point. Fewer than three
        // points skip the loop and count as a segment.
        for (int i = 1; i < _indexE -1; i++)
        {
            localVect = _Lv[i] - _Lv[_indexS];

            if (-1 == lastAngle)
            {
                lastAngle = Vector2.Angle(localVect, directVect);
            }

            float currAngle = Vector2.Angle(localVect, directVect);
            if (Mathf.Abs(Mathf.DeltaAngle(lastAngle, currAngle)) > 10f)//10°
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The z component of the 3D cross product: positive when p2 lies counterclockwise of p1, zero
    /// when the vectors are parallel.
    /// </summary>
    public static float VectorProduct(Vector2 p1, Vector2 p2)  
    {           
        return p1.x* p2.y - p2.x * p1.y;  
    }

    // the angle _sommit + _v1,_sommit _v2 is covex ??? well on va dire un stuff comme a ca
    public static bool PntIsInsideAngle(Vector2 _pt, Vector2 _sommit, Vector2 _v1, Vector2 _v2)
    {
        // Equal signs mean the point lies between the rays toward _v1 and _v2, but that also holds
        // in the vertically opposite angle.
        float res1 = VectorProduct((_pt - _sommit), (_v1 - _sommit));
        float res2 = VectorProduct((_v2 - _sommit), (_pt - _sommit));
        bool same = (Mathf.Sign(res1) == Mathf.Sign(res2));
        // check if the point is in the opposite angle (so in the revert angle convex round
        bool inMiddleRay = (Vector2.Dot(_pt - _sommit, (_v1 + _v2) / 2 - _sommit) >= 0.0f);

        return same && inMiddleRay;
    }

    public static bool PntIsInsideTriangle(Vector2 pt, Vector2 v1, Vector2 v2, Vector2 v3)  
    {  
        bool b1, b2;  
        // res1 gives the side of edge v1-v2 the point is on; the point is inside when it is on the
        // same side of the other two edges too, so the test works for either winding order.
        float res1 = VectorProduct(pt - v1, v2 - v1);
        // A point on the line through v1 and v2 falls back to checking that it lies between them
        // on that line.
        if(res1 == 0)
        {
            return PntIsInsideSegmentSector(pt, v1, v2);
        }
        b1 = VectorProduct(pt - v2, v3 - v2) * res1 >= 0.0f; 
        b2 = VectorProduct(pt - v3, v1 - v3) * res1 >= 0.0f;  
        return (b1 && b2);  
    }

    public static bool  PntIsInsideConvexPolygon(Vector2 pt,List<Vector2> _LP)  
    {  
        // Splits the polygon into a fan of triangles from vertex 0 and accepts the point if any
        // contains it; fewer than three points give false.
        for (int i = 2; i < _LP.Count; i++)
        {
            if (PntIsInsideTriangle(pt, _LP[0], _LP[i - 1], _LP[i]))
            {
                return true;
            }
        }
        return false;
    }  
    #endregion
    #region average, surface, distance, cercle
    public static Vector2 GetAverage(List<Vector2> _lPnt, int _indexS, int _indexE)
    {
        Vector2 avg = Vector2.zero;
        // The counter starts at 0, so the sum is divided by the count. For example, the
        // points 2 and 4 give 6/2 = 3.
        int cpt = 0;
        // The start is clamped into the list and the end is inclusive and capped by the count: for
        // points (2,0), (4,0), (6,0) with indices -3 to 10, all three are summed, giving (4,0).
        int minStart = Mathf.Min( Mathf.Max(0, _indexS), _lPnt.Count - 1);
        for (int i = minStart; i < _lPnt.Count && i <= _indexE; i++)
        {
            avg += _lPnt[i];
            cpt++;
        }
        return avg / cpt;
    }

    public static float GetTriSurface(Vector2 _P1, Vector2 _P2, Vector2 _P3)
    {
        float height = 0;
        float basis = 0;
        // Area is half the base _P2-_P3 times the height, taken as the distance from _P1 to the
        // point EltFunc.PntProjectedOnSegment returns for it.
        Vector2 subPnt = EltFunc.PntProjectedOnSegment(_P1, _P2, _P3);
        height = Vector2.Distance(_P1, subPnt);
        basis = Vector2.Distance(_P2, _P3);

        return basis * height / 2f;
    }

    //Version cosinus
    public static void CalculTriCercleInscrit(Vector2 _P1, Vector2 _P2, Vector2 _P3, out Vector2 _center, out float _radius)
    {
        float surface = GetTriSurface(_P1, _P2, _P3);
        float perimeter = Vector2.Distance(_P1, _P2) + Vector2.Distance(_P2, _P3) + Vector2.Distance(_P1, _P3);

        // trouver l'intersection des bissectrices
        Vector2 vDir1 = (_P3 - _P1).normalized;
        Vector2 vDir2 = (_P2 - _P1).normalized;
        // Summing the unit vectors from a vertex toward its two neighbours points along the
        // bisector at that vertex; each segment is stretched by the longer adjacent side before
        // the bisectors at _P1 and _P3 are intersected.
        Vector2 P1_dir = _P1 + (vDir1 + vDir2) * Mathf.Max(Vector2.Distance(_P1, _P2), Vector2.Distance(_P1, _P3));

        Vector2 vDir3 = (_P2 - _P3).normalized;
        Vector2 vDir4 = (_P1 - _P3).normalized;
        Vector2 P3_dir = _P3 + (vDir3 + vDir4) * Mathf.Max(Vector2.Distance(_P3, _P2), Vector2.Distance(_P1, _P3));

        Vector2 center = Vector2.zero;
        // The intersection is written into center through the ref parameter.
        EltFunc.IntersectSegmentSegment(ref center, _P1, P1_dir, _P3, P3_dir);
        _center = center;
        // The inscribed radius is area divided by half the perimeter: a 3-4-5 triangle gives 2 × 6
        // / 12 = 1.
        _radius = 2 * surface / perimeter;
    }
    #endregion
}
