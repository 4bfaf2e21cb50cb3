/*
 * Places free points. Each press or drag start on the board adds a point with a creation zoom
 * effect. The rule stays in Started, so repeated clicks keep adding points. ExecuteRule adds a
 * copy of a given point unless one already sits at that position.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlPoint : RlBase
{
	public Vector2 m_PntPosition = Vector2.zero;

	public RlPoint()
	{
		m_Name = "Point";
	}

	public void UpdateSnap()
	{
		Vector2 p = LvInst.m_Inst.m_SnapMgr.m_SnapedPos;
		// Vector2.zero is treated as no snap, so the cursor position is kept.
		if(p != Vector2.zero)
		{
			m_PntPosition = p;
		}
	}

	override public void UpdateMouse()
	{
		base.UpdateMouse ();
		m_PntPosition = m_MousePosition; 
		UpdateSnap();

		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch(m_State)
			{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
				   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					// The point goes where the press began, not where the cursor is now.
					m_PntPosition = RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos;
					
					EltPoint eltP = new EltPoint(m_PntPosition, EltBase.State.Starter);
					ActionPointZoom zoom = new ActionPointZoom(eltP,
					                                           ActionPointZoom.FxType.Creation);
					LvInst.m_Inst.m_ActMgr.Add(zoom);
					LvInst.m_Inst.m_ELtGraphMgr.AddElt(eltP);
					// Staying in Started lets the next click add another point.
					SetState(State.Started);
				}
				break;
			}
		}
	}

	override public void OnGUI()
	{
	}

	override public bool ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB)
	{

		if(_lEltB.Count != 1) return false;
		if(!(_lEltB[0] is EltPoint)) return false;

		if(m_LEltClicked == null)
			m_LEltClicked = new List<EltBase>();
		
		m_LEltClicked.Clear ();
		m_LEltClicked.AddRange(_lEltB);


		List<EltPoint> lPoint = _graph.GetLPoint();

		for(int i =0; i<lPoint.Count; i++)
		{
			// Vector2 == in Unity is an approximate comparison, so nearly coincident points are
			// rejected as duplicates too.
			if (lPoint[i].m_Pos == (_lEltB[0] as EltPoint).m_Pos)
			{
				return false;
			}
		}

		(_lEltB[0] as EltPoint).SetMinimized(false);
		// A clone is added, so the caller's element is not stored in the graph.
		_graph.AddElt((EltBase)_lEltB[0].Clone());
		return true;
	}
}
