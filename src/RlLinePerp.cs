/*
 * Lets the user draw a line perpendicular to an existing line: a press or drag start on a snapped
 * line picks the line, and a release on a point finishes the rule. UpdateMouse moves through the
 * rule states and keeps m_P1 as the foot of the perpendicular from the cursor. ExecuteRule builds
 * the constructed elements and queues the draw animation. OnGUI draws the preview.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RlLinePerp : RlBase
{
	/// <summary>
	/// Line picked by the first click; ComputeBasePoint projects onto it.
	/// </summary>
	public EltLineBase m_Line;
	/// <summary>
	/// Foot of the perpendicular on m_Line, or the snapped position at the first click.
	/// </summary>
	public Vector2 m_P1;
	/// <summary>
	/// Cursor position, or the chosen point once the rule finishes.
	/// </summary>
	public Vector2 m_P2;


	public RlLinePerp()
	{
		m_Name = "Perpendicular Line";
	}

	public override void UpdateMouse ()
	{
		base.UpdateMouse ();
		Vector2 pnt = new Vector2();
		m_P2 = m_MousePosition; 
		if(m_State != State.Started)
		{
			// Once a line is picked, the foot is recomputed each update so the preview follows the
			// cursor.
			ComputeBasePoint();
		}

		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch(m_State)
			{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					EltBase elt = LvInst.GetSnapMgr().m_EltLocked;
					if(elt is EltLineBase)
					{
						// Only a snapped line starts the rule; clicks elsewhere leave it in
						// Started.
						m_P1 = LvInst.GetSnapMgr().m_SnapedPos;
						m_Line = elt as EltLineBase;
						SetState(State.Clic1Done,elt);
					}
				}
				break;
			case State.Clic1Done:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
				{
					EltPoint eltPoint = IsValidPnt(RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60);
					if(eltPoint != null)
					{
						m_P2 = eltPoint.m_Pos;
						SetState(State.JustFinished,eltPoint);
						// ExecuteRule only acts when the list holds the line followed by the
						// point.
						ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr,m_LEltClicked);
					}
				}
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove && IsValidPnt(ref pnt,
				                                                                                  RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos,60) && pnt != m_P1)
				{
					m_P2 = pnt;
				}
				break;    
			}
		}
	}

	virtual protected void ComputeBasePoint()
	{
		m_P1 = EltFunc.PntProjectedOnLine (m_P2,m_Line.m_P1,m_Line.m_P2);
	}

	override public bool ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 2 &&
		   _lEltB[0] is EltLineBase &&
		   _lEltB[1] is EltPoint)
		{
			EltLineBase line = (EltLineBase)_lEltB[0];
			EltPoint eltPointOnLine = (EltPoint)_lEltB[1];
			// The foot of the perpendicular is the chosen point projected onto the picked line.
			m_P1 = EltFunc.PntProjectedOnLine (eltPointOnLine.m_Pos,line.m_P1,line.m_P2);

			Vector2 secondPoint = eltPointOnLine.m_Pos;

			// When the chosen point lies on the line, it cannot be the second point, so the line
			// direction is rotated 90 degrees. Example: a line from (0,0) to (2,0) gives a=0 and
			// b=2, so the second point is m_P1+(0,2).
			if(EltFunc.IsSamePlace(m_P1, eltPointOnLine.m_Pos))
			{
				Vector2 line12 = (line.m_P2 - line.m_P1); 
				float ang = 0.5f * Mathf.PI;
				float a = line12.x*Mathf.Cos(ang) - line12.y * Mathf.Sin(ang);
				float b = line12.x*Mathf.Sin(ang) + line12.y * Mathf.Cos(ang);
				secondPoint =  m_P1 + new Vector2(a,b);
			}
			else
			{
				// Only a point off the line creates a new point, at the foot.
				EltPoint eltPoint = new EltPoint(m_P1,EltBase.State.Constructed);
				_graph.AddElt(eltPoint);
			}

			EltLine newLine = new EltLine(m_P1,secondPoint,EltBase.State.Constructed);
			// The line is added hidden and handed to ActionDrawLine.
			newLine.m_DrawElt =false;
			ActionDrawLine newLineAction = new ActionDrawLine(newLine);
			LvInst.m_Inst.m_ActMgr.Add(newLineAction);
			_graph.AddElt(newLine);
			
			return true;
		}
		return false;
	}

	virtual public void DrawElt(Vector2 _P1,Vector2 _P2,float _Width,Color col)
	{
		DrawMgr.DrawLine(_P1,_P2,_Width,col,DrawMgr.AdaptMode.AdaptWidth);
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
				// For 0.3 s after a state change, a white marker shrinks from radius 12 to 0; for
				// example, at 0.15 s it is 6.
				DrawMgr.DrawPnt(m_P1,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
			}
			else
			{
				DrawElt(m_P1,m_MousePosition,EltBase.m_BaseWidth * 2 , new Color(1,0.2f, 0.2f, 0.6f));
			}
			break;
		case State.Clic2Done:
			if(deltaTime < 0.3f)
			{
				DrawMgr.DrawPnt(m_P2,(0.3f-deltaTime)*40,Color.white,DrawMgr.AdaptMode.AdaptWidth);
			}
			else
			{
				DrawElt(m_P1,m_P2,EltBase.m_BaseWidth * 2 , new Color(1,0.2f, 0.2f, 0.6f));
			}
			break; 
		}
	}
}
