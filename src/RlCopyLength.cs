/*
 * Copies the length group of one segment onto another of equal size in two clicks. The first
 * emitted click release must snap to a segment that already has an EltLength. That length becomes
 * the source, is flagged selected, and the state moves to Clic1Done. The second release must hit a
 * segment that passes IsValidLine, after which ExecuteRule runs and the snap selection is cleared.
 * A click that fails either test leaves the state unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlCopyLength : RlBase
{
	EltLength m_EltLenSrc = null;
	EltLineSegment m_EltSegDest = null;

#region RULES
	public RlCopyLength()
	{
		m_Name = "Copy Length";
	}
	
	public override void UpdateMouse()
	{
		base.UpdateMouse();
		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			switch (m_State)
			{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
				{
					EltLineSegment ElClic = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, "EltLineSegment") as EltLineSegment;
					if(ElClic != null)
					{
						m_EltLenSrc = LvInst.GetEltLengthMgr().FindSegmentLength(ElClic);
						if(m_EltLenSrc != null)
						{
							m_EltLenSrc.m_IsSelected = true;
							SetState(State.Clic1Done, m_EltLenSrc);
						}
					}
				}
				break;

			case State.Clic1Done:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
				{
					EltLineSegment ElClic = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, "EltLineSegment") as EltLineSegment;
					if(ElClic != null)
					{
						m_EltSegDest = ElClic;
						if(m_EltSegDest != null && IsValidLine(m_EltSegDest))
						{
							SetState(State.JustFinished, m_EltSegDest);
							ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
							LvInst.GetSnapMgr().UnSelect();
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Rejects the source's own segment and any segment whose magnitude EltFunc.IsSameLength does
	/// not match the source's.
	/// </summary>
	bool IsValidLine(EltLineSegment _Seg)
	{
		Vector2 VecSrc = m_EltLenSrc.m_P1 - m_EltLenSrc.m_P2;
		Vector2 VecDst = _Seg.m_P1 - _Seg.m_P2;
		return LvInst.GetEltLengthMgr().FindSegmentLength(_Seg) != m_EltLenSrc && EltFunc.IsSameLength(VecSrc.magnitude, VecDst.magnitude);
	}

	/// <summary>
	/// Works from the two stored fields, not from _lEltB. The destination either adopts the source
	/// group on its existing length or gets a new constructed length in that group.
	/// </summary>
	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		if(m_EltLenSrc != null && m_EltSegDest != null)
		{
			EltLength ExistingLength = LvInst.GetEltLengthMgr().FindSegmentLength(m_EltSegDest);

			if(ExistingLength != null)
			{
				ExistingLength.SetGroupID(m_EltLenSrc.m_GroupID);
			}
			else
			{
				ExistingLength = new EltLength(m_EltSegDest, EltBase.State.Constructed);
				ExistingLength.SetGroupID(m_EltLenSrc.m_GroupID);
	
				LvInst.GetGraphMgr().AddElt(ExistingLength, 0, null, true);
			}

			m_EltLenSrc.m_IsSelected = false;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears the selected flag so an aborted copy leaves no highlighted source.
	/// </summary>
	public override void Abort()
	{
		base.Abort();
		if(m_EltLenSrc != null)
			m_EltLenSrc.m_IsSelected = false;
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
				break;	

			case State.Clic2Done:
				break;


		}
	}
#endregion // RULES
}
