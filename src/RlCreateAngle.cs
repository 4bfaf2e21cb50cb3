/*
 * Creates angle marks where two lines meet, either from two user picks or from an existing angle.
 * UpdateMouse reads the snap manager's locked element. A release or drag start on a line records
 * the first pick, and a release or drag end on a line elsewhere finishes, so a drag from one line
 * to another also works. ExecuteRule finds the vertex, orients the two rays and hands them to
 * AddAngleToGraphMgr, which picks the angle class from the rounded size. CreateOppositeAngle and
 * CreateOppositeAngleRight locate sub-segments opposite an existing angle, run ExecuteRule on them
 * and queue swipe actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlCreateAngle : RlBase
{
#region RULES
	public RlCreateAngle()
	{
		m_Name = "Create Angle";
	}
	
	public override void UpdateMouse()
	{
		base.UpdateMouse();
		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch (m_State)
			{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
					RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					EltBase ElClic = LvInst.GetSnapMgr().m_EltLocked;
					if(ElClic is EltLineBase)
						SetState(State.Clic1Done, ElClic);
				}
				break;

			case State.Clic1Done:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
					RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
				{
					EltBase ElClic = LvInst.GetSnapMgr().m_EltLocked;
					if(ElClic is EltLineBase)
					{
						EltLineBase AsLine = ElClic as EltLineBase;
						if(IsValidLine(AsLine))
						{
							SetState(State.JustFinished, ElClic);
							ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Accepts the second line only when a first pick exists and the line is not at the same place
	/// as it.
	/// </summary>
	bool IsValidLine(EltLineBase _Line)
	{
		return m_LEltClicked.Count > 0 && !m_LEltClicked[0].IsSamePlace(_Line);
	}

	public static EltAngleBase AddAngleToGraphMgr(EltGraphMgr _graph, Vector2 InterPt, Vector2 LineDir1, Vector2 LineDir2, EltBase.State _state = EltBase.State.Constructed)
	{
		// Vector2.Angle is unsigned, from 0 to 180 degrees, and the rounded value picks the class.
		// For example, 89.6 becomes 90 and gives an EltAngleRight, while 50 falls to the default
		// EltAngleBase.
		int Angle = Mathf.RoundToInt(Vector2.Angle(LineDir1, LineDir2));
		EltAngleBase FinalAngleElt = null;
		switch(Angle)
		{
		case 30:
			FinalAngleElt = new EltAngle30(InterPt, LineDir1, LineDir2,_state);
			break;
		case 45:
			FinalAngleElt = new EltAngle45(InterPt, LineDir1, LineDir2,_state);
			break;
		case 60:
			FinalAngleElt = new EltAngle60(InterPt, LineDir1, LineDir2,_state);
			break;
		case 90:
			FinalAngleElt = new EltAngleRight(InterPt, LineDir1, LineDir2,_state);
			break;
		case 180:
			FinalAngleElt = new EltAngleFlat(InterPt, LineDir1, LineDir2,_state);
			break;
		default:
			FinalAngleElt = new EltAngleBase(InterPt,LineDir1, LineDir2,_state);
			break;
		}

		// A rejected AddElt yields null. On success, m_ComputeCollision on m_CCmgr of the level's
		// graph manager is incremented, which is not necessarily _graph.
		if(FinalAngleElt != null && _graph.AddElt(FinalAngleElt, 0, null, true, false))
		{
			LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;
			return FinalAngleElt;
		}
		return null;
	}
	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 2 && _lEltB[0] is EltLineBase && _lEltB[1] is EltLineBase)
		{
			EltLineBase line1 = (EltLineBase)_lEltB[0];
			EltLineBase line2 = (EltLineBase)_lEltB[1];
			
			Vector2 InterPt = Vector2.zero;

			// The crossing point is passed through AffinePnt. When the lines do not cross, a
			// shared endpoint compared exactly serves as the vertex instead, and with none the
			// rule fails.
			bool DoIntersect = EltFunc.IntersectLineLine (ref InterPt, line1.m_P1, line1.m_P2, line2.m_P1, line2.m_P2);
			InterPt = _graph.AffinePnt(InterPt);
			if(!DoIntersect)
			{
				// Look for same point
				if(line1.m_P1 == line2.m_P1 || line1.m_P1 == line2.m_P2)
					InterPt = line1.m_P1;
				else if(line1.m_P2 == line2.m_P1 || line1.m_P2 == line2.m_P2)
					InterPt = line1.m_P2;
				else 
					return false;
			}

			// Each ray runs from the vertex toward the line's farther endpoint, so a line ending
			// at the vertex still yields a nonzero direction.
			Vector2 FarPtLine1 = line1.m_P1;
			if((InterPt - FarPtLine1).magnitude < (InterPt - line1.m_P2).magnitude)
				FarPtLine1 = line1.m_P2;

			Vector2 FarPtLine2 = line2.m_P1;
			if((InterPt - FarPtLine2).magnitude < (InterPt - line2.m_P2).magnitude)
				FarPtLine2 = line2.m_P2;

			Vector2 LineDir1 = (FarPtLine1 - InterPt).normalized;
			Vector2 LineDir2 = (FarPtLine2 - InterPt).normalized;

			// For flat vectors the cross product's z is x1*y2 - y1*x2. A negative z means the
			// second ray is clockwise from the first, so the pair is swapped to keep LineDir2
			// counterclockwise from LineDir1. Shared-endpoint vertices keep the pick order.
			Vector3 CrossV3 = Vector3.Cross(LineDir1, LineDir2);
			if(DoIntersect && CrossV3.z < 0)
			{
				Vector2 Temp = LineDir1;
				LineDir1 = LineDir2;
				LineDir2 = Temp;
			}

			if(AddAngleToGraphMgr(_graph, InterPt, LineDir1, LineDir2) == null)
				return false;

			// Clearing the picks and cancelling the current context resets the tool after a
			// success.
			if(m_LEltClicked != null)
				m_LEltClicked.Clear();
			
			CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
			return true;
		}
		return false;
	}
#endregion // RULES


	/// <summary>
	/// Returns true whenever both opposite sub-segments exist, even if ExecuteRule then fails; the
	/// AngleOppose notification is sent only when it succeeds. Two swipe actions are queued either
	/// way, flagged with whether the segments were found.
	/// </summary>
	public bool CreateOppositeAngle(EltAngleBase _angleSource, EltGraphMgr _graphMgr)
	{
		if(_angleSource != null)
		{
			Vector2 _orig = LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(_angleSource.m_Pnt);

			// Negating each ray direction looks for the sub-segments on the far side of the
			// vertex, where the vertically opposite angle lies.
			EltLineBase Rel1 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg1 * -1, -1);
			EltLineBase Rel2 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg2 * -1, -1);
			
			if(Rel1 != null && Rel2 != null)
			{
				bool package = ExecuteRule(_graphMgr, new List<EltBase>(new EltBase[]{Rel1, Rel2}));

				ActionSwipeOnLine _action1 = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg1, true);
				ActionSwipeOnLine _action2 = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg2, true);
				
				LvInst.m_Inst.m_ActMgr.Add(_action1);
				LvInst.m_Inst.m_ActMgr.Add(_action2);

				if(package)
					HpMgr.NotifyRuleExecuted("AngleOppose", _angleSource);
				return true;
			}
			else
			{
				ActionSwipeOnLine _action1 = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg1, false);
				ActionSwipeOnLine _action2 = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg2, false);
				LvInst.m_Inst.m_ActMgr.Add(_action1);
				LvInst.m_Inst.m_ActMgr.Add(_action2);
			}
		}
		return false;
	}
	
	public bool CreateOppositeAngleRight(EltAngleBase _angleSource, Vector2 _mouseDragEnd, EltGraphMgr _graphMgr)
	{
		if(_angleSource != null)
		{
			Vector2 _orig = LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(_angleSource.m_Pnt);

			// Find which line of the angle is across the mouse frame
			bool Result1 = GeometryUtil.PntIsInsideTriangle(_mouseDragEnd, _orig , _orig+_angleSource.m_Seg1*1000, _orig+_angleSource.m_Seg2*-1000);
			// Each test triangle spans 1000 units along one ray and against the other, so the drag
			// end selects a quadrant. Result1 pairs m_Seg1 with reversed m_Seg2, and Result2 pairs
			// reversed m_Seg1 with m_Seg2.
			bool Result2 = GeometryUtil.PntIsInsideTriangle(_mouseDragEnd, _orig , _orig+_angleSource.m_Seg1*-1000, _orig+_angleSource.m_Seg2*1000);
			
			EltLineBase Elt1 = null;
			EltLineBase Elt2 = null;

			ActionSwipeOnLine _actionLine = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg1, true);
			bool SwipeOk = false;

			if(Result1)
			{
				Elt1 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg1, -1);
				Elt2 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg2 * -1, -1);
			}
			else if(Result2)
			{
				Elt1 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg1 * -1, -1);
				Elt2 = _graphMgr.GetSubSegFromPntDir(_orig, _angleSource.m_Seg2, -1);
			}
			SwipeOk = Elt1 != null && Elt2 != null;

			// The swipe runs along the ray whose direction was reversed, flagged by whether both
			// sub-segments were found. When neither triangle holds the drag end, the initial
			// action on m_Seg1 is queued and the method returns false.
			if(Result1)
			{
				_actionLine = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg2, SwipeOk);
			}
			else if(Result2)
			{
				_actionLine = new ActionSwipeOnLine(_angleSource.m_Pnt, _angleSource.m_Seg1, SwipeOk);
			}

			LvInst.m_Inst.m_ActMgr.Add(_actionLine);

			if(SwipeOk)
			{
				bool package = ExecuteRule(_graphMgr, new List<EltBase>(new EltBase[]{Elt1, Elt2}));

				if(package)
					HpMgr.NotifyRuleExecuted("AngleOppose90", _angleSource);

				return true;
			}
		}
		return false;
	}

	public override void OnGUI ()
	{
		switch(m_State)
		{
			case State.UnSelected:
				break;

			case State.Started:
				break;

			case State.Clic1Done:
			{
				// The first pick is drawn as a double-width translucent red line, mapped to screen
				// space and scaled by the zoom factor.
				EltLineBase Line = m_LEltClicked[0] as EltLineBase;
				DrawMgr.DrawLine(GUIUtil.AdaptRealToScreen(Line.m_P1) * GUIUtil.m_ZoomFactor, GUIUtil.AdaptRealToScreen(Line.m_P2) * GUIUtil.m_ZoomFactor, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
			}
				break;

			case State.Clic2Done:
			{
				EltLineBase Line1 = m_LEltClicked[0] as EltLineBase;
				EltLineBase Line2 = m_LEltClicked[1] as EltLineBase;
				DrawMgr.DrawLine(Line1.m_P1, Line1.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
				DrawMgr.DrawLine(Line2.m_P1, Line2.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f), DrawMgr.AdaptMode.AdaptWidth);
			}
				break;
		}
	}
}
