/*
 * Builds an equilateral triangle from just two picked points, and serves as the base for the
 * isosceles and right-angle tools. Its UpdateMouse replaces RlTriangle's: once a second point
 * distinct from P1 is chosen, it computes the apex at the current pointer, hands that apex to
 * SetState as the finishing element and runs ExecuteRule, all in the same call. ExecuteRule
 * extends RlTriangle's, and m_MiddlePt is shared state refreshed by each ComputeTriangleTop
 * override.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlTriEquil : RlTriangle
{
    /// <summary>
    /// The point from ComputeMiddle on P1 and P2, stored on every apex computation.
    /// </summary>
    protected Vector2 m_MiddlePt;
    public RlTriEquil()
    {
        m_Name = "Equilateral Triangle";
    }

    protected override void ComputeTriangleTop(Vector2 _RefPos)
    {
        Vector2 ptToSym = new Vector2();
        Vector2 otherPt = new Vector2();

        EltFunc.ComputeMediatrice(ref ptToSym, ref otherPt, m_P1, m_P2);

        m_MiddlePt = EltFunc.ComputeMiddle(m_P1, m_P2);
        // Squared height by Pythagoras: with P1 (0,0), P2 (2,0) and a middle point of (1,0), d = 4
        // - 1 = 3, so the apex sits √3 ≈ 1.73 away, the height of an equilateral triangle of side
        // 2.
        float d = Vector2.SqrMagnitude((m_P2 - m_P1)) - Vector2.SqrMagnitude(m_MiddlePt - m_P1);
        // The apex always goes in the otherPt - ptToSym direction, whatever the pointer position.
        m_P3 = m_MiddlePt + (otherPt - ptToSym).normalized * Mathf.Sqrt(d);
    }

    public override void UpdateMouse()
    {
        // Reads the pointer directly instead of calling RlTriangle.UpdateMouse, so no apex preview
        // runs before the switch.
        m_MousePosition = RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos;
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
                            // A drag from P1 ends on P2, so its end is read at the pointer; a click
                            // is read at the press position.
                            EltPoint refe = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd ? m_MousePosition : RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 60f);
                            if (refe != null)
                            {
                                if (refe.m_Pos != m_P1)
                                {
                                    m_P2 = refe.m_Pos;
                                    // Clic2Done is set with P2's point before the apex is computed
                                    // from both base points, and the finish follows at once, so
                                    // there is no third pick.
                                    SetState(State.Clic2Done, refe);
                                    ComputeTriangleTop(m_MousePosition);
                                    // The computed apex becomes a new EltPoint, passed to SetState
                                    // in place of a third clicked point.
                                    EltPoint eLast = new EltPoint(m_P3, EltBase.State.Constructed);
                                    SetState(State.JustFinished, eLast);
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
        // RlTriangle.ExecuteRule checks for three EltPoints, re-runs ComputeTriangleTop on the
        // third point and adds its own segments, apex and draw series; this part runs only after
        // that succeeds.
        if (base.ExecuteRule(_graph, _lEltB))
        {
            // These sides are collected first and added to the graph only after their ActionSerie
            // is queued.
            List<EltBase> lSegments = new List<EltBase>();
            EltLineSegment elt1 = new EltLineSegment(m_P1, m_P2, EltBase.State.Constructed);
            elt1.m_DrawElt = false;
            EltLineSegment elt2 = new EltLineSegment(m_P2, m_P3, EltBase.State.Constructed);
            elt2.m_DrawElt = false;
            EltLineSegment elt3 = new EltLineSegment(m_P3, m_P1, EltBase.State.Constructed);
            elt3.m_DrawElt = false;
            lSegments.Add(elt1);
            lSegments.Add(elt2);
            lSegments.Add(elt3);

            ActionSerie actS = new ActionSerie();
            ActionDrawLine actL1 = new ActionDrawLine(elt1);
            ActionDrawLine actL2 = new ActionDrawLine(elt2);
            ActionDrawLine actL3 = new ActionDrawLine(elt3);
            actS.AddAction(actL1);
            actS.AddAction(actL2);
            actS.AddAction(actL3);
            LvInst.m_Inst.m_ActMgr.Add(actS);

            foreach (EltBase el in lSegments)
            {
                _graph.AddElt(el);
            }

            // Return 
            return true;
        }
        return false;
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
                if (t < 0.3f)
                    DrawMgr.DrawPnt(m_P1, (0.3f - t) * 40, Color.white);
                else
                {
                    DrawElt(m_P1, m_MousePosition, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                }
                break;
            // The preview shows the triangle with its apex marker flashing for the first 0.3 s.
            case State.Clic2Done:
                if (t < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P3, (0.3f - t) * 40, Color.white);
                }

                DrawElt(m_P1, m_P2, m_P3, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                break;
        }
    }
}
