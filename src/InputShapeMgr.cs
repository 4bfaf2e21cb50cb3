/*
 * Turns a mouse drag into a triangle or quadrilateral built on points that already exist in the
 * level. Update sends drag start, move and end events to handlers that collect the stroke in
 * m_LPnt and resample it with CleanLPos. While dragging, and only if the point effect is on,
 * snapped points are marked as stoned. On drag end, DetectShape finds corners with
 * ExtractEltPntPos, snaps them to existing points, asks the level's polygon detector for a shape,
 * and then builds a context and a morph for a tri or a quad. A separate set of temporary shape
 * meshes is kept in index-aligned lists and expired by CheckTimers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InputShapeMgr
{
    /// <summary>
    /// m_LPntStoned and m_LPntHisto are created at their declarations; LShape and m_LPntDebug stay
    /// null until a drag fills them.
    /// </summary>
    public InputShapeMgr(LvInst _inst)
    {
        m_LvInst = _inst;
        m_Mouse = MouseUtil.Inst;

        m_LPnt = new List<Vector2>();
        m_LEltTemp = new List<EltBase>();
        m_LEltShapes = new Dictionary<EltBase, GameObject>();
        m_LTimer = new List<float>();


    }

    /// <summary>
    /// m_LTimer[i] is the creation time of m_LEltTemp[i]. Entries older than m_Duration seconds are
    /// removed through Remove, which deletes the matching index from all three collections
    /// together.
    /// </summary>
    public void CheckTimers()
    {
        for (int i = 0 ; i < m_LTimer.Count ; ++i)
        {
            if (Time.time - m_LTimer[i] > m_Duration)
            {
                

                Remove(m_LEltTemp[i]);


                //on recommence
                i = 0;
            }
        }
    }

    public void Update()
    {
        // Returning here skips the reset below, so while input is blocked m_ShapeCreatedThisFrame
        // keeps the value from the last unblocked frame.
        if (CbMgr.m_Inst.m_InputMgr.m_InputBlock)
            return;
        // Cleared every frame so the flag is true only on the frame where DragEnd created a shape.
        m_ShapeCreatedThisFrame = false;

        if (!m_IsActive)
            return;

        // Events for which ButtonMgr.Pok returns true at the drag's start position are ignored, so
        // they never start, extend or end a stroke.
        if (m_Mouse.m_DoEmit && !MonoSingleton<ButtonMgr>.Instance.Pok(m_Mouse.m_CurrentEvt.m_MouseStartPos))
        {
            switch (m_Mouse.m_CurrentEvt.m_Type)
            {
                case MouseUtil.Type.DragStart:
                    DragStart(m_Mouse.m_CurrentEvt);
                    break;
                case MouseUtil.Type.DragMove:
                    DragMove(m_Mouse.m_CurrentEvt);
                    break;
                case MouseUtil.Type.DragEnd:
                    DragEnd(m_Mouse.m_CurrentEvt);
                    break;
            }
        }

        // Runs on every unblocked, active frame, even when no mouse event was emitted.
        CheckTimers();
    }

    /// <summary>
    /// m_LPntHisto is left untouched, so these points are not stoned again before the next
    /// DragStart.
    /// </summary>
    public void ClearLPntStoned()
    {
        for (int i = 0; i < m_LPntStoned.Count; ++i )
        {
            ((SkinPntBase)m_LPntStoned[i].m_SkinBase).SetIsStoned(false);
        }
        m_LPntStoned.Clear();
    }

    /// <summary>
    /// Resets all per-stroke state. The stroke is seeded with both the start and the current
    /// position, so it holds two samples before the first DragMove.
    /// </summary>
    void DragStart(MouseUtil.Evt _Evt)
    {
        m_LPntHisto.Clear();
        m_LPntStoned.Clear();
        m_CleanIndex = 0;
        m_CancelDetection = false;
        m_LPnt.Clear();
        if (LShape != null)
            LShape.Clear();
        if (m_LPntDebug != null)
            m_LPntDebug.Clear();
        m_LPnt.Add(_Evt.m_StartRealPos);
        m_LPnt.Add(_Evt.m_RealPos);
        m_LPntDebug = new List<Vector2>();

    }
    /// <summary>
    /// Stones each snapped point that was neither stoned nor visited earlier in this drag, and
    /// queues a stone action and a sound for it. It then drops the middle point of every aligned
    /// run so that only the polygon's corners stay stoned.
    /// </summary>
    private void ComputeDragMovePntStoned(List<EltPoint> _newLPnt)
    {
        //Lid sur les points
        for (int i = 0; i < _newLPnt.Count; ++i )
        {
            if (!m_LPntStoned.Contains(_newLPnt[i]) && !m_LPntHisto.Contains(_newLPnt[i]))
            {
                ((SkinPntBase)_newLPnt[i].m_SkinBase).SetIsStoned(true);
                m_LvInst.m_ActMgr.Add(new ActionPntIsStoned(_newLPnt[i]));

                //On choisi le son
                int numSound = Math.Min(4, m_LPntStoned.Count + 1);
                if (m_LPntStoned.Count == 3)
                {
                    numSound = 1;
                }
                   
                string _uri = "Sounds/PointSounds/b" + numSound;

                m_LvInst.m_ActMgr.Add(new ActionPlaySound(_uri));
                m_LPntStoned.Add(_newLPnt[i]);
                // The history keeps a point that alignment later drops from the stoned list from
                // being stoned again on the next move.
                m_LPntHisto.Add(_newLPnt[i]);
            }
        }

        //Elimination pointsalignés
        if (m_LPntStoned.Count >= 3)
        {
            // When the middle of three consecutive points is removed, --i re-tests the same start
            // against the new neighbour.
            for (int i = 0 ; i < m_LPntStoned.Count - 2 ; ++i )
            {
                if ( EltFunc.PointsAreAligned_LL( m_LPntStoned[i].m_Pos, m_LPntStoned[i+1].m_Pos, m_LPntStoned[i+2].m_Pos ) )
                {
                    ((SkinPntBase)m_LPntStoned[i + 1].m_SkinBase).SetIsStoned(false);
                    m_LPntStoned.RemoveAt(i + 1);
                    --i;
                }

                // These two wrap-around tests treat the list as a closed polygon: first the last
                // point between its predecessor and the first, then the first point between the
                // last and the second. They run on every pass of the loop.
                if (m_LPntStoned.Count >= 3 && EltFunc.PointsAreAligned_LL(m_LPntStoned[m_LPntStoned.Count - 2].m_Pos, m_LPntStoned[m_LPntStoned.Count - 1].m_Pos, m_LPntStoned[0].m_Pos))
                {
                    ((SkinPntBase)m_LPntStoned[m_LPntStoned.Count - 1].m_SkinBase).SetIsStoned(false);
                    m_LPntStoned.RemoveAt(m_LPntStoned.Count - 1);
                }

                if (m_LPntStoned.Count >= 3 && EltFunc.PointsAreAligned_LL(m_LPntStoned[m_LPntStoned.Count - 1].m_Pos, m_LPntStoned[0].m_Pos, m_LPntStoned[1].m_Pos))
                {
                    ((SkinPntBase)m_LPntStoned[0].m_SkinBase).SetIsStoned(false);
                    m_LPntStoned.RemoveAt(0);
                }
            } 
        }
    }
    void DragMove(MouseUtil.Evt _Evt)
    {
        m_LPnt.Add(_Evt.m_RealPos);

        // m_CleanIndex still holds where the previous cleaning stopped. Corner extraction starts
        // 16 samples before it so its averaging windows overlap what was already scanned. Example:
        // backup 40 starts at 24; any value under 10 is raised to 10 inside ExtractEltPntPos.
        int backup = m_CleanIndex;

        CleanLPos(ref m_LPnt);

        if (m_AllowPointEffect)
        {
            ComputeDragMovePntStoned(ExtractEltPntPos(m_LPnt, backup - 16));
        }
        else if (m_LPntStoned.Count > 0)
        {
            ClearLPntStoned();
        }
    }
    void DragEnd(MouseUtil.Evt _Evt)
    {
        m_LPnt.Add(_Evt.m_RealPos);
        

        // Cleans the final tail before detection. m_CancelDetection is static, can be set from
        // outside, and is reset at the next DragStart.
        CleanLPos(ref m_LPnt);
        if (!m_CancelDetection)
            m_ShapeCreatedThisFrame = DetectShape(m_LPnt);

        // Stones are cleared whether or not a shape was detected.
        ClearLPntStoned();

    }

    /// <summary>
    /// Resamples the stroke so neighbours sit between 3 and 6 units apart, divided by the zoom
    /// factor. Closer points are dropped; wider gaps get a point 4.5 units along, which is then
    /// compared with the next sample. Example at zoom 1: a gap of 10 gets one point at 4.5, and the
    /// remaining 5.5 is accepted. Only the tail from m_CleanIndex onward is processed.
    /// </summary>
    public void CleanLPos(ref List<Vector2> _lPos)
    {
        float minDist = 3f / GUIUtil.m_ZoomFactor;
        float maxDist = 6f / GUIUtil.m_ZoomFactor;
        float insertDist = 4.5f / GUIUtil.m_ZoomFactor;
        for (int i = m_CleanIndex; i < _lPos.Count - 1; ++i )
        {
            float dist = Vector2.Distance(_lPos[i], _lPos[i + 1]);
            if ( dist < minDist )
            {
                _lPos.RemoveAt(i + 1);
                --i;
            }
            else if (dist > maxDist)
            {
                _lPos.Insert( i+1, _lPos[i] + (_lPos[i+1] - _lPos[i]).normalized * insertDist);
            }
        }
        // Marks the last sample so the next call starts from the end of the part already cleaned.
        m_CleanIndex = Mathf.Max(0, _lPos.Count - 1);
    }

    /// <summary>
    /// Builds a length for every unordered pair of points (3 points give 3, 4 give 6) and keeps the
    /// elements the graph already contains. A null list returns an empty result.
    /// </summary>
    public List<EltBase> GetEltBaseFromEltPoint(List< EltPoint > LPnt)
    {
        List<EltBase> ret = new List<EltBase >();

        List<EltLength> tempLelt = new List<EltLength>();
        if (LPnt != null)
        {
            for (int i = 0; i < LPnt.Count; ++i)
            {
                for (int j = i + 1; j < LPnt.Count; ++j)
                {
                    EltLength elt = new EltLength(LPnt[i].m_Pos, LPnt[j].m_Pos, EltBase.State.Constructed ,false);
                    tempLelt.Add(elt);
                }
            }

        }

        for (int i = 0; i < tempLelt.Count; ++i) 
        {
            EltLength elt = tempLelt[i];
            EltBase ret2 = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(elt, true);
            if (ret2 != null)
            {
                ret.Add(ret2);
            }
        }

        return ret;
    }

    /// <summary>
    /// Strokes of 10 samples or fewer are never recognised and return false.
    /// </summary>
    private bool DetectShape(List<Vector2> _lPnt)
    {

        if (_lPnt.Count > 10)
        {
            List<EltPoint> LEltpnt = ExtractEltPntPos(_lPnt);
            List<Vector2> PntPoss = new List<Vector2>();
            for (int i = 0; i < LEltpnt.Count; ++i)
            {
                PntPoss.Add(LEltpnt[i].m_Pos);
            } 

            LShape = m_LvInst.m_PolyDetec.DetectShape("shape", PntPoss);
            if (LShape != null && LShape.Count > 0)
            {

                // Only the first candidate returned by the detector is considered. A triangle also
                // needs "Tri" among the active combos.
                if (LShape[0].Count == 3 && LvInst.m_Inst.m_Pto.m_LActiveCombo.Contains("Tri"))
                {
                    List<EltBase> _shape = LShape[0];
                    List<EltLineSegment> LShapSeg = new List<EltLineSegment>();

                    for (int j = 0; j < _shape.Count; ++j)
                    {
                        if (_shape[j] is EltLineSegment)
                            LShapSeg.Add((_shape[j] as EltLineSegment));
                    }

                    List< EltPoint> LEpnt = LvInst.m_Inst.m_ELtGraphMgr.GetPntFromEltLineSeg(LShapSeg.ToArray());
                    List<EltBase> Lbase = GetEltBaseFromEltPoint(LEpnt);
                    // Layers are reset first, so only this shape's segments and lengths end up
                    // drawn on top.
                    LvInst.m_Inst.m_EltLayerMgr.RestoreDefaultLayers();
                    LvInst.m_Inst.m_EltLayerMgr.ShowOnTop(Lbase);
              

                    CreateTri(LShape[0]);
                    return true;
                }
                else if (LShape[0].Count == 4 && LvInst.m_Inst.m_Pto.m_LActiveCombo.Contains("Quad"))
                {
                    List<EltBase> _shape = LShape[0];
                    List<EltLineSegment> LShapSeg = new List<EltLineSegment>();

                    for (int j = 0; j < _shape.Count; ++j)
                    {
                        if (_shape[j] is EltLineSegment)
                            LShapSeg.Add((_shape[j] as EltLineSegment));
                    }

                    List<EltPoint> LEpnt = LvInst.m_Inst.m_ELtGraphMgr.GetPntFromEltLineSeg(LShapSeg.ToArray());
                    List<EltBase> Lbase = GetEltBaseFromEltPoint(LEpnt);

                    LvInst.m_Inst.m_EltLayerMgr.RestoreDefaultLayers();
                    LvInst.m_Inst.m_EltLayerMgr.ShowOnTop(Lbase);


                    // The quad is created only when exactly four of its elements are line
                    // segments; otherwise the method falls through to false.
                    if (LShapSeg.Count == 4)
                    {
                        CreateQuad(LShape[0]);
                        return true;
                    }
                }
                
            }
            else
            {
                //si on trouve des points snap, on peux afficher les eltLine au dessu
                EltPoint p1 = m_LvInst.m_SnapMgr.GetSnapPoint(_lPnt[0], 80 / GUIUtil.m_ZoomFactor, SnapMgr.AcceptSnap.NoTarget);
                EltPoint p2 = m_LvInst.m_SnapMgr.GetSnapPoint(_lPnt[_lPnt.Count -1], 80 / GUIUtil.m_ZoomFactor, SnapMgr.AcceptSnap.NoTarget);
                if (p1 != null && p2 != null)
                {
                    EltLineSegment elt = new EltLineSegment(p1.m_Pos, p2.m_Pos ,EltBase.State.Constructed);
                    List<EltLineBase> lElt = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltLineAlreadyExistAndGetEltLine(elt);

                    if (lElt != null && lElt.Count > 0)
                    {
                        ActionHighLightElt _lAct = new ActionHighLightElt(elt, 1);
                        LvInst.m_Inst.m_ActMgr.Add(_lAct);
                    }
                }
            }
        }

        return false;
    }


    //** Triangles
    void CreateTri(List<EltBase> _shape)
    {
        // Corner points come from the shape's segments. Three of them are indexed below, so the
        // lookup must return at least three.
        List<EltLineSegment> LSegm = new List<EltLineSegment>();
        for (int i = 0; i < _shape.Count; ++i)
        {
            if (_shape[i] is EltLineSegment)
                LSegm.Add((_shape[i] as EltLineSegment));
        }

        List<EltPoint> Lpnt = LvInst.m_Inst.m_ELtGraphMgr.GetPntFromEltLineSeg(LSegm.ToArray());

        EltShapeTriBase _elt = new EltShapeTriBase(Lpnt[0].m_Pos , Lpnt[1].m_Pos , Lpnt[2].m_Pos , EltBase.State.Constructed);
        if (_elt != null)
        {
            // An existing identical shape is brought to the front of the drawing order.
            EltShapeBase tar = (EltShapeBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt);
            if (tar != null)
            {
                LvInst.m_Inst.m_ELtGraphMgr.DrawOnTop(tar);
            }

            List<Vector2> LPnt = new List<Vector2>();
            List<Vector2> LPntTemp = _elt.GetPntShape();

            for (int i = 0 ; i < LPntTemp.Count ; ++i )
            {
                // The outline is converted to camera space because it is the target the pen stroke
                // morphs into.
                Vector3 pos = GUIUtil.V2RealToV3Cam( LPntTemp[i] );
                LPnt.Add(new Vector2(pos.x, pos.y));
            }

            
            EltShapeBase eltShapeTar = (EltShapeBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt);

            // A shape that is new becomes the current context, and the rule is reported with its
            // corner points. For an existing shape, the context is replaced only if it differs
            // from the current one.
            if (eltShapeTar == null)
            {
                CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { _elt });
                List<EltBase> LTemp = new List<EltBase>();
                for (int i = 0; i < Lpnt.Count; ++i)
                {
                    LTemp.Add(Lpnt[i]);
                }

                HpMgr.NotifyRuleExecuted("TriBase_Points", LTemp, _elt);
            }
            else
            {
                if (!EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { eltShapeTar }))
                {
                    CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { eltShapeTar });
                }
            }


            // Only the most recent touch pen is morphed, from its recorded stroke history to the
            // shape outline.
            int touchIndex = TouchPenMgr.Instance.m_LTouchPen.Count - 1;

            if (touchIndex >= 0)
            {
                TouchPen _touchPen = TouchPenMgr.Instance.m_LTouchPen[touchIndex];
                _touchPen.m_Morpher.InitMorph(_touchPen.m_LPointHistory, LPnt, _elt);

            }
        }
    }

    /// <summary>
    /// Adds a temporary highlighted mesh for an element, unless one at the same place already
    /// exists. The dictionary, m_LEltTemp and m_LTimer are filled together so that the same index
    /// refers to the same entry in each.
    /// </summary>
    void AddElt(EltBase _elt)
    {
        if (ContainElt(_elt))
            return;

        List<Vector3> LPnts = new List<Vector3>();
        List<Vector2> LPntstemp = new List<Vector2>();
        LPntstemp.AddRange(_elt.GetPntShape());
        for (int i = 0; i < LPntstemp.Count; ++i)
        {
            LPnts.Add((Vector3)GUIUtil.V2ToV3(LPntstemp[i]));
        }

        GameObject caca = PolyMeshUtil.CreateMesh(LPnts, "trucbidule");

        caca.transform.position = Vector3.zero;
        m_LEltShapes.Add(_elt, caca);
        m_LEltTemp.Add(_elt);

        // An object named "Shapes" must exist in the scene, or the next line fails.
        GameObject _go = GameObject.Find("Shapes");

        // Parenting keeps the world transform, so the parent is set to unit scale first to keep
        // the child's local scale unaffected by the zoom. Zoom is reapplied to the parent
        // afterwards.
        _go.transform.localScale = new Vector3(1f, 1f, 1f);

        caca.transform.parent = _go.transform;

        caca.transform.localPosition = Vector3.zero;

        _go.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor, 1f);

        caca.layer = (int)CbGlb.Layers.Shapes;

        // Each mesh gets its own copy of the material, so changing it does not alter the shared
        // asset.
        caca.gameObject.GetComponent<Renderer>().material = UnityEngine.Object.Instantiate((Material)Resources.Load("Skin/Picmin/EltQuad/QuadMat"));

        m_LTimer.Add(Time.time);


        ActionHighLigthGO _act = new ActionHighLigthGO(caca);
        m_LvInst.m_ActMgr.Add(_act);
    }

    /// <summary>
    /// Matching uses IsSamePlace, so a different object at the same position counts as already
    /// present.
    /// </summary>
    public bool ContainElt(EltBase _elt)
    {
        for (int i = 0; i < m_LEltTemp.Count; ++i)
        {
            if ( m_LEltTemp[i].IsSamePlace(_elt) )
                return true;
        }

        return false;
    }

    /// <summary>
    /// Removes only the first entry that matches by place, taking the same index out of all three
    /// collections.
    /// </summary>
    public void Remove(EltBase _elt)
    {
        for (int i = 0; i < m_LEltTemp.Count; ++i)
        {
            if (m_LEltTemp[i].IsSamePlace(_elt))
            {
                GameObject.Destroy(m_LEltShapes[m_LEltTemp[i]]);
                m_LEltShapes.Remove(m_LEltTemp[i]);
                m_LEltTemp.RemoveAt(i);
                m_LTimer.RemoveAt(i);
                break;
            }
        }
    }

    //** Quad
    void CreateQuad(List<EltBase> _shape)
    {
        // Same corner lookup as for triangles, but the quad is built only when exactly four points
        // come back.
        List<EltLineSegment> LSegm = new List<EltLineSegment>();
        for (int i = 0; i < _shape.Count; ++i)
        {
            if ( _shape[i] is EltLineSegment)
                LSegm.Add((_shape[i] as EltLineSegment));
        }

        List<EltPoint> LPnt = LvInst.m_Inst.m_ELtGraphMgr.GetPntFromEltLineSeg(LSegm.ToArray());


        if (LPnt.Count == 4)
        {

            EltShapeQuadBase _elt = new EltShapeQuadBase(LPnt[0].m_Pos, LPnt[1].m_Pos, LPnt[2].m_Pos, LPnt[3].m_Pos, EltBase.State.Constructed);
            // An existing quad found here is drawn on top only after the context and morph are set
            // up.
            EltBase tarTri = m_LvInst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt,false);

            List<Vector2> LPnt2 = new List<Vector2>();
            List<Vector2> LPntTemp = _elt.GetPntShape();
            for (int i = 0; i < LPntTemp.Count; ++i)
            {
                Vector3 pos = GUIUtil.V2RealToV3Cam(LPntTemp[i]);
                LPnt2.Add(new Vector2(pos.x, pos.y));
            }

            EltShapeBase eltShapeTar = (EltShapeBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt);

            if (eltShapeTar == null)
            {
                CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { _elt });
                List<EltBase> LTemp = new List<EltBase>();
                for (int i = 0; i < LPnt.Count; ++i)
                {
                    LTemp.Add(LPnt[i]);
                }
                HpMgr.NotifyRuleExecuted("QuadBase_Points", LTemp, _elt);
            }
            else
            {
                if (!EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext,new EltBase[]{eltShapeTar} ))
                {
                    CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { eltShapeTar });
                }
            }
            // As for triangles, only the most recent touch pen morphs into the outline.
            if (TouchPenMgr.Instance.m_LTouchPen.Count >= 1)
            {
                TouchPen _touchPen = TouchPenMgr.Instance.m_LTouchPen[TouchPenMgr.Instance.m_LTouchPen.Count - 1];
                _touchPen.m_Morpher.InitMorph(_touchPen.m_LPointHistory, LPnt2, _elt);
            }

            if (tarTri != null)
            {
                LvInst.m_Inst.m_ELtGraphMgr.DrawOnTop(tarTri);
            }
        }
    }






    /// <summary>
    /// Finds corner candidates in a stroke and turns them into distinct existing points. Index 0 is
    /// always a candidate. At each index, the average over 4 samples on each side is compared with
    /// averages shifted by 1, 3 and 6. If both the near and far directions differ from the
    /// immediate one by more than 3 (as measured by MathUtil.GetAngle), the index is a candidate.
    /// </summary>
    List<EltPoint> ExtractEltPntPos(List<Vector2> _lPnt, int _startindex = 0)
    {
        float snapDistance = 100f;

        List<EltPoint> LPnt = new List<EltPoint>();

        List<int> LIndex = new List<int>();

        if (m_LPntDebug == null)
            m_LPntDebug = new List<Vector2>();

        LIndex.Add(0);

        int movingindex = 10;
        if (_startindex >= 10)
            movingindex = _startindex;


        int step = 4;
        // The loop stops 15 samples before the end so that the widest window, i+6+4, stays inside
        // the list. Starting at 10 keeps i-4 at 6 or more. Example: 30 samples scan indexes 10 to
        // 14.
        for ( ; movingindex < _lPnt.Count - 15; ++movingindex)
        {
            Vector2 _moy = GeometryUtil.GetAverage(_lPnt, movingindex - step, movingindex + step);

            Vector2 _dirNow   = _moy - GeometryUtil.GetAverage(_lPnt, movingindex + 1 - step, movingindex + 1 + step);
            Vector2 _dirNear = _moy - GeometryUtil.GetAverage(_lPnt, movingindex + 3 - step, movingindex + 3 + step);
            Vector2 _dirFar  = _moy - GeometryUtil.GetAverage(_lPnt, movingindex + 6 - step, movingindex + 6 + step);

            float angleNear  = MathUtil.GetAngle(_dirNow, _dirNear, true);
            float angleFar   = MathUtil.GetAngle(_dirNow, _dirFar, true);

            if (Mathf.Abs(angleNear) > 3 && Mathf.Abs(angleFar) > 3)
            {
                LIndex.Add(movingindex);
            }

        }

        // Each candidate snaps to an existing point within 100 units divided by zoom. Duplicates
        // are skipped, so several candidates near one corner become one point.
        for (int i = 0; i < LIndex.Count; ++i )
        {
            // The debug list is not cleared here, so it gathers candidates from every call in the
            // current drag.
            m_LPntDebug.Add(_lPnt[LIndex[i]]);
            EltPoint snapPnt = m_LvInst.m_SnapMgr.GetSnapPoint(_lPnt[LIndex[i]], snapDistance / GUIUtil.m_ZoomFactor, SnapMgr.AcceptSnap.NoTarget);
            if (snapPnt != null && !LPnt.Contains(snapPnt))
                LPnt.Add(snapPnt);
        }
        // Same aligned-middle-point removal, with wrap-around, as for stoned points.
        if (LPnt.Count >= 3)
        {
            for (int i = 0; i < LPnt.Count - 2; ++i)
            {
                if (EltFunc.PointsAreAligned_LL(LPnt[i].m_Pos, LPnt[i + 1].m_Pos, LPnt[i + 2].m_Pos))
                {
                    LPnt.RemoveAt(i + 1);
                    --i;
                }
            }
            if (LPnt.Count >= 3 && EltFunc.PointsAreAligned_LL(LPnt[LPnt.Count - 2].m_Pos, LPnt[LPnt.Count - 1].m_Pos, LPnt[0].m_Pos))
            {
                LPnt.RemoveAt(LPnt.Count - 1);
            }
            if (LPnt.Count >= 3 && EltFunc.PointsAreAligned_LL(LPnt[LPnt.Count - 1].m_Pos, LPnt[0].m_Pos, LPnt[1].m_Pos))
            {
                LPnt.RemoveAt(0);
            }
        }

        return LPnt;
    }









    /// <summary>
    /// Sets every full element in the graph to Starter. It is used by the debug buttons before the
    /// chosen candidate's elements are marked as targets.
    /// </summary>
    void AllStarter()
    {
        List<EltBase> LShape = m_LvInst.m_ELtGraphMgr.GetFullElements(true);
        for (int i = 0; i < LShape.Count; ++i)
        {
            LShape[i].SetState(EltBase.State.Starter, true);
        }
    }

    /// <summary>
    /// Lines are looked up with the line search, which can return several matches, and every match
    /// is marked. Other elements are resolved to a single match.
    /// </summary>
    void ToTarget(EltBase _elt)
    {
        if (_elt is EltLineBase)
        {
            List<EltLineBase> lElt = m_LvInst.m_ELtGraphMgr.FindIfEltLineAlreadyExistAndGetEltLine(_elt as EltLineBase);
            if (lElt != null)
            {
                for (int i = 0; i < lElt.Count; ++i)
                {
                    lElt[i].SetState(EltBase.State.Target, true);
                }
            }
        }
        else
        {
            EltBase elt = m_LvInst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt, true);
            if (elt != null)
            {
                elt.SetState(EltBase.State.Target, true);
            }
        }
    }

    /// <summary>
    /// Drawn only while the static m_ShowDebugInfo is set. It shows one button per detected
    /// candidate, the stroke samples in cyan and the corner candidates in white.
    /// </summary>
    public void OnGUI()
    {
        if (m_ShowDebugInfo)
        {
            if (LShape != null)
            {
                for (int i = 0; i < LShape.Count; ++i)
                {
                    if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(10, 100 + i * 25, 100, 25)), i.ToString()))
                    {
                        AllStarter();

                        for (int j = 0; j < LShape[i].Count; ++j)
                        {
                            ToTarget(LShape[i][j]);
                        }
                    }
                }
            }

            if (m_LPnt != null)
            {
                for (int i = 0; i < m_LPnt.Count; ++i)
                {
                    DrawMgr.DrawPnt(GUIUtil.AdaptRealToScreen(m_LPnt[i]), 6, Color.cyan);
                }
            }

            if (m_LPntDebug != null)
            {
                for (int i = 0; i < m_LPntDebug.Count; ++i)
                {
                    DrawMgr.DrawPnt(GUIUtil.AdaptRealToScreen(m_LPntDebug[i]), 10, Color.white);
                }
            }
        }
    }



    /// <summary>
    /// Removes the middle point of each aligned triple, without the wrap-around tests used
    /// elsewhere.
    /// </summary>
    private void ElimenatePnts(ref List<EltPoint> _lpnt)
    {
        for (int i = 0; i < _lpnt.Count - 2; ++i)
        {
            if (EltFunc.PointsAreAligned_LL(_lpnt[i].m_Pos, _lpnt[i + 1].m_Pos, _lpnt[i + 2].m_Pos))
            {
                _lpnt.RemoveAt(i + 1);
                --i;
            }
        }
    }

    /// <summary>
    /// Static, so it switches debug drawing for every instance at once.
    /// </summary>
    public static bool m_ShowDebugInfo = false;

    private LvInst m_LvInst = null;
    public MouseUtil m_Mouse = null;

    private List<Vector2> m_LPnt = null;
    /// <summary>
    /// These three collections are kept index-aligned by AddElt and Remove.
    /// </summary>
    private List<EltBase> m_LEltTemp = null;
    private Dictionary<EltBase, GameObject> m_LEltShapes = null;
    private List<float> m_LTimer = null;
    /// <summary>
    /// Candidates from the last detection; each inner list holds the elements of one shape.
    /// </summary>
    private List<List<EltBase> > LShape = null;
    private List<Vector2> m_LPntDebug = null;

    /// <summary>
    /// Static and public, so other code can stop the shape detection of the current drag.
    /// </summary>
    public static bool m_CancelDetection = false;

    /// <summary>
    /// Lifetime in seconds of a temporary shape mesh.
    /// </summary>
    private float m_Duration = 5f;

    private List<EltPoint> m_LPntStoned = new List<EltPoint>();
    private List<EltPoint> m_LPntHisto = new List<EltPoint>();




    /// <summary>
    /// Static, so any code can read whether a shape was made this frame.
    /// </summary>
    public static bool m_ShapeCreatedThisFrame = false;

    public static bool m_AllowPointEffect = false;

    public bool m_IsActive = true;

    /// <summary>
    /// Index in m_LPnt where the next CleanLPos call starts; it is reset to 0 at each DragStart.
    /// </summary>
    int m_CleanIndex = 0;
}
