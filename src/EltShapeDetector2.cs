/*
 * Finds polygons and line constructions in the element graph reached through m_LvInst. To search
 * for polygons, it maps each point ID to its neighbour IDs and walks simple paths from each start
 * point. One callback decides whether a step may continue, and another decides whether a path that
 * returns to its start counts as a shape. Accepted shapes are point-ID strings joined with '-',
 * deduplicated by point set, then turned into closed lists of line segments. The callbacks read
 * the target side count and angle from fields, so each Detect_ method sets those before searching.
 * InitDetect stores the points that the bisector and parallel checks need; EndDetect clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class EltShapeDetector2 {

    /// <summary>
    /// Point ID to neighbour point IDs, rebuilt by GenerateVoisin on each DetecShape call and read
    /// by ParcourVoisin.
    /// </summary>
    private Dictionary<string, List<string>> m_DVoisinage;
    private LvInst m_LvInst;
    /// <summary>
    /// Required number of points in a polygon; -1 turns the count check off in every test callback.
    /// </summary>
    private int m_ShapeNbSegment;
    /// <summary>
    /// Required angle in degrees at each visited vertex, allowing 1 degree of error; -1 turns the
    /// angle check off.
    /// </summary>
    private float m_ShapeAngle;

    public EltShapeDetector2(LvInst _inst)
    {
        m_LvInst = _inst;
    }
    /// <summary>
    /// Filled by InitDetect and read by Detect_Mediatrice and Detect_Parallele, which both need
    /// exactly two entries here.
    /// </summary>
    List<EltPoint> m_LOriginPnt = new List<EltPoint>();

    public void InitDetect(EltGraphMgr _GraphMgr)
    {
        m_LOriginPnt = _GraphMgr.GetLPoint();
    }

    public void EndDetect()
    {
        m_LOriginPnt.Clear();
    }
    /// <summary>
    /// Uses a square tolerance of 0.01 on each axis separately, not a distance, so (0,0) matches
    /// (0.009,0.009).
    /// </summary>
    bool ListContainPnt(List<Vector2> _l, Vector2 _pnt)
    {
        for(int i=0;i<_l.Count;i++)
        {
            if(Mathf.Abs(_l[i].x-_pnt.x)<0.01f)
            {
                if (Mathf.Abs(_l[i].y - _pnt.y) < 0.01f)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns an empty list when more than four points are given. Otherwise it searches from every
    /// graph point, or from only the points matching _lPnt.
    /// </summary>
    public List<string> DetecShape(EltGraphMgr _graphMgr, FinalPolyFunc _finalTest, NextPointPolyFunc _nextVoisinTest, List<Vector2> _lPnt = null)
    {
        List<string> _lPolygonResult = new List<string>();
        if (_lPnt == null || _lPnt.Count <= 4)
        {
            m_DVoisinage = new Dictionary<string, List<string>>();
            List<EltPoint> _lOriginPnt = _graphMgr.GetLPoint();

            if (_lPnt != null && _lPnt.Count > 0)
            {
                for (int i = 0; i < _lPnt.Count; i++)
                {
                    // Snaps each given position through the graph manager, writing the result back
                    // into the caller's list before the matching below.
                    _lPnt[i] = _graphMgr.AffinePnt(_lPnt[i]);
                }
                // Keeps only graph points lying on one of the snapped positions, so the walks
                // start only from the chosen points.
                for (int i = 0; i < _lOriginPnt.Count; i++)
                {
                    if (!ListContainPnt(_lPnt, _lOriginPnt[i].m_Pos))
                    {
                        _lOriginPnt.RemoveAt(i);
                        // Steps back after RemoveAt so the element that shifted into slot i is not
                        // skipped.
                        i--;
                    }
                }
            }
            _graphMgr.GenerateVoisin(ref m_DVoisinage, _lPnt);
            for (int i = 0; i < _lOriginPnt.Count; i++)
            {
                ParcourVoisin(ref _lPolygonResult, m_DVoisinage, new List<string>(), _lOriginPnt[i].m_ID, _finalTest, _nextVoisinTest);
            }
        }
        return _lPolygonResult;
    }
    /// <summary>
    /// FinalPolyFunc gets the current path when a neighbour closes it back to its start;
    /// NextPointPolyFunc gets the path and a candidate next ID.
    /// </summary>
    public delegate bool FinalPolyFunc(List<string> _lSz);
    public delegate bool NextPointPolyFunc(List<string> _lSz, string _sz);
    
    // Parcours recursif
    void ParcourVoisin(ref List<string> _lPolygonResult, Dictionary<string, List<string>> _voisinage, List<string> _parcour, string _pnt, FinalPolyFunc _finalTest, NextPointPolyFunc _nextVoisinTest)
    {
        // Depth-first walk. Each call appends _pnt to its own copy of the path and then tries
        // every neighbour of _pnt.
        _parcour.Add(_pnt);
        for (int i = 0; i < _voisinage[_pnt].Count; i++)
        {
            // Forbids stepping straight back to the previous point, so the smallest closed path
            // has three points: for A-B-C, a neighbour A of C closes it.
            if (_parcour.Count == 1 || _voisinage[_pnt][i] != _parcour[_parcour.Count - 2])
            {
                // A neighbour equal to the first point closes the cycle. The cycle is recorded
                // only if no polygon with the same point set exists and _finalTest accepts it; a
                // null _finalTest records nothing.
                if (_voisinage[_pnt][i] == _parcour[0] && !PolygonAlreadyExist(_lPolygonResult, _parcour)
                    && _finalTest != null && _finalTest(_parcour))
                {
                    _lPolygonResult.Add(string.Join("-", _parcour.ToArray()));
                }
                if (!_parcour.Contains(_voisinage[_pnt][i]))
                {
                    // Neighbours with a single link are dead ends that can never close a cycle, so
                    // they are not walked; a null _nextVoisinTest stops all extension.
                    if (_voisinage[_voisinage[_pnt][i]].Count > 1
                        && _nextVoisinTest != null && _nextVoisinTest(_parcour, _voisinage[_pnt][i]))
                    {
                        // The copy lets each branch grow its own path, while this loop keeps using
                        // the unchanged _parcour for the remaining neighbours.
                        List<string> _parcourDuplicate = new List<string>();
                        _parcourDuplicate.AddRange(_parcour);
                        ParcourVoisin(ref _lPolygonResult, _voisinage, _parcourDuplicate, _voisinage[_pnt][i], _finalTest, _nextVoisinTest);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Compares sorted point-ID sets, so "B-C-A", "A-C-B" and "A-B-C" all count as the same polygon
    /// whatever the start point or direction.
    /// </summary>
    bool PolygonAlreadyExist(List<string> _lResultPolygon, List<string> _lPntNewPolygon)
    {
        List<string> i_PntList = new List<string>();
        i_PntList.AddRange(_lPntNewPolygon);
        i_PntList.Sort();
        string i_PntString = string.Join("-", i_PntList.ToArray()); ;
        List<string> i_lCurPnt = new List<string>();

        for (int i_CurPolyIndex = 0; i_CurPolyIndex < _lResultPolygon.Count; i_CurPolyIndex++)
        {
            i_lCurPnt = _lResultPolygon[i_CurPolyIndex].Split('-').ToList();
            i_lCurPnt.Sort();
            string i_CurPntString = string.Join("-", i_lCurPnt.ToArray());
            if (i_CurPntString == i_PntString)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs a constrained search by side count and angle, where -1 means unconstrained, and returns
    /// one segment list per polygon found.
    /// </summary>
    public List<List<EltBase>> DetectBasicShape(int _NbrSide = -1, float _Angle = -1, List<Vector2> _lPnt = null)
    {
        List<List<EltBase>> _lEltShape = new List<List<EltBase>>();
        List<string> _lShapePnt = new List<string>();
        _lShapePnt = Detect_RegularShape(_NbrSide, _Angle, _lPnt);
        _lEltShape = ExtractEltShape(_lShapePnt);
        // Clears the stored origin points only when the first shape has at least one segment; on
        // an empty result they stay for another detection.
        if (_lEltShape.Count > 0 && _lEltShape[0].Count > 0)
        {
            EndDetect();
        }
        return _lEltShape;
    }

    /// <summary>
    /// Turns each "id-id-...-id" string into a closed loop of segments: "A-B-C" gives AB, BC, then
    /// CA. A pair is skipped when either ID finds no element.
    /// </summary>
    List<List<EltBase>> ExtractEltShape(List<string> _lShape)
    {
        List<List<EltBase>> _lEltShape = new List<List<EltBase>>();
        if (_lShape != null && _lShape.Count > 0)
        {
            for (int i = 0; i < _lShape.Count; i++)
            {
                List<string> _lPnt = _lShape[i].Split('-').ToList();

                _lEltShape.Add(new List<EltBase>());
                EltPoint _pnt1 = null;
                EltPoint _pnt2 = null;
                for (int j = 0; j < _lPnt.Count - 1; j++)
                {
                    _pnt1 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[j]);
                    _pnt2 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[j + 1]);
                    if (_pnt1 != null && _pnt2 != null)
                    {
                        _lEltShape[_lEltShape.Count - 1].Add(new EltLineSegment(_pnt1.m_Pos, _pnt2.m_Pos, EltBase.State.Constructed));
                    }
                }
                // Adds the closing segment from the last point back to the first.
                _pnt1 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[_lPnt.Count - 1]);
                _pnt2 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[0]);
                if (_pnt1 != null && _pnt2 != null)
                {
                    _lEltShape[_lEltShape.Count - 1].Add(new EltLineSegment(_pnt1.m_Pos, _pnt2.m_Pos, EltBase.State.Constructed));
                }
            }
        }
        return _lEltShape;
    }


    // Shape detector
    public List<List<EltBase>> DetectShape(string _shape, List<Vector2> _lPnt = null)
    {
        List<List<EltBase>> _lEltShape = new List<List<EltBase>>();
        List<string> _lShapePnt = new List<string>();

        // Mediatrice, Length and parallele add a ready segment list directly. The other names give
        // ID cycles, which are converted below. An unknown name returns an empty list.
        switch (_shape)
        {
            case "TriEquil":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "Mediatrice":
                _lEltShape.Add(Detect_Mediatrice());
                break;
            case "Bissector":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "Length":
                _lEltShape.Add(Detect_Segment());
                break;
            case "axiale":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "centrale":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "hexagone":
                _lShapePnt = Detect_Hexagone(_lPnt);
                break;
            case "rectangle":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "carre":
                _lShapePnt = Detect_Square(_lPnt);
                break;
            case "isocele":
                _lShapePnt = Detect_TriangleEqui(_lPnt);
                break;
            case "pentagone":
                _lShapePnt = Detect_Pentagone(_lPnt);
                break;
            case "parallele":
                _lEltShape.Add(Detect_Parallele());
                break;
            // "shape" searches for any non-crossing polygon whose point count matches _lPnt, with
            // no angle constraint.
            case "shape":
                _lShapePnt = Detect_RegularShape(_lPnt);
                break;
        }
        _lEltShape.AddRange(ExtractEltShape(_lShapePnt));
        if (_lEltShape.Count > 0 && _lEltShape[0].Count > 0)
        {
            EndDetect();
        }
        return _lEltShape;
    }

    /* Detect_Segment()
     * Return all point linked together from Origin
     */
    public List<EltBase> Detect_Segment()
    {
        return m_LvInst.m_ELtGraphMgr.GetLSubEltFromCargo();
    }

    /* Detect_Mediatrice()
     * Return the mediatrice from originPnt (2)
     * else return an empty list
     */
    public List<EltBase> Detect_Mediatrice()
    {
        // Works only when InitDetect stored exactly two points, because the perpendicular bisector
        // is computed from that pair.
        if (m_LOriginPnt.Count != 2)
        {
            return new List<EltBase>();
        }

        Vector2 _P1Med = new Vector2(); // Point of the Mediatrice
        Vector2 _P2Med = new Vector2(); // Point of the Mediatrice
        // Compute mediatrice from the originPnt
        EltFunc.ComputeMediatrice(ref _P1Med, ref _P2Med, m_LOriginPnt[0].m_Pos, m_LOriginPnt[1].m_Pos);

        // get list cargo
        List<ELtCargoBase> _lCargo = m_LvInst.m_ELtGraphMgr.GetLCargo();
        // compare each cargo for existing mediatrice
        for (int i = 0; i < _lCargo.Count; i++)
        {
            // Returns the existing sub-elements of the first line cargo, with at least two points,
            // that lies on the same line as the bisector.
            if (_lCargo[i] is EltCargoLine
                && _lCargo[i].GetNbPoint() >= 2
                && EltFunc.AreLinesSame(_P1Med, _P2Med, _lCargo[i].GetPoint(0).m_Pos, _lCargo[i].GetPoint(1).m_Pos))
            {
                return (_lCargo[i] as EltCargoLine).GetLExistingSubElt();
            }
        }
        return new List<EltBase>();
    }

    /* Detect_Parallele()
     * Return parallele from originPnt (2)
     * else return an empty list
     */
    public List<EltBase> Detect_Parallele()
    {
        if (m_LOriginPnt.Count != 2)
        {
            return new List<EltBase>();
        }

        Vector2 _P1Parallele = m_LOriginPnt[0].m_Pos; // Point of the existing line
        Vector2 _P2Parallele = m_LOriginPnt[1].m_Pos; // Point of the existing line

        // get list cargo
        List<ELtCargoBase> _lCargo = m_LvInst.m_ELtGraphMgr.GetLCargo();
        // compare each cargo for existing parallele
        for (int i = 0; i < _lCargo.Count; i++)
        {
            // Accepts the first line cargo that is parallel to the line through the two stored
            // points but not the same line.
            if (_lCargo[i] is EltCargoLine
                && _lCargo[i].GetNbPoint() >= 2
                && EltFunc.AreLinesParallel(_P1Parallele, _P2Parallele, _lCargo[i].GetPoint(0).m_Pos, _lCargo[i].GetPoint(1).m_Pos)
                && !EltFunc.AreLinesSame(_P1Parallele, _P2Parallele, _lCargo[i].GetPoint(0).m_Pos, _lCargo[i].GetPoint(1).m_Pos))
            {
                return (_lCargo[i] as EltCargoLine).GetLExistingSubElt();
            }
        }
        return new List<EltBase>();
    }

    /// <summary>
    /// Accepts a closed path whose point count matches m_ShapeNbSegment and whose path edges, first
    /// to last point, are all within 1 unit of the first edge. For edges 5, 5, 5.8 it passes; for
    /// 5, 5, 6.5 it fails, since 1.5 &gt; 1.
    /// </summary>
    bool TestFinal_RegularShape(List<string> _lPnt)
    {
        // Check nb segment <=> nb point
        if (m_ShapeNbSegment != -1 && _lPnt.Count != m_ShapeNbSegment)
        {
            return false;
        }
        float _SizeSeg = 0;
        for (int i = 0; i < _lPnt.Count - 1; i++)
        {
            EltPoint _p1 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[i]);
            EltPoint _p2 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[i + 1]);
            if (i == 0)
            {
                _SizeSeg = Vector2.Distance(_p1.m_Pos, _p2.m_Pos);
            }
            else if (Mathf.Abs(_SizeSeg - Vector2.Distance(_p1.m_Pos, _p2.m_Pos)) > 1)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Accepts a closed path of the required point count only if its edges, including the closing
    /// one, never cross each other away from their endpoints.
    /// </summary>
    bool TestFinal_CommonShape(List<string> _lPnt)
    {
        // Check nb segment <=> nb point
        if (m_ShapeNbSegment != -1 && _lPnt.Count != m_ShapeNbSegment)
        {
            return false;
        }
        List<EltLineSegment> _lEltPseudoSeg = new List<EltLineSegment>();
        EltPoint _p1 = null;
        EltPoint _p2 = null;
        for (int i = 0; i < _lPnt.Count - 1; i++)
        {
            _p1 = m_LvInst.m_ELtGraphMgr.GetPointByID(_lPnt[i]);
            _p2 = m_LvInst.m_ELtGraphMgr.GetPointByID(_lPnt[i + 1]);
            _lEltPseudoSeg.Add(new EltLineSegment(_p1.m_Pos, _p2.m_Pos, EltBase.State.Constructed));
        }
        // Closing edge from the first to the last point, so every side of the polygon is tested.
        _p1 = m_LvInst.m_ELtGraphMgr.GetPointByID(_lPnt[0]);
        _p2 = m_LvInst.m_ELtGraphMgr.GetPointByID(_lPnt[_lPnt.Count-1]);
        _lEltPseudoSeg.Add(new EltLineSegment(_p1.m_Pos, _p2.m_Pos, EltBase.State.Constructed));

        Vector2 _I = Vector2.zero;
        //try cross each segment with another except neighbourg
        bool iCrossDone = false;
        for (int i = 0; i < _lEltPseudoSeg.Count; i++)
        {
            for (int j = i + 1; j < _lEltPseudoSeg.Count; j++)
            {
                // Neighbouring edges always meet at a shared endpoint, so hits within 0.001 of any
                // endpoint are ignored. Only a true crossing, as in a bow-tie ordering of four
                // points, counts.
                if (EltFunc.IntersectSegmentSegment(ref _I, _lEltPseudoSeg[i].m_P1, _lEltPseudoSeg[i].m_P2,
                    _lEltPseudoSeg[j].m_P1, _lEltPseudoSeg[j].m_P2)
                    && !EqualUtil.AreSamePoint(_I, _lEltPseudoSeg[i].m_P1, 0.001f)
                    && !EqualUtil.AreSamePoint(_I, _lEltPseudoSeg[i].m_P2, 0.001f)
                    && !EqualUtil.AreSamePoint(_I, _lEltPseudoSeg[j].m_P1, 0.001f)
                    && !EqualUtil.AreSamePoint(_I, _lEltPseudoSeg[j].m_P2, 0.001f))
                {
                    iCrossDone = true;
                    break;
                }
                if (iCrossDone)
                {
                    break;
                }
            }
        }
        // Any crossing rejects the path.
        if (iCrossDone)
        {
            return false;
        }
            return true;
    }

    /// <summary>
    /// Prunes a walk before it extends further, so paths that cannot fit the wanted shape are
    /// dropped early.
    /// </summary>
    bool TestNextPoint_RegularShape(List<string> _lPnt, string _sz)
    {
        // Rejects extension once the path already holds more points than the target count.
        if (m_ShapeNbSegment != -1 && _lPnt.Count > m_ShapeNbSegment)
        {
            return false;
        }
        if (_lPnt.Count >= 2)
        {
            EltPoint _p1 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_sz);
            EltPoint _p2 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[_lPnt.Count - 1]);
            EltPoint _p3 = (EltPoint)m_LvInst.m_ELtGraphMgr.GetEltByID(_lPnt[_lPnt.Count - 2]);
            Vector2 _v1 = _p1.m_Pos - _p2.m_Pos;
            Vector2 _v2 = _p3.m_Pos - _p2.m_Pos;
            // The angle at the current last point, between the step back to the previous point and
            // the step to the candidate. It lies in 0 to 180; a square needs 90, so 89.5 passes
            // and 92 fails.
            float i_Angle = Mathf.Abs(Vector2.Angle(_v1, _v2));
            if (m_ShapeAngle != -1 && Mathf.Abs(i_Angle - m_ShapeAngle) > 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// When _NbrSide is -1, the count comes from _lPnt, or stays -1 without it. The fields must be
    /// set here before DetecShape, because the callbacks read them.
    /// </summary>
    public List<string> Detect_RegularShape(int _NbrSide, float _Angle, List<Vector2> _lPnt = null)
    {
        List<string> _lShapeCircuit = new List<string>();
        m_ShapeNbSegment = _NbrSide;
        if(m_ShapeNbSegment == -1)
        {
            m_ShapeNbSegment = (_lPnt != null) ? _lPnt.Count : -1;
        }
        m_ShapeAngle = _Angle;
        // Uses the non-crossing test for closure, not the equal-edge test used by the fixed
        // polygons.
        _lShapeCircuit = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_CommonShape, TestNextPoint_RegularShape, _lPnt);
        return _lShapeCircuit;
    }
    /// <summary>
    /// Same search as above with the angle check off and the count taken from _lPnt.
    /// </summary>
    public List<string> Detect_RegularShape( List<Vector2> _lPnt = null)
    {
        List<string> _lShapeCircuit = new List<string>();
        m_ShapeNbSegment = (_lPnt != null) ? _lPnt.Count : -1;
        m_ShapeAngle = -1;
        _lShapeCircuit = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_CommonShape, TestNextPoint_RegularShape, _lPnt);
        return _lShapeCircuit;
    }
    /// <summary>
    /// Each fixed polygon uses the interior angle of a regular n-gon, (n-2)*180/n: 60 for 3, 90 for
    /// 4, 108 for 5 (540/5), 120 for 6. Closure also requires equal edges.
    /// </summary>
    public List<string> Detect_TriangleEqui(List<Vector2> _lPnt = null)
    {
        List<string> _lTriangleEqui = new List<string>();
        m_ShapeNbSegment = 3;
        m_ShapeAngle = 60;
        _lTriangleEqui = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_RegularShape, TestNextPoint_RegularShape, _lPnt);
        return _lTriangleEqui;
    }

    public List<string> Detect_Square(List<Vector2> _lPnt = null)
    {
        List<string> _lSquare = new List<string>();
        m_ShapeNbSegment = 4;
        m_ShapeAngle = 90;
        _lSquare = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_RegularShape, TestNextPoint_RegularShape, _lPnt);
        return _lSquare;
    }

    public List<string> Detect_Pentagone(List<Vector2> _lPnt = null)
    {
        List<string> _lPentagone = new List<string>();
        m_ShapeNbSegment = 5;
        m_ShapeAngle = 108;
        _lPentagone = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_RegularShape, TestNextPoint_RegularShape, _lPnt);
        return _lPentagone;
    }
    public List<string> Detect_Hexagone(List<Vector2> _lPnt = null)
    {
        List<string> _lHexagone = new List<string>();
        m_ShapeNbSegment = 6;
        m_ShapeAngle = 120;
        _lHexagone = DetecShape(m_LvInst.m_ELtGraphMgr, TestFinal_RegularShape, TestNextPoint_RegularShape, _lPnt);
        return _lHexagone;
    }
}
