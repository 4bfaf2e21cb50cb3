/*
 * Lets the user add the midpoint of two existing points. The first press picks P1. A release on a
 * different point sets P2 and runs ExecuteRule, and a release on the same point aborts. While
 * dragging, P2 follows hovered points so OnGUI can preview the midpoint. ExecuteRule adds a
 * constructed point at the midpoint of the two clicked points.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RlPointMiddle : RlBase
{
	public Vector2 P1;
	public Vector2 P2;


	public RlPointMiddle()
	{
		m_Name = "Middle";
	}
	
	public override void UpdateMouse ()
	{
		base.UpdateMouse ();
		Vector2 pnt = new Vector2();
		// P2 follows the cursor until a point is hovered or chosen.
		P2 = m_MousePosition; 
		
		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch(m_State)
			{
			case State.Started:
				EltPoint eltPoint;
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					if( ( eltPoint = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos,60)) != null)
					{
						P1 = eltPoint.m_Pos;
						SetState(State.Clic1Done,eltPoint);
					}
				}
				break;
			case State.Clic1Done:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
				{
					
					if( (eltPoint=IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60) ) != null)
					{
						pnt = eltPoint.m_Pos;
						// Choosing the first point again aborts, since the midpoint would coincide
						// with it.
						if(pnt != P1)
						{
							P2 = pnt;
							
							SetState(State.JustFinished,eltPoint);
							ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr,m_LEltClicked);
						}
						else
							Abort ();
						
					}
				}
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove && IsValidPnt(ref pnt,
				                                                                                  RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60) && pnt != P1)
				{
					P2 = pnt;
				}
				break;            
			}
		}
		
		// From Clic2Done the rule returns to Started after 0.3 s.
		if(m_State == State.Clic2Done)
		{	
			if(Time.time > m_LastChangeTime + 0.3f)
			{
				SetState(State.Started);
			}
		}
	}

	public override bool ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 2 &&
		   _lEltB[0] is EltPoint &&
		   _lEltB[1] is EltPoint)
		{
			EltPoint eltp1 = (EltPoint)_lEltB[0];
			EltPoint eltp2 = (EltPoint)_lEltB[1];
			EltPoint m = new EltPoint(EltFunc.ComputeMiddle(eltp1.m_Pos,eltp2.m_Pos),EltBase.State.Constructed);
			_graph.AddElt(m);
			return true;
		}
		
		return false;
	}
	
		override public void OnGUI()
		{
			float deltaTime = Time.time - m_LastChangeTime;
			switch(m_State)
			{
			case State.UnSelected:
				break;
			case State.Started:
				break;
			case State.Clic1Done:
				if(deltaTime < 0.3f)
				{
					DrawMgr.DrawPnt(P1,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
				}
				else
				{
					// After the 0.3 s flash, a size-8 marker previews the midpoint of P1 and P2.
					DrawMgr.DrawPnt(EltFunc.ComputeMiddle(P1,P2),8 , new Color(1,0.2f, 0.2f, 0.6f),DrawMgr.AdaptMode.AdaptWidth);
				}
				break;
			case State.Clic2Done:
				if(deltaTime < 0.3f)
				{
					DrawMgr.DrawPnt(P2,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
				}
				DrawMgr.DrawPnt(EltFunc.ComputeMiddle(P1,P2),8 , new Color(1,0.2f, 0.2f, 0.6f),DrawMgr.AdaptMode.AdaptWidth);

				break; 
			}
		}
}
