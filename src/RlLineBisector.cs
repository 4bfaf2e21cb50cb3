/*
 * Builds the bisector of two crossing lines as a half-line. A click-up or drag start takes the
 * snap manager's locked line-type element as the first line. A click-up or drag end on a line that
 * is not parallel to it completes the pick and runs ExecuteRule. m_P2 follows the mouse on every
 * update until the second snap position overwrites it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RlLineBisector : RlBase
{
    public EltLineBase m_Line1 = null;
    public EltLineBase m_Line2 = null;
    /// <summary>
    /// Holds the last bisector created, which OnGUI reads for the flash.
    /// </summary>
    public EltLineHalf m_BisLine = null;

    public Vector2 m_P1;
    public Vector2 m_P2;
    public RlLineBisector()
    {
        m_Name = "Bisector";
    }
    public override void UpdateMouse()
    {
        base.UpdateMouse();
        m_P2 = m_MousePosition;
        if (RlMgr.m_MouseUtil.m_DoEmit)
        {
            switch (m_State)
            {
                case State.Started:
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
                    {
                        EltBase _Elt = LvInst.GetSnapMgr().m_EltLocked;
                        if (_Elt is EltLineBase )
                        {
                            m_P1 = LvInst.GetSnapMgr().m_SnapedPos;
                            m_Line1 = _Elt as EltLineBase;
                            SetState(State.Clic1Done, _Elt);
                        }
                    }
                    break;
                case State.Clic1Done:
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
                    {
                        EltBase _Elt = LvInst.GetSnapMgr().m_EltLocked;
                        if (_Elt is EltLineBase)
                        {
                            EltLineBase _Line = _Elt as EltLineBase;

                            if (IsValidLine(_Line))
                            {
                                m_P2 = LvInst.GetSnapMgr().m_SnapedPos;
                                m_Line2 = _Line;
                                SetState(State.JustFinished, _Elt);
                                ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                            }
                        }                        
                    }
                    break;
                default:
                    break;
            }
        }
    }

    bool IsValidLine(EltLineBase _Line)
    {
        // Parallel lines have no intersection, so a bisector origin could not be found.
        return EltFunc.AreLinesParallel(m_Line1, _Line) == false;
    }
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        if (_lEltB.Count == 2 && _lEltB[0] is EltLineBase && _lEltB[1] is EltLineBase)
        {
            EltLineBase _Line1 = (EltLineBase)_lEltB[0];
            EltLineBase _Line2 = (EltLineBase)_lEltB[1];

            // Intersection of the two lines => origin of the bisector
            Vector2 _Center = Vector2.zero;
            Vector2 _BisPnt = Vector2.zero;
            EltFunc.IntersectLineLine(ref _Center, _Line1.m_P1, _Line1.m_P2, _Line2.m_P1, _Line2.m_P2);

            // On each line, take the end that is the farthest from the intersection
            Vector2 L1Point_to_take = _Line1.m_P1;
            // The endpoint farther from the intersection gives each line's direction away from the
            // crossing, and this decides which of the two angle bisectors is produced.
            if ((_Center - L1Point_to_take).magnitude < (_Center - _Line1.m_P2).magnitude)
            {
                L1Point_to_take = _Line1.m_P2;
            }

            Vector2 L2Point_to_take = _Line2.m_P1;
            if ((_Center - L2Point_to_take).magnitude < (_Center - _Line2.m_P2).magnitude)
            {
                L2Point_to_take = _Line2.m_P2;
            }

            // The sum of the two unit vectors gives the direction of the bisector
            Vector2 _VecL1 = (L1Point_to_take - _Center).normalized;
            Vector2 _VecL2 = (L2Point_to_take - _Center).normalized;
            // Two unit vectors add up to the diagonal of a rhombus, which splits their angle
            // evenly. For example, with lines (0,0)-(10,0) and (0,0)-(0,5), the vectors (1,0) and
            // (0,1) give (1,1), a 45° half-line from the origin.
            _BisPnt = _Center + _VecL1 + _VecL2;

            m_BisLine = new EltLineHalf(_Center, _BisPnt, EltBase.State.Constructed);
            _graph.AddElt(m_BisLine, 0, null, true, true);
            return true;
        }
        return false;
    }

    public override void OnGUI()
    {
        // Seconds since the last state change, used to shrink the flash.
        float _PastTime = Time.time - m_LastChangeTime;

        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                DrawMgr.DrawLine(m_Line1.m_P1, m_Line1.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                break;
            case State.Clic2Done:
                {
                    DrawMgr.DrawLine(m_Line1.m_P1, m_Line1.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                    DrawMgr.DrawLine(m_Line2.m_P1, m_Line2.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);

                    
                    if (_PastTime < 0.3f)
                    {
                        // The bisector flash narrows from 12 to 0 over 0.3 s. For example, at 0.1
                        // s the width is (0.3 - 0.1) * 40 = 8.
                        DrawMgr.DrawHalfLine(m_BisLine.m_P1, m_BisLine.m_P2 , (0.3f - _PastTime) *40, Color.white, DrawMgr.AdaptMode.AdaptWidth);
                    }                    
                }
                break;
        }
    }
}
