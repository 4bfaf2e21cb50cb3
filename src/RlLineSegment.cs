/*
 * Lets the user draw a segment between two existing points. Pressing on one point and releasing on
 * a different one, by click or drag, finishes the rule. The rule aborts when the release lands on
 * the same point. While dragging, P2 snaps to the hovered point for the preview. ExecuteRule adds
 * the segment to the element graph.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RlLineSegment : RlBase
{
	/// <summary>
	/// End of the preview; it follows the cursor or a hovered point.
	/// </summary>
	public Vector2 P2;
	
	public RlLineSegment()
	{
		m_Name = "Segment";
	}

	public override void UpdateMouse()
	{
		base.UpdateMouse ();
		P2 = m_MousePosition; 

		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch(m_State)
			{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					EltPoint pnt = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos,60);
					if(pnt != null)
					{
						SetState(State.Clic1Done,pnt);
					}
				}
				break;
			case State.Clic1Done:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
				{
					EltPoint pnt = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60);
					if(pnt != null)
					{
						if(pnt !=m_LEltClicked[0])
						{
							SetState(State.JustFinished,pnt);
							// A copy is passed because ExecuteRule clears m_LEltClicked and
							// refills it from its argument. Passing the same list would empty it
							// before the AddRange.
							ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr,new List<EltBase>(m_LEltClicked));
							P2 = pnt.m_Pos;
						
						}
						else
							Abort();
					}
				}
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove )
				{
					EltPoint nextEltPoint = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60);
					EltPoint currentEltPoint = nextEltPoint;
					// The preview snaps only to a point whose position differs from the first
					// point's, so it never collapses to zero length.
					if (nextEltPoint != null && currentEltPoint.m_Pos != (m_LEltClicked[0] as EltPoint).m_Pos)
					{
						P2 = currentEltPoint.m_Pos;
					}
				}
				break;
			}
		}
	}

	virtual public void DrawElt(Vector2 _P1,Vector2 _P2,float _Width,Color col)
	{
		DrawMgr.DrawSegment(_P1,_P2,_Width,col,DrawMgr.AdaptMode.AdaptWidth);
	}

	override public void OnGUI()
	{
		float deltaTime = Time.time - m_LastChangeTime;
		Vector2 m_P1 = new Vector2();

		if(m_LEltClicked.Count > 0)
		{
			// The start of the segment is always read from the first clicked point, so nothing is
			// drawn from an unset position.
			m_P1 = (m_LEltClicked[0] as EltPoint).m_Pos;		
		}

		switch(m_State)
		{
		case State.UnSelected:
			break;
		case State.Started:
			break;
		case State.Clic1Done:
			if(deltaTime < 0.3f)
			{
				DrawMgr.DrawPnt(m_P1,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
			}
			else
			{
				DrawElt(m_P1,P2,EltBase.m_BaseWidth * 2 , new Color(1,0.2f, 0.2f, 0.6f));
			}
			break;
		case State.Clic2Done:
			if(deltaTime < 0.3f)
			{
				// In Clic2Done the segment stays drawn after the 0.3 s flash ends.
				DrawMgr.DrawPnt(P2,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
			}
			DrawElt(m_P1,P2,EltBase.m_BaseWidth * 2 , new Color(1,0.2f, 0.2f, 0.6f));
			break; 
		}
	}

	override public bool ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 2 &&
		   _lEltB[0] is EltPoint &&
		   _lEltB[1] is EltPoint)
		{
			// m_LEltClicked is reset to the two points used, so it matches a segment built
			// directly by a call to ExecuteRule.
			if(m_LEltClicked == null)
				m_LEltClicked = new List<EltBase>();
			
			m_LEltClicked.Clear ();
			m_LEltClicked.AddRange(_lEltB);
			
			EltPoint eltp1 = (EltPoint)_lEltB[0];
			EltPoint eltp2 = (EltPoint)_lEltB[1];
			EltLineSegment newSeg = new EltLineSegment(eltp1.m_Pos,eltp2.m_Pos,EltBase.State.Constructed);
			_graph.AddElt(newSeg);
			
			return true;
		}

		return false;
	}
}
