/*
 * Two-click rule that builds the pair of opposite angles where two lines cross. UpdateMouse takes
 * the snapped line on the first click or drag start. On the second release or drag end it accepts
 * only a line not parallel to the first, then runs ExecuteRule. ExecuteRule intersects the lines
 * and adds two constructed angles: one along the far endpoints' directions and one along their
 * reverses. OnGUI highlights the first picked line.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlAngleOpposite : RlBase
{
    public RlAngleOpposite()
    {
        m_Name = "Opposite Angles";
    }

    public override void UpdateMouse()
    {
        base.UpdateMouse();

        // Only emitted mouse events advance the state; other frames just update the mouse position
        // in the base class.
        if (RlMgr.m_MouseUtil.m_DoEmit)
        {
            switch (m_State)
            {
                case State.Started:
                    if ( ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp  ) ||
                         ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart ) )
                    {
                        // The pick is whatever element the snap manager has locked. Anything that
                        // is not a line is ignored, and the state stays Started.
                        EltBase eltfound = LvInst.GetSnapMgr().m_EltLocked;
                        if (eltfound is EltLineBase)
                        {
                           SetState(State.Clic1Done, eltfound);
                        }
                    }
                    break;
                case State.Clic1Done:
                    if ( ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ) ||
                         ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd) )
                    {
                        EltBase eltfound = LvInst.GetSnapMgr().m_EltLocked;
                        if (eltfound is EltLineBase)
                        {
                            EltLineBase eltline = (eltfound as EltLineBase);
                            if (IsValidLine(eltline))
                            {
                                SetState(State.JustFinished, eltfound);
                                // m_LEltClicked is passed as is. After SetState appended the
                                // second line it holds both lines, which matches ExecuteRule's
                                // required count of two.
                                ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                            }
                        }
                    }
                    break;
            }
        }
    }

    private  bool IsValidLine(EltLineBase _Line)
    {
        // Requires a first line already picked, and rejects a second line parallel to it, since
        // parallel lines have no crossing to build angles at.
        return ((m_LEltClicked.Count > 0) &&(!EltFunc.AreLinesParallel(m_LEltClicked[0] as EltLineBase, _Line)));
    }

    public override  bool  ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB)
    {
        // Anything but exactly two lines builds nothing and returns false.
        if( (_lEltB.Count == 2)&&(_lEltB[0] is EltLineBase)&& (_lEltB[1] is EltLineBase) )
        {
            EltLineBase eltlinefrom = (EltLineBase)_lEltB[0];
            EltLineBase eltlineto   = (EltLineBase)_lEltB[1];

            Vector2 intersection = Vector2.zero ;
            EltFunc.IntersectLineLine(ref intersection,eltlinefrom.m_P1,eltlinefrom.m_P2,eltlineto.m_P1  ,eltlineto.m_P2  )  ;

            Vector2 A = eltlinefrom.m_P1;
            // The endpoint farther from the crossing is kept, so the direction stays defined when
            // one endpoint lies on it. For example, with the crossing at (0,0), P1 at (1,0) and P2
            // at (-3,0), A becomes P2.
            if ((intersection - A).magnitude < (intersection - eltlinefrom.m_P2).magnitude)
            {
                A = eltlinefrom.m_P2;
            }

            Vector2 B = eltlineto.m_P1;
            if ((intersection - B).magnitude < (intersection - eltlineto.m_P2).magnitude)
            {
                B = eltlineto.m_P2;
            }

            Vector2 va = (A - intersection).normalized;
            Vector2 vb = (B - intersection).normalized;
            EltAngleBase angle = new EltAngleBase(intersection, va, vb, (EltBase.State.Constructed));
            _graph.AddElt(angle, 0, null, true, false);

            // Reversing both directions gives the vertically opposite angle at the same vertex.
            va = (intersection - A).normalized;
            vb = (intersection - B).normalized;
            EltAngleBase angle2 = new EltAngleBase(intersection, va, vb, (EltBase.State.Constructed));
            _graph.AddElt(angle2, 0, null, true, false);

            return true ;
        }
        return false ;
    }

    public override void OnGUI()
    {
        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                // The picked line is drawn at twice the base width in translucent red.
                EltLineBase ClickedLine = m_LEltClicked[0] as EltLineBase;
                DrawMgr.DrawLine(ClickedLine.m_P1, ClickedLine.m_P2, EltBase.m_BaseWidth * 2.0f, new Color(1.0f, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                break;
            case State.Clic2Done:
                EltLineBase ClickedLine1 = m_LEltClicked[0] as EltLineBase;
                EltLineBase ClickedLine2 = m_LEltClicked[1] as EltLineBase;
                DrawMgr.DrawLine(ClickedLine1.m_P1, ClickedLine1.m_P2, EltBase.m_BaseWidth * 2.0f, new Color(1.0f, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                DrawMgr.DrawLine(ClickedLine2.m_P1, ClickedLine2.m_P2, EltBase.m_BaseWidth * 2.0f, new Color(1.0f, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
                break;
        }
    }

   
}
