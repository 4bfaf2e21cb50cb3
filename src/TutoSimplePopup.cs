using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the find-it caption until a diamond shape is on the board.
/// </summary>
public class TutoPopupLosange : TutoFindIt
{
	public TutoPopupLosange():base() {}

	protected override bool FindTargetForAction()
	{
		//on ne peut pas faire apparaitre le popup s'il y a des losanges dans la scène
		
		List<EltShapeQuadDiamond> Diamond = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadDiamond>();
		

		if (Diamond.Count > 0)
		{
			return false;
		}
		return true;
	}
}
public class TutoPopupRect : TutoFindIt
{
	public TutoPopupRect():base() {}

	protected override bool FindTargetForAction()
	{
		//on ne peut pas faire apparaitre le popup s'il y a des rectangles dans la scène
		List<EltShapeQuadRect> Rect = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadRect>();
		
		if (Rect.Count > 0)
		{
			return false;
		}
		return true;
	}
}

public class TutoTriRect : TutoFindIt
{
	public TutoTriRect():base() {}

	protected override bool FindTargetForAction()
	{
		//on ne peut pas faire apparaitre le popup s'il y a un triangle rectangle dans la scène
		List<EltShapeTriRect> Triangle = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriRect>();
		
		if (Triangle.Count > 0)
		{
			return false;
		}
		return true;
	}
}

public class TutoPopupSquare : TutoFindIt
{
	public TutoPopupSquare():base() {}
	
	protected override bool FindTargetForAction()
	{
		//on ne peut pas faire apparaitre le popup s'il y a des carrés dans la scène
		List<EltShapeQuadSquare> Square = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadSquare>();
		
		if (Square.Count > 0)
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Shows the caption while fewer than six angles exist; at five or more it also checks the last
/// angle against another angle at the same point.
/// </summary>
public class TutoPopupOppositeAngle90 : TutoFindIt
{
	public TutoPopupOppositeAngle90():base() {}

	protected override bool FindTargetForAction()
	{
		//on ne peut pas faire apparaitre le popup s'il y a 6 angles ou si lors de la création du dernier angle il n'y a pas 2 angles de 90° en face
		
		List<EltAngleBase> Angle = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltAngleBase>();
		if (Angle.Count >= 6)
		{
			return false;
		}

		// Si lors de la création du dernier angle il n'y a pas 2 angles de 90° en face
		if (Angle.Count >= 5)
		{
			// The last angle in the list is treated as the one created most recently.
			EltAngleBase newAngle = Angle[Angle.Count - 1];
			EltAngleBase oldAngle = null;
			
			for(int i = 0; i < Angle.Count; i++)
			{
				if (Angle[i] != newAngle && EqualUtil.AreSamePoint(Angle[i].m_Pnt, newAngle.m_Pnt))
				{
					oldAngle = Angle[i];
					break;
				}
			}

			if (oldAngle != null)
			{
				// Adding the two unit sides gives the bisector direction of each angle.
				Vector2 newAngleLine = (newAngle.m_Seg1 + newAngle.m_Seg2);
				Vector2 oldAngleLine = (oldAngle.m_Seg1 + oldAngle.m_Seg2);
				
				float outTest = MathUtil.GetAngle(newAngleLine, oldAngleLine, true );
				// Bisectors within one degree of 180 point in opposite directions, so the two
				// angles face each other at the shared vertex.
				if ( Mathf.Abs(outTest - 180.0f) < 1.0f)
				{
					return true;
				}
				else return false;
			}
		}

		return true;
	}
}
