/*
 * Erases whatever element the snap manager has locked, on click release, drag start and every drag
 * move, so dragging erases continuously. ExecuteRule first stores clones of the erased elements in
 * m_LEltClicked and only then removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlEraser : RlBase
{
#region RULES
	public RlEraser()
	{
		m_Name = "Eraser";
	}

	public override void UpdateMouse()
	{
		base.UpdateMouse();
		if(RlMgr.m_MouseUtil.m_DoEmit)
		{
			if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
			   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart ||
			   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
			{
				EltBase ElClic = LvInst.m_Inst.m_SnapMgr.m_EltLocked;
				if(ElClic != null)
				{
					SetState(State.JustFinished, ElClic);
					ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
				}
			}
		}
	}

	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		// Remember erased elements 
		if(_lEltB.Count > 0)
		{
			if(m_LEltClicked == null)
				m_LEltClicked = new List<EltBase>();

			// UpdateMouse passes m_LEltClicked itself as _lEltB, so clones appended below grow the
			// same list. The cached count keeps both loops to the original elements.
			int NbElt = _lEltB.Count;
			for(int i=0 ; i<NbElt ; i++)
			{
				if(_lEltB[i] is EltLineBase)
				{
					// A line is remembered as every non-null sub-element its parent cargo line
					// holds for it; other elements are remembered as the graph's stored match.
					EltCargoLine ParentCargo = _graph.GetCargoFromElt(_lEltB[i]) as EltCargoLine;
					if(ParentCargo != null)
					{
						List<EltLineBase> LSub = ParentCargo.GetSubElt(_lEltB[i]);
						for(int j=0 ; j<LSub.Count ; j++)
						{
							if(LSub[j] != null)
								m_LEltClicked.Add(LSub[j].Clone() as EltBase);
						}
					}
				}
				else
				{
					EltBase ParentCargo = _graph.FindIfEltAlreadyExistAndGetElt(_lEltB[i]);
					if(ParentCargo != null)
						m_LEltClicked.Add(ParentCargo.Clone());
				}

			}

			for(int i=0 ; i<NbElt ; i++)
			{
				_graph.RemoveElt(_lEltB[i]);
				// Lengths are also dropped from the length manager.
				if(_lEltB[i] is EltLength)
					LvInst.GetEltLengthMgr().RemoveElement(_lEltB[i] as EltLength);
			}

			return true;
		}
		return false;
	}
	public override void OnGUI ()
	{
		DrawMgr.DrawCircle(m_MousePosition, 30, 30, Color.white, DrawMgr.AdaptMode.AdaptWidth);
	}
#endregion // RULES
}
