/*
 * Builds an equilateral triangle from three equal lengths that the user picks with three clicks.
 * Each click-up snaps to a line segment within 20 units and looks up its EltLength. The first pick
 * may be any length, but the second and third must pass IsValidLength against the earlier picks.
 * Picked lengths are flagged m_IsSelected for highlighting until ExecuteRule or Abort clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RlLengthToEquil : RlBase
{
    public RlLengthToEquil()
    {
        m_Name = "Length To Equil";
    }
    /// <summary>
    /// The three picked lengths, filled in click order and read by IsValidLength, ExecuteRule,
    /// Abort and OnGUI.
    /// </summary>
    public EltLength m_EltLen1 = null;
    public EltLength m_EltLen2 = null;
    public EltLength m_EltLen3 = null;

    public override void UpdateMouse()
    {
        base.UpdateMouse();

        if (RlMgr.m_MouseUtil.m_DoEmit)
        {
            switch (m_State)
            {
                case State.Started:
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
                    {
                        EltLineSegment _SegSnaped = (EltLineSegment)LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, new string[1] { "EltLineSegment" });
                        if (_SegSnaped != null)
                        {
                            // A segment without a registered length is ignored, and the state
                            // stays unchanged so the user can click again.
                            EltLength _Len = LvInst.GetEltLengthMgr().FindSegmentLength(_SegSnaped);
                            if (_Len!=null)
                            {
                                m_EltLen1 = _Len;
                                m_EltLen1.m_IsSelected = true;
                                SetState(State.Clic1Done, _SegSnaped);
                            }
                        }
                        
                    }
                    break;
                case State.Clic1Done:
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
                    {
                        EltLineSegment _SegSnaped = (EltLineSegment)LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, new string[1] { "EltLineSegment" });

                        if (_SegSnaped != null)
                        {
                            EltLength _Len = LvInst.GetEltLengthMgr().FindSegmentLength(_SegSnaped);

                            // IsValidLength runs while the state is still Clic1Done, so the second
                            // pick is checked against the first pick alone.
                            if (_Len != null && IsValidLength(_Len))
                            {
                                m_EltLen2 = _Len;
                                m_EltLen2.m_IsSelected = true;
                                SetState(State.Clic2Done, _SegSnaped);
                            }
                        }
                    }
                    break;
                
                case State.Clic2Done:
                    {
                        if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
                        {
                            EltLineSegment _SegSnaped = (EltLineSegment)LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, new string[1] { "EltLineSegment" });

                            if (_SegSnaped != null)
                            {
                                EltLength _Len = LvInst.GetEltLengthMgr().FindSegmentLength(_SegSnaped);

                                if (_Len != null && IsValidLength(_Len))
                                {
                                    m_EltLen3 = _Len;
                                    m_EltLen3.m_IsSelected = true;
                                    SetState(State.JustFinished, _SegSnaped);
                                    // SetState comes first, so m_LEltClicked holds three segments
                                    // when ExecuteRule checks its count.
                                    ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    } // End Update


    private bool IsValidLength(EltLength _Length)
    {
        switch (m_State)
        {
            case State.Started:
                return true;

            case State.Clic1Done:

                // A valid second pick has the same length as the first, is not the same segment,
                // and is adjacent to it.
                return m_EltLen1.IsSameLength(_Length)==true && 
                        EltFunc.AreTwoVectorAtSamePlace(m_EltLen1.m_P1, m_EltLen1.m_P2,_Length.m_P1,_Length.m_P2)==false &&
                        EltFunc.IsSegmentAdjacent(m_EltLen1.m_P1, m_EltLen1.m_P2, _Length.m_P1, _Length.m_P2);


            case State.Clic2Done:

                // A valid third pick must meet the same three conditions against both earlier
                // picks, so the three sides are equal, distinct and pairwise adjacent.
                return m_EltLen1.IsSameLength(_Length) == true &&
                        m_EltLen2.IsSameLength(_Length) == true &&
                        EltFunc.AreTwoVectorAtSamePlace(m_EltLen1.m_P1, m_EltLen1.m_P2, _Length.m_P1, _Length.m_P2) == false &&
                        EltFunc.AreTwoVectorAtSamePlace(m_EltLen2.m_P1, m_EltLen2.m_P2, _Length.m_P1, _Length.m_P2) == false &&
                        EltFunc.IsSegmentAdjacent(m_EltLen1.m_P1, m_EltLen1.m_P2, _Length.m_P1, _Length.m_P2) == true &&
                        EltFunc.IsSegmentAdjacent(m_EltLen2.m_P1, m_EltLen2.m_P2, _Length.m_P1, _Length.m_P2) ;

            default:
                return false;
        }
    }
    
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        if (_lEltB.Count == 3)
        {
            // The first length gives two corners, a and b. The third corner is the first endpoint
            // of length 2 or length 3 that lies at neither a nor b.
            Vector2 a = new Vector2(m_EltLen1.m_P1.x, m_EltLen1.m_P1.y);
            Vector2 b = new Vector2(m_EltLen1.m_P2.x, m_EltLen1.m_P2.y);

            Vector2 c = new Vector2(m_EltLen2.m_P1.x, m_EltLen2.m_P1.y);
            // For example, with a = (0,0), b = (10,0) and length 2 running from (10,0) to
            // (5,8.66), c starts at b and is moved to (5,8.66), which passes the next checks and
            // is kept.
            if (EltFunc.IsSamePlace(c, b) || EltFunc.IsSamePlace(c, a))            
                c = new Vector2(m_EltLen2.m_P2.x, m_EltLen2.m_P2.y);
            if (EltFunc.IsSamePlace(c, b) || EltFunc.IsSamePlace(c, a))            
                c = new Vector2(m_EltLen3.m_P1.x, m_EltLen3.m_P1.y);
            if (EltFunc.IsSamePlace(c, b) || EltFunc.IsSamePlace(c, a))            
                c = new Vector2(m_EltLen3.m_P2.x, m_EltLen3.m_P2.y);

            EltShapeTriEquil _TriEq = new EltShapeTriEquil(a, b, c, EltBase.State.Constructed);
            _graph.AddElt(_TriEq, 0, null, true, true);
            m_EltLen1.m_IsSelected = false;
            m_EltLen2.m_IsSelected = false;
            m_EltLen3.m_IsSelected = false;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Clears the highlight flags before dropping the references, so abandoned picks do not stay
    /// drawn as selected.
    /// </summary>
    public override void Abort()
    {
        base.Abort();
        if (m_EltLen1 != null)
        {
            m_EltLen1.m_IsSelected = false;
        }
        if (m_EltLen2 != null)
        {
            m_EltLen2.m_IsSelected = false;
        }
        if (m_EltLen3 != null)
        {
            m_EltLen3.m_IsSelected = false;
        }
        m_EltLen1 = m_EltLen3 = m_EltLen2 = null;

    }
    /// <summary>
    /// Picked lengths are highlighted as translucent red segments at twice the base width. Once the
    /// third pick completes the rule, no highlight is drawn.
    /// </summary>
    public override void OnGUI()
    {
        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                {
                    DrawMgr.DrawSegment(m_EltLen1.m_P1, m_EltLen1.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);

                }
                break;
            case State.Clic2Done:
                {
                    DrawMgr.DrawSegment(m_EltLen1.m_P1, m_EltLen1.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                    DrawMgr.DrawSegment(m_EltLen2.m_P1, m_EltLen2.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                }
                break;
        }
    }    

}
