/*
 * Acts on an equilateral triangle shape. A click release or drag start that snaps to an
 * EltShapeTriEquil runs ExecuteRule. That queues angle actions on the shape through
 * RlFunc.CreateActionAngleOnShape, creates lengths on the shape and plays a sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlEquilToLengthAngle : RlBase
{
#region RULES
	/// <summary>
	/// Holds the most recently constructed instance; each constructor call overwrites it.
	/// </summary>
	public static RlEquilToLengthAngle m_Inst = null;

	public RlEquilToLengthAngle()
	{
		m_Inst = this;
		m_Name = "Equil To Length";
	}

	public override void UpdateMouse()
	{
		base.UpdateMouse();
		// Mouse events not emitted this frame are ignored before any state check.
		if(!RlMgr.m_MouseUtil.m_DoEmit)
			return;

		switch(m_State)
		{
			case State.Started:
				if(RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
					RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
				{
					EltBase ElClic = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, "EltShapeTriEquil");
					if(ElClic is EltShapeTriEquil)
					{
						SetState(State.JustFinished, ElClic);
						ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
					}
				}
			break;
		}
	}

	public override bool ExecuteRule (EltGraphMgr _graph, List<EltBase> _lEltB)
	{
		if(_lEltB.Count == 1 && _lEltB[0] is EltShapeTriEquil)
		{
			// _TriShape ifnos
			EltShapeTriEquil Shape = (_lEltB[0] as EltShapeTriEquil);

			// Angles 
			RlFunc.CreateActionAngleOnShape(Shape, _graph);

			EltLengthMgr.CreateLengthOnShape(Shape);
			GOMusicMgr.PlayClip2D("Sounds/Gameplay/ShapePower");

			return true;
		}

		return false;
	}

	public override void OnGUI ()
	{
	}
#endregion // RULES
}
