/*
 * Marks a single clicked segment with a length. An emitted click release that snaps to an
 * EltLineSegment within 20 units finishes the rule at once. ExecuteRule adds a new constructed
 * EltLength for that segment to the graph, and the snap selection is then cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlCreateLength : RlBase
{
#region RULES
	public RlCreateLength()
	{
		m_Name = "Create Length";
	}

	public override void UpdateMouse()
	{
		base.UpdateMouse();

		switch(m_State)
		{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_DoEmit && RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
				{
					EltLineSegment ElClic = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, "EltLineSegment") as EltLineSegment;
					if(ElClic != null)
					{
						SetState(State.JustFinished, ElClic);
						ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
						LvInst.GetSnapMgr().UnSelect();
					}
				}
			break;
		}
	}

	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		// Returns true once the length is handed to AddElt, whose own result is not checked.
		if(_lEltB.Count == 1 && _lEltB[0] is EltLineSegment)
		{
			EltLineSegment line = _lEltB[0] as EltLineSegment;
			EltLength Result = new EltLength(line, EltBase.State.Constructed, true);

			_graph.AddElt(Result, 0, null, true);
			return true;
		}
		return false;
	}

	public override void OnGUI()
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
