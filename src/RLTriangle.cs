/*
 * Lets the user draw a free triangle by picking three points in turn, then adds its sides and apex
 * to the element graph. UpdateMouse moves m_State from Started to Clic1Done to Clic2Done on
 * emitted mouse events, snapping each pick through IsValidPnt with a magnetism of 60 and refusing
 * any pick that repeats an earlier vertex. ComputeTriangleTop places m_P3 from a reference
 * position: here it copies that position, while the triangle subclasses override it to constrain
 * the apex. OnGUI previews the shape, and ExecuteRule builds the committed segments and queues
 * their drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlTriangle : RlBase
{
    /// <summary>
    /// Vertices in pick order; m_P3 is the apex that ComputeTriangleTop places.
    /// </summary>
    public Vector2 m_P1;
    public Vector2 m_P2;
    public Vector2 m_P3;

    public RlTriangle()
    {
        m_Name = "Triangle";
    }

    public override void UpdateMouse()
    {
        base.UpdateMouse();
        // While the third vertex is being picked, the apex follows the pointer so that OnGUI can
        // preview it.
        if (m_State == State.Clic2Done || m_State == State.Clic3Done)
        {
            ComputeTriangleTop(m_MousePosition);
        }
        if (RlMgr.m_MouseUtil.m_DoEmit)
            switch (m_State)
            {
                case State.Started:
                    {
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
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
                        {
                            // The end of a drag is looked up at the pointer, while a click or a
                            // drag in progress is looked up at the press position.
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd ? m_MousePosition : RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 60f);
                            if (refe != null)
                            {
                                // Picking P1 again during a drag is ignored; on a click or release
                                // it cancels the shape.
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
                        // P3 is reset to the pointer and passed through ComputeTriangleTop before
                        // any pick is checked, so the preview stays live even when no point is
                        // chosen.
                        m_P3 = m_MousePosition;
                        ComputeTriangleTop(m_MousePosition);
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
                        {
                            // For all three event types the lookup uses the press position, so a
                            // drag that starts on a valid point completes the triangle.
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 60f);
                            if (refe != null)
                            {
                                // The apex must differ from both base vertices; a repeat cancels
                                // unless it arrives as DragMove.
                                if (refe.m_Pos != m_P1 && refe.m_Pos != m_P2)
                                {
                                    // The apex is the snapped point itself, and the base
                                    // ComputeTriangleTop in ExecuteRule leaves it unchanged.
                                    m_P3 = refe.m_Pos;
                                    SetState(State.JustFinished, refe);

                                    ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                                }
                                else if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type != MouseUtil.Type.DragMove) Abort();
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
        // With anything other than exactly three EltPoints, nothing is added and the method
        // returns false.
        if (_lEltB.Count == 3 && _lEltB[0] is EltPoint && _lEltB[1] is EltPoint && _lEltB[2] is EltPoint)
        {
            EltPoint ap1 = (EltPoint)_lEltB[0];
            EltPoint ap2 = (EltPoint)_lEltB[1];
            EltPoint ap3 = (EltPoint)_lEltB[2];
            m_P1 = ap1.m_Pos;
            m_P2 = ap2.m_Pos;
            m_P3 = ap3.m_Pos;
            // Re-applies the apex rule to the third point, so an overriding ComputeTriangleTop
            // moves m_P3 before any side is built.
            ComputeTriangleTop(m_P3);

            // Segments
            EltLineSegment elt1 = new EltLineSegment(m_P1, m_P2, EltBase.State.Constructed);
            // Sides are added with m_DrawElt cleared, and the same three are queued below as
            // ActionDrawLine steps in one ActionSerie, in the order P1-P2, P2-P3, P3-P1.
            elt1.m_DrawElt = false;
            _graph.AddElt(elt1);
            EltLineSegment elt2 = new EltLineSegment(m_P2, m_P3, EltBase.State.Constructed);
            elt2.m_DrawElt = false;
            _graph.AddElt(elt2);
            EltLineSegment elt3 = new EltLineSegment(m_P3, m_P1, EltBase.State.Constructed);
            elt3.m_DrawElt = false;
            _graph.AddElt(elt3);

            // The apex is added as a new point at the final m_P3.
            EltPoint pTop = new EltPoint(m_P3, EltBase.State.Constructed);
            _graph.AddElt(pTop);

            // Actions
            ActionSerie actS = new ActionSerie();
            ActionDrawLine actL1 = new ActionDrawLine(elt1);
            ActionDrawLine actL2 = new ActionDrawLine(elt2);
            ActionDrawLine actL3 = new ActionDrawLine(elt3);
            actS.AddAction(actL1);
            actS.AddAction(actL2);
            actS.AddAction(actL3);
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
    /// Closed outline through the three vertices.
    /// </summary>
    public virtual void DrawElt(Vector2 _P1, Vector2 _P2, Vector2 _P3, float _Width, Color col)
    {
        DrawMgr.DrawSegment(_P1, _P2, _Width, col);
        DrawMgr.DrawSegment(_P2, _P3, _Width, col);
        DrawMgr.DrawSegment(_P3, _P1, _Width, col);
    }
    // Interface
    // ***************************
    public override void OnGUI()
    {
        float t = Time.time - m_LastChangeTime;
        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                // The marker size (0.3 - t) * 40 shrinks from 12 to 0; the edge from P1 to the
                // pointer is drawn only after the marker is gone.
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
                }
                // The preview triangle is shown during the flash as well, in translucent red at
                // twice the base width.
                DrawElt(m_P1, m_P2, m_P3, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                break;
            case State.Clic3Done:
                if (t < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P3, (0.3f - t) * 40, Color.white);
                }
                DrawElt(m_P1, m_P2, m_P3, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                break;
        }
    }

    /// <summary>
    /// Free apex: P3 is the reference position, unchanged.
    /// </summary>
    protected virtual void ComputeTriangleTop(Vector2 _RefPos)
    {
        m_P3 = _RefPos;
    }
}
