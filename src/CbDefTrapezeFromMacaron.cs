/*
 * Turns a quad from the combo context into a trapeze when the last two input macarons share a
 * colour, each lies on a side of that quad, and both are parallel to one pair of its opposite
 * sides. ArePara copies the quad's corners into m_LPnt as graph points. ApplyEffect, after a
 * Finished TestInput, builds the trapeze from them and either queues a new morph or redirects a
 * pending one. The rule is reported only when one of those happens.
 */
using UnityEngine;
using System.Collections.Generic;


public class CbDefTrapezeFromMacaron:CbDefShape
{
	List<EltPoint> m_LPnt =new List<EltPoint>();
	
	public CbDefTrapezeFromMacaron()
	{
	}
	override public CbState TestInput(List<CbInputMgr.CbNode> _LNode)
	{
		
		m_LPnt.Clear();
		if(ArePara(_LNode))
			return CbState.Finished;
		return CbState.NotValid;		
		
	}
	bool ArePara(List<CbInputMgr.CbNode>_LNode)
	{
		m_LPnt.Clear();
		
		// Only the last two nodes are read.
		if(_LNode.Count>=2)
		{
			if(CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count==0)
				return false;
			
			EltShapeQuadBase shape = CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] as EltShapeQuadBase;
			if(shape == null)
				return false;

			if(!(_LNode[_LNode.Count-1].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-2].m_Elt is EltMacaron))
				return false;
			
