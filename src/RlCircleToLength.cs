/*
 * Turns a clicked circle into equal-length marks on its radii. UpdateMouse waits, in the Started
 * state, for an emitted click release that snaps to an EltCircle within 20 units. It then records
 * the circle, moves to JustFinished and runs ExecuteRule at once. ExecuteRule builds one EltLength
 * per radius segment through FindAndCreateSnakesOnCircle and swaps in any length the length
 * manager already holds for the same endpoints. It gives every length, old and new, one shared
 * group ID, and adds only the new ones to the graph.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlCircleToLength : RlBase
{
	public EltCircle m_Circle = null;
	
#region RULES
	public RlCircleToLength()
	{
		m_Name = "Circle To Length";
	}
	
	public override void UpdateMouse()
	{
		base.UpdateMouse();
		switch(m_State)
		{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_DoEmit && RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
				{
					EltCircle ElClic = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, "EltCircle") as EltCircle;
					if(ElClic != null)
					{
						m_Circle = ElClic;
						SetState(State.JustFinished, ElClic);
						ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
					}
				}
			break;
		}
	}

	/// <summary>
	/// Optional filter for FindAndCreateSnakesOnCircle; it accepts nothing while m_PntActual equals
	/// m_PntPrecedent.
	/// </summary>
	public class ConstraintArc
	{
		public Vector2 m_PntPrecedent;
		public Vector2 m_PntActual;

		public ConstraintArc()
		{
		}

		public bool IsInArc(Vector2 _Center, Vector2 _P)
		{
			if(m_PntActual == m_PntPrecedent)
				return false;

			// A is the distance from the centre to the current point and B is its polar angle. C
			// and D lie at that distance 0.1 radian either side of it, so the arc reaches a little
			// past m_PntActual whichever way it turns.
			float A = Vector2.Distance(_Center, m_PntActual);
			float B = Mathf.Atan2 (m_PntActual.y - _Center.y, m_PntActual.x - _Center.x);

			Vector2 C = _Center + new Vector2(Mathf.Cos(B-0.1f), Mathf.Sin(B-0.1f)) * A;			
			Vector2 D = _Center + new Vector2(Mathf.Cos(B+0.1f), Mathf.Sin(B+0.1f)) * A;

			// The point counts when it lies in the angle from m_PntPrecedent to either D or C.
			bool Res = GeometryUtil.PntIsInsideAngle(_P, _Center, m_PntPrecedent, D);
			Res = Res || GeometryUtil.PntIsInsideAngle(_P, _Center, m_PntPrecedent, C);

			return Res;
		}
	}

	public static void FindAndCreateSnakesOnCircle(EltCircle _CrtCircle, ref List<EltLength> LFoundLength, ref List<EltLength> _LCreatedLength, ConstraintArc _Arc = null)
	{
		List<EltLineSegment> LSnakeOnCircle = new List<EltLineSegment>();
		LSnakeOnCircle.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetLSegRadiusFromCircle(_CrtCircle));

		Vector2 AffinCenter = LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(_CrtCircle.m_Center);
		for(int i=0 ; i<LSnakeOnCircle.Count ; i++)
		{
			// The rim end of each radius is tested. If m_P2 matches the affine centre within
			// 0.001, m_P1 is the rim end; otherwise m_P2 is.
			if(_Arc == null || _Arc.IsInArc(_CrtCircle.m_Center, EqualUtil.AreSamePoint(AffinCenter, LSnakeOnCircle[i].m_P2, 0.001f)? LSnakeOnCircle[i].m_P1 : LSnakeOnCircle[i].m_P2))
			{
				EltLength NewEltLength = new EltLength(LSnakeOnCircle[i].m_P1, LSnakeOnCircle[i].m_P2, EltBase.State.Constructed);
				_LCreatedLength.Add(NewEltLength);
			}
		}
	}

	/// <summary>
	/// Returns the first circle in list order that carries the segment, or null when none does.
	/// </summary>
	EltCircle GetLengthCircle(EltLength _Length, List<EltCircle> _LCircle)
	{
		foreach(EltCircle it in _LCircle)
		{
			if(EltFunc.IsSegmentOnCircle(it.m_Center, it.m_Radius, _Length.m_P1, _Length.m_P2))
				return it;
		}
		return null;
	}

	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 1 && _lEltB[0] is EltCircle)
		{
			// Fisrt find snakes on circle
			List<EltLength> LSnakeOnCircle = new List<EltLength>();

			
			List<EltLength> LCreatedSnake = new List<EltLength>();
			
			FindAndCreateSnakesOnCircle(_lEltB[0] as EltCircle, ref LSnakeOnCircle, ref LCreatedSnake);
			// A radius that already carries a length keeps it instead of getting a second one.
			for(int i = LCreatedSnake.Count - 1 ; i >= 0 ; i--)
			{
				// Walking backwards keeps RemoveAt from shifting entries not yet visited.
				EltLength Found = _graph.m_EltLengthMgr.FindSegmentLength(LCreatedSnake[i].m_P1, LCreatedSnake[i].m_P2);
				if(Found != null)
				{
					LSnakeOnCircle.Add(Found);
					LCreatedSnake.RemoveAt(i);
				}
			}

			int IdAvailableGroup;
			// Reusing the group of the first existing length makes the new radii join it; with
			// none, a fresh group is taken.
			if(LSnakeOnCircle.Count > 0)
				IdAvailableGroup =	LSnakeOnCircle[0].m_GroupID;
			else
				IdAvailableGroup = LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup();

			EltLength.ColorSnakes(LSnakeOnCircle, IdAvailableGroup);
			EltLength.ColorSnakes(LCreatedSnake, IdAvailableGroup);

			// Only the new lengths are added, since the reused ones came from the length manager.
			foreach(EltLength it in LCreatedSnake)
				_graph.AddElt(it, 0, null, true);

			return true;
		}
		return false;
	}

	/// <summary>
	/// No state draws anything.
	/// </summary>
	public override void OnGUI ()
	{
		switch(m_State)
		{
			case State.UnSelected:
			break;
			
			case State.Started:
			break;

			case State.Clic1Done:
			break;			
		}
	}
#endregion // RULES
}
