/*
 * Lets the user build a rectangle on two picked points, with a third pick setting its height, and
 * then commits it to the element graph. UpdateMouse moves m_State from Started through Clic1Done
 * and Clic2Done to JustFinished on emitted mouse events. Each pick is snapped to an EltPoint found
 * by IsValidPnt with a magnetism of 60. While Clic2Done holds, ComputeTop keeps m_P3 and m_P4
 * derived from P1, P2 and the pointer. OnGUI draws the live preview from these same fields, and
 * ExecuteRule turns three points into four segments, a corner point and a queued draw series.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlQuadRect : RlBase
{
    /// <summary>
    /// P1 and P2 are the picked side that ComputeTop builds on.
    /// </summary>
    public Vector2 m_P1;
    public Vector2 m_P2;
    /// <summary>
    /// P3 sits beside P2 and P4 beside P1, each offset by the same vector; outside Clic2Done and
    /// Clic3Done both simply follow the pointer.
    /// </summary>
    public Vector2 m_P3;
    public Vector2 m_P4;

    public RlQuadRect()
    {
        m_Name = "Rectangle";
    }

    public override void UpdateMouse()
    {
        // Every call first resets P3, P4 and the cached pointer to the current real position, so
        // in any state that skips ComputeTop the preview corners sit at the pointer.
        m_P3 = m_P4 = m_MousePosition = RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos;

        // The recompute runs before the switch, so the Clic2Done commit below and OnGUI both see
        // corners derived from this frame's pointer.
        if (m_State == State.Clic2Done || m_State == State.Clic3Done)
        {
            ComputeTop(m_MousePosition);
        }
        // Picks are handled only on frames where the mouse helper emits; on other frames only the
        // preview fields above change.
        if (RlMgr.m_MouseUtil.m_DoEmit)
            switch (m_State)
            {
                case State.Started:
                    {
                        // The first corner is looked up at the press position, so a drag that
                        // begins on a point selects it.
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
                        {
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 60f);
                            if (refe != null)
                            {
                                m_P1 = refe.m_Pos;
                                SetState(State.Clic1Done, refe);
                            }
                        }
                    }
                    break;
                case State.Clic1Done:
                    {
                        // DragMove is accepted as well, so sliding from P1 across another point
                        // picks P2 without releasing.
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
                        {
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos, 60f);
                            if (refe != null)
                            {
                                // Landing back on P1 is ignored during a drag, but on a click or
                                // release it cancels the shape.
                                if (refe.m_Pos != m_P1)
                                {
                                    m_P2 = refe.m_Pos;
                                    SetState(State.Clic2Done, refe);
                                }
                                else if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type != MouseUtil.Type.DragMove) Abort();
                            }
                        }

                    }
                    break;
                case State.Clic2Done:
                    {
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
                        {
                            float _Magnetism = 60f;
                            Vector2 newPt = Vector2.zero;
                            // The snapped point must exist and differ from P1 and P2; newPt serves
                            // only for this check, and the corner recorded is the computed m_P3.
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos, _Magnetism);
                            if (refe != null)
                            {
                                newPt = refe.m_Pos;

                                if (newPt != m_P1 && newPt != m_P2)
                                {
                                    // m_P3 here is the corner that ComputeTop placed at the top of
                                    // this call, not the pointer or the snapped point.
                                    m_LEltClicked.Add(new EltPoint(m_P3, EltBase.State.Constructed));

                                    SetState(State.JustFinished);

                                    // ExecuteRule builds only if m_LEltClicked holds exactly three
                                    // EltPoints.
                                    ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                                }
                                else Abort();
                            }
                        }
                    }
                    break;
            }
    }

    // Graph Computation
    // ***************************
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        // With any other count or element type, nothing is added and the method returns false.
        if (_lEltB.Count == 3 && _lEltB[0] is EltPoint && _lEltB[1] is EltPoint && _lEltB[2] is EltPoint)
        {
            EltPoint ap1 = (EltPoint)_lEltB[0];
            EltPoint ap2 = (EltPoint)_lEltB[1];
            EltPoint ap3 = (EltPoint)_lEltB[2];
            m_P1 = ap1.m_Pos;
            m_P2 = ap2.m_Pos;
            // The third point is not kept as a corner: it becomes ComputeTop's reference, which
            // rebuilds P3 and P4 from P1, P2 and its projected distance.
            m_P3 = m_P4 = ap3.m_Pos;
            ComputeTop(m_P3);
            // Segments
            EltLineSegment elt1 = new EltLineSegment(m_P1, m_P2, EltBase.State.Constructed);
            // Each side is added with m_DrawElt cleared, and the same four are wrapped below in
            // ActionDrawLine steps that run in perimeter order, P1-P2, P2-P3, P3-P4, P4-P1, inside
            // one ActionSerie.
            elt1.m_DrawElt = false;
            _graph.AddElt(elt1);
            EltLineSegment elt2 = new EltLineSegment(m_P2, m_P3, EltBase.State.Constructed);
            elt2.m_DrawElt = false;
            _graph.AddElt(elt2);
            EltLineSegment elt3 = new EltLineSegment(m_P3, m_P4, EltBase.State.Constructed);
            elt3.m_DrawElt = false;
            _graph.AddElt(elt3);
            EltLineSegment elt4 = new EltLineSegment(m_P4, m_P1, EltBase.State.Constructed);
            elt4.m_DrawElt = false;
            _graph.AddElt(elt4);
            // Point
            EltPoint p4 = new EltPoint(m_P4, EltBase.State.Constructed);
            _graph.AddElt(p4);
            // Actions
            ActionSerie actS = new ActionSerie();
            ActionDrawLine actL1 = new ActionDrawLine(elt1);
            ActionDrawLine actL2 = new ActionDrawLine(elt2);
            ActionDrawLine actL3 = new ActionDrawLine(elt3);
            ActionDrawLine actL4 = new ActionDrawLine(elt4);
            actS.AddAction(actL1);
            actS.AddAction(actL2);
            actS.AddAction(actL3);
            actS.AddAction(actL4);
            LvInst.m_Inst.m_ActMgr.Add(actS);

            // Return 
            return true;
        }
        return false;
    }

    // Draw Primitives
    public virtual void DrawElt(Vector2 _P1, Vector2 _P2, float _Width, Color col)
    {
        DrawMgr.DrawSegment(_P1, _P2, _Width, col);
    }

    /// <summary>
    /// Draws the closed outline P1 to P2 to P3 to P4 and back to P1.
    /// </summary>
    public virtual void DrawElt(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, float _Width, Color col)
    {
        DrawMgr.DrawSegment(_P1, _P2, _Width, col);
        DrawMgr.DrawSegment(_P2, _P3, _Width, col);
        DrawMgr.DrawSegment(_P3, _P4, _Width, col);
        DrawMgr.DrawSegment(_P4, _P1, _Width, col);
    }
    // Interface
    // ***************************
    public override void OnGUI()
    {
        // Seconds since m_LastChangeTime; the first 0.3 s after a change drive the flash markers.
        float t = Time.time - m_LastChangeTime;
        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                // The marker size (0.3 - t) * 40 starts at 12 and shrinks to 0 at 0.3 s, for
                // example 6 at 0.15 s; the line from P1 to the pointer appears only after that.
                if (t < 0.3f)
                    DrawMgr.DrawPnt(m_P1, (0.3f - t) * 40, Color.white);
                else
                {
                    DrawElt(m_P1, m_MousePosition, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                }
                break;
            case State.Clic2Done:
                if (t < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P3, (0.3f - t) * 40, Color.white);
                    DrawMgr.DrawPnt(m_P4, (0.3f - t) * 40, Color.white);
                }
                // Unlike Clic1Done, the preview quad is drawn during the flash as well, in
                // translucent red at twice the base width.
                DrawElt(m_P1, m_P2, m_P3, m_P4, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                break;
            case State.Clic3Done:
                if (t < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P3, (0.3f - t) * 40, Color.white);
                    DrawMgr.DrawPnt(m_P4, (0.3f - t) * 40, Color.white);
                }
                DrawElt(m_P1, m_P2, m_P3, m_P4, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                break;
        }
    }

    /// <summary>
    /// Places P4 and P3 as P1 and P2 moved by the same vector along normalized perp, so the far
    /// side stays parallel to P1–P2 at a height set by _RefPos.
    /// </summary>
    protected virtual void ComputeTop(Vector2 _RefPos)
    {
        Vector2 ptToSym = new Vector2();
        Vector2 otherPt = new Vector2();
        EltFunc.ComputeMediatrice(ref ptToSym, ref otherPt, m_P1, m_P2);

        Vector2 perp = EltFunc.ComputePerpendicular(m_P1, m_P2);
        Vector2 middlePt = EltFunc.ComputeMiddle(m_P1, m_P2);
        Vector2 proj = EltFunc.PntProjectedOnLine(_RefPos, ptToSym, otherPt);
        // norm is the squared distance from middlePt to the projection of _RefPos on the line
        // through ptToSym and otherPt; for example, a projection 5 units away gives norm 25 and
        // both corners move 5 units.
        float norm = Vector2.SqrMagnitude((proj - middlePt));
        // When the dot of ptToSym - otherPt with the pointer's offset from middlePt exceeds 1, the
        // corners go along -perp; otherwise, including a pointer level with middlePt, they go
        // along +perp.
        if (Vector2.Dot(ptToSym - otherPt, _RefPos - middlePt) > 1)
        {
            m_P4 = m_P1 - perp.normalized * Mathf.Sqrt(norm);
            m_P3 = m_P2 - perp.normalized * Mathf.Sqrt(norm);
        }
        else
        {
            m_P4 = m_P1 + perp.normalized * Mathf.Sqrt(norm);
            m_P3 = m_P2 + perp.normalized * Mathf.Sqrt(norm);
        }
    }
}
