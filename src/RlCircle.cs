/*
 * Two-point rule that builds a circle from a center point and a point on it. UpdateMouse takes a
 * snapped point as the center on the first click or drag start. On a release or drag end it takes
 * a second, distinct snapped point and calls ExecuteRule with a copy of the picks. ExecuteRule
 * replaces the pick list with its input and adds a constructed circle to the graph. OnGUI shows a
 * shrinking dot after a click and then a preview circle.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlCircle : RlBase
{
    public Vector2 m_P1;
    public Vector2 m_P2;

    public RlCircle()
    {
        m_Name = "Circle";
    }

    public override void UpdateMouse()
    {
        base.UpdateMouse();
        // The preview radius follows the raw mouse each frame, unless a DragMove frame replaces it
        // with a snapped point.
        m_P2 = m_MousePosition ;
        if (RlMgr.m_MouseUtil.m_DoEmit)
        {
            switch (m_State)
            {
                case State.Started:
                    EltPoint p;
                    if ( ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp  )||
                        ( RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart )  )
                    {
                        if ((p = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos)) != null)
                        {
                            m_P1 = p.m_Pos ;
                            SetState(State.Clic1Done , p);
                        }
                    }
                    break;
                case State.Clic1Done:
                    if ((RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp) ||
                        (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd))
                    {
                        if ( ((p = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos)) != null)
                            && (p.m_Pos != m_P1))
                        {
                            m_P2 = p.m_Pos;
                            SetState(State.JustFinished, p);
                            // A copy is passed because ExecuteRule clears m_LEltClicked before
                            // refilling it from its argument; passing the list itself would empty
                            // it first.
                            ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, new List<EltBase>(m_LEltClicked));
                        }
                    }
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
                    {
                        if (((p = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos)) != null)
                            && (p.m_Pos != m_P1))
                        {
                            m_P2 = p.m_Pos;
                        }
                    }
                    break;
            }
        }
        // Clic2Done falls back to Started 0.3 s after it was entered.
        if (m_State == State.Clic2Done)
            if (Time.time > m_LastChangeTime + 0.3f)
                SetState(State.Started);
    }

    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        if( (_lEltB.Count == 2)&&(_lEltB[0] is EltPoint)&& (_lEltB[1] is EltPoint) )
        {
            // Creates the pick list if Start has not run.
            if (m_LEltClicked == null)
            {
                m_LEltClicked = new List<EltBase>();
            }
            m_LEltClicked.Clear();
            m_LEltClicked.AddRange( _lEltB);
            EltPoint Pta = (EltPoint)_lEltB[0];
            EltPoint Ptb = (EltPoint)_lEltB[1];

            EltCircle cercle = new EltCircle(Pta.m_Pos, Ptb.m_Pos, EltBase.State.Constructed);
            _graph.AddElt(cercle, 0, null, true, true);

            return true ;
        }
        return false ;
    }

    public override void OnGUI()
    {
        float deltaTime = Time.time - m_LastChangeTime;
        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                // For 0.3 s after the click the center is drawn as a shrinking dot: at 0.1 s its
                // size is (0.3 - 0.1) * 40 = 8. After that, a preview circle centered on m_P1 with
                // radius to m_P2 is drawn.
                if (deltaTime < 0.3f)
				{
					DrawMgr.DrawPnt(m_P1,(0.3f-deltaTime) * 40.0f,Color.white,DrawMgr.AdaptMode.AdaptWidth);
				}
				else
                	DrawMgr.DrawCircle(m_P1, Vector2.Distance(m_P1, m_P2), EltBase.m_BaseWidth+1.0f, new Color(1.0f, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth, 1.0f);
                break;
            case State.Clic2Done:
				if (deltaTime < 0.3f)
				{
					DrawMgr.DrawPnt(m_P2,(0.3f-deltaTime) * 40.0f,Color.white,DrawMgr.AdaptMode.AdaptWidth);
				}
                break;
        }
    }
}