			//Test if the two macarons intersect 2 sides of the shape
			if(CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count==1 &&
			   (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeQuadBase && 
			   CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0].GetType() != typeof(EltShapeQuadTrapeze)))
			{			
				// Reached only when the context is defined and holds exactly one quad whose exact
				// type is not EltShapeQuadTrapeze; any other context rejects the input.
				EltShapeQuadBase shapeSqb = (EltShapeQuadBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
				List<EltLineSegment> lSeg = shapeSqb.GetListSegment();
				EltMacaron m1 = (EltMacaron)_LNode[_LNode.Count-1].m_Elt;
				EltMacaron m2 = (EltMacaron)_LNode[_LNode.Count-2].m_Elt;
				bool atLeastOne1 = false;
				bool atLeastOne2 = false;
				// Each macaron is tested on its own against every segment, so both may lie on the
				// same side.
				for(int i=0;i<lSeg.Count;i++)
				{
					if(EltMacaronMgr.MacOwnToLine(m1,lSeg[i]))
						atLeastOne1 = true;
					if(EltMacaronMgr.MacOwnToLine(m2,lSeg[i]))
						atLeastOne2 = true;
				}
				bool bint = atLeastOne1&&atLeastOne2;
				if(!bint)
					return false;
			}
			else
			{
				return false;
			}

			HSV hsv1 = _LNode[_LNode.Count-1].m_Elt.m_HSV;
			HSV hsv2 = _LNode[_LNode.Count-2].m_Elt.m_HSV;										
			if(!EqualUtil.AreSameHSV(hsv1,hsv2))
				return false;
		
			
			EltCargoLine c1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Direction);									
			EltCargoLine c2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Direction);									
			

			List<Vector2> lPntTrapez = shape.m_LPnt;
			if(lPntTrapez.Count!=4)
				return false;
			
			// Sides join consecutive corners of the context quad: c3 (0 to 1) faces c4 (2 to 3),
			// and c5 (1 to 2) faces c6 (3 to 0).
			EltCargoLine c3 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[0],lPntTrapez[1]-lPntTrapez[0]);
			EltCargoLine c4 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[2],lPntTrapez[3]-lPntTrapez[2]);
			
			EltCargoLine c5 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[1],lPntTrapez[2]-lPntTrapez[1]);
			EltCargoLine c6 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[3],lPntTrapez[0]-lPntTrapez[3]);

			// Both macaron lines must be parallel to both sides of one opposite pair; the stored
			// corners keep the quad's order.
			if( ((c1.ArePara(c3)&&c2.ArePara(c3))&&(c1.ArePara(c4)&&c2.ArePara(c4))) 
				|| ((c1.ArePara(c5)&&c2.ArePara(c5))&&(c1.ArePara(c6)&&c2.ArePara(c6))) ) 
			{
				for(int i=0;i<lPntTrapez.Count;i++)
				{
					m_LPnt.Add(LvInst.m_Inst.m_ELtGraphMgr.GetPoint(lPntTrapez[i]));
				}
				return true;
			}
		}
		return false;
	}
	
	override public void ApplyEffect(List<CbInputMgr.CbNode>_LNode)
	{		
		// Indexes four entries of m_LPnt, so a prior Finished TestInput is required.
		EltShapeQuadTrapeze shapeFromCombo = new EltShapeQuadTrapeze(m_LPnt[0].m_Pos,m_LPnt[1].m_Pos,m_LPnt[2].m_Pos,m_LPnt[3].m_Pos,EltBase.State.Constructed);
		EltShapeQuadBase shapesqb = (EltShapeQuadBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(shapeFromCombo, false);
		// The creating macaron is set on the candidate before any branch, even when no matching
		// element is found.
		shapeFromCombo.SetCreatingMacaron((EltMacaron)_LNode[_LNode.Count-1].m_Elt);		
		if(shapesqb != null)
		{
			ActionMorphingShape action = CbDefBk.CreateNewMorphAction(shapeFromCombo);
			bool bValidate = true;
			// With no pending morph, a found parallelogram is left unchanged. Otherwise the
			// context must fit before highlights and a new morph are queued; that morph is
			// coloured from the last macaron and registered in CbDefBk.m_LActMorphShape.
			if(action == null)
			{
				if(shapesqb.GetType() == typeof(EltShapeQuadParallelogram))
					return;
				m_ShapeBase = shapesqb;
				if(!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
					return;
				
				shapesqb.m_DrawCharacter = false;
                shapeFromCombo.m_DrawCharacter = false;                        
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 1].m_Elt));
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 2].m_Elt));
				ActionMorphingShape actionSqbToLine = new ActionMorphingShape(shapesqb,shapeFromCombo,ActionThunder.GetColorRGBFromHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, 1f));
				CbDefBk.m_LActMorphShape.Add(actionSqbToLine);
				LvInst.m_Inst.m_ActMgr.Add(actionSqbToLine);
			}
			else
			{
				// With a pending morph, the rule counts only if the morph is redirected. A target
				// of this type with the same area stops here. Otherwise the morph is redirected
				// only when it neither targets a parallelogram nor starts from a trapeze. This
				// branch skips the context check and highlights.
				bValidate=false;
				EltShapeBase shapeTo = action.m_ShapeTo;
				EltShapeBase shapeFrom = action.m_ShapeFrom;
				
				if(shapeTo.GetType() == shapeFromCombo.GetType() && EltFunc.IsSameArea(shapeTo.m_LPnt, shapeFromCombo.m_LPnt))
				{
					return;
				}				
				if(shapeTo.GetType() != typeof(EltShapeQuadParallelogram)
				&& shapeFrom.GetType() != typeof(EltShapeQuadTrapeze))
				{
					bValidate = true;
					action.EndGoalIfNecessary();
					action.ChangeShapeToTex(shapeFromCombo);
				}
			}
			if(bValidate)
			{
				HpMgr.NotifyRuleExecuted("Trapez_Macaron",EltBase.GetLEltFromAElt(new EltBase[]{_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt}), shapeFromCombo);			
				// Rule validation on the player happens only in HpPlay state, after the
				// rule is reported.
				if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgr.HpMgrState.HpPlay)
				{
					LvInst.m_Inst.m_HpMgr.m_Player.ValidateRule("Trapez_Macaron",new EltBase[1]{shapeFromCombo});
				}
			}   
		}
	}	
}
