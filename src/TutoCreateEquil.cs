using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the caption until an equilateral triangle exists.
/// </summary>
public class TutoCreateEquil : TutoFindIt
{
	public TutoCreateEquil():base() {}
	
	protected override bool FindTargetForAction()
	{
		// On ne peut pas faire aparaitre le popup s'il y a déjà un triangle équilatéral dans la scène.
		
		List<EltShapeTriEquil> equil = new List<EltShapeTriEquil>();
		equil = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriEquil>();
		
		
		if (equil.Count > 0)
		{
			return false;
		}
		return true;
	}
}
