using UnityEngine;
using System.Collections.Generic;

public class TutoDbleClickOnLozenge : TutoFindIt
{
	public TutoDbleClickOnLozenge() : base() {}

	protected override bool FindTargetForAction()
	{
		// On ne peut pas activer le tuto si le lozenge n'est pas double cliquable (4 petits segments)

		List<EltShapeQuadDiamond> Quad = new List<EltShapeQuadDiamond>();
		Quad = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadDiamond>();
		// Only the first diamond is checked; with four lengths it already counts as
		// double-clickable.
		if (Quad.Count > 0)
		{
			List<EltBase> li = Quad[0].GetListLength();
			if (li.Count == 4) return false;
		}
		return true;
	}
}

public class TutoDbleClickOnRectangle : TutoFindIt
{
	public TutoDbleClickOnRectangle() : base() {}
	
	protected override bool FindTargetForAction()
	{
		// On ne peut pas activer le tuto si le Rectangle n'est pas double cliquable (4 angles)
		
		List<EltShapeQuadRect> Quad = new List<EltShapeQuadRect>();
		Quad = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadRect>();
		if (Quad.Count > 0)
		{
			// With four angles the first rectangle is already double-clickable, so the tuto is not
			// needed.
			List<EltBase> li = Quad[0].GetListAngle();
			if (li.Count == 4) return false;
		}
		return true;
	}
}
