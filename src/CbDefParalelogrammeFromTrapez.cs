/*
 * Turns a trapeze from the combo context into a parallelogram when the last two input macarons
 * share a colour and are parallel to one pair of its opposite sides. ArePara checks the macarons
 * against the trapeze and copies its corners into m_LPnt as graph points. ApplyEffect, which must
 * follow a Finished TestInput, builds the parallelogram from those corners. It then either
 * redirects a pending morph or queues and registers a new one.
 */
using UnityEngine;
using System.Collections.Generic;


public class CbDefParalelogrammeFromTrapez:CbDefShape
{
	List<EltPoint> m_LPnt =new List<EltPoint>();
	
	public CbDefParalelogrammeFromTrapez()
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
		
		// The trapeze is the first context element looked up in the graph; if that lookup is not
		// an EltShapeQuadTrapeze, the input is rejected.
		if(_LNode.Count>=2)
		{
			if(CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count==0)
				return false;
			
			EltShapeBase shape = CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] as EltShapeBase;
			if(shape == null)
				return false;
			
			EltShapeQuadTrapeze trapeze = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(shape, false) as EltShapeQuadTrapeze;
			if(trapeze == null)
				return false;
			
			if(!(_LNode[_LNode.Count-1].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-2].m_Elt is EltMacaron))
				return false;

			HSV hsv1 = _LNode[_LNode.Count-1].m_Elt.m_HSV;
			HSV hsv2 = _LNode[_LNode.Count-2].m_Elt.m_HSV;										
			if(!EqualUtil.AreSameHSV(hsv1,hsv2))
				return false;
			
			EltCargoLine c1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Direction);									
			EltCargoLine c2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Direction);									
			
			Vector2 pPar1=Vector2.zero,
			pPar2=Vector2.zero,
			pPar3=Vector2.zero,
			pPar4=Vector2.zero;
			
			// dir1 and dir2 are the directions of the two segments the trapeze reports as its
			// parallels. A macaron line in the same direction as either, within 0.001, rejects the
			// input.
			trapeze.GetFirstParallel(ref pPar1, ref pPar2);
			trapeze.GetSecondParallel(ref pPar3, ref pPar4);
			
			Vector2 dir1 = (pPar1-pPar2).normalized;
			Vector2 dir2 = (pPar3-pPar4).normalized;
			
			bool ok = true;
			ok &= !EqualUtil.AreSameDirection(c1.GetDirection(),dir1,0.001f);
			ok &= !EqualUtil.AreSameDirection(c1.GetDirection(),dir2,0.001f);
			ok &= !EqualUtil.AreSameDirection(c2.GetDirection(),dir1,0.001f);
			ok &= !EqualUtil.AreSameDirection(c2.GetDirection(),dir2,0.001f);
			
			if(!ok)
				return false;
			
			// Sides join consecutive corners: c3 (corner 0 to 1) faces c4 (2 to 3), and c5 (1 to
			// 2) faces c6 (3 to 0).
			List<Vector2> lPntTrapez = trapeze.m_LPnt;
			if(lPntTrapez.Count!=4)
				return false;
			
			EltCargoLine c3 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[0],lPntTrapez[1]-lPntTrapez[0]);
			EltCargoLine c4 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[2],lPntTrapez[3]-lPntTrapez[2]);
			
			EltCargoLine c5 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[1],lPntTrapez[2]-lPntTrapez[1]);
			EltCargoLine c6 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(lPntTrapez[3],lPntTrapez[0]-lPntTrapez[3]);

			// Each macaron is tested against the support lines in the order c3, c4, c5, c6, and
			// only its first match counts. A match on c3 or c5 sets auMoinsUnParallele, and one on
			// c4 or c6 sets auMoinsUnAutre. Both flags must be set: one macaron on c3 and the
			// other on c4 passes, but both on c3 fails.
			bool auMoinsUnParallele=false;
			bool auMoinsUnAutre=false;
			if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 1].m_Elt),c3.GetLineSupport()))
				auMoinsUnParallele=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 1].m_Elt),c4.GetLineSupport()))
				auMoinsUnAutre=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 1].m_Elt),c5.GetLineSupport()))
				auMoinsUnParallele=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 1].m_Elt),c6.GetLineSupport()))
				auMoinsUnAutre=true;

			if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 2].m_Elt),c3.GetLineSupport()))
				auMoinsUnParallele=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 2].m_Elt),c4.GetLineSupport()))
				auMoinsUnAutre=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 2].m_Elt),c5.GetLineSupport()))
				auMoinsUnParallele=true;
			else if (EltMacaronMgr.MacOwnToLine(((EltMacaron)_LNode[_LNode.Count - 2].m_Elt),c6.GetLineSupport()))
				auMoinsUnAutre=true;

			if (!auMoinsUnParallele || !auMoinsUnAutre)
				return false;

			// Both macaron lines must be parallel to both sides of one opposite pair, either c3
			// and c4 or c5 and c6.
			if( ((c1.ArePara(c3)&&c2.ArePara(c3))&&(c1.ArePara(c4)&&c2.ArePara(c4))) 
				|| ((c1.ArePara(c5)&&c2.ArePara(c5))&&(c1.ArePara(c6)&&c2.ArePara(c6))) ) 
			{
				// Corners are stored in the trapeze's own order, which ApplyEffect passes
				// unchanged to the parallelogram.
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
		EltShapeQuadParallelogram shapeFromCombo = new EltShapeQuadParallelogram(m_LPnt[0].m_Pos,m_LPnt[1].m_Pos,m_LPnt[2].m_Pos,m_LPnt[3].m_Pos,EltBase.State.Constructed);
		EltShapeQuadBase shapesqb = (EltShapeQuadBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(shapeFromCombo, false);
		if(shapesqb != null)
		{
			// Only an element whose exact type is the trapeze is changed; any other shape matching
			// the candidate is ignored.
			if(shapesqb.GetType()==typeof(EltShapeQuadTrapeze))
			{	
				m_ShapeBase = shapesqb;
				if(!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
					return;
				shapesqb.m_DrawCharacter = false;
                shapeFromCombo.m_DrawCharacter = false;                        
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 1].m_Elt));
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 2].m_Elt));
				ActionMorphingShape action = CbDefBk.CreateNewMorphAction(shapeFromCombo);
				if(action != null)
				{
					// If the pending morph already targets a shape of this type with the same
					// area, the effect stops here. At that point the highlights are already
					// queued, but the rule has not been reported.
					EltShapeBase shapeTo = action.m_ShapeTo;
					if(shapeTo.GetType() == shapeFromCombo.GetType() && EltFunc.IsSameArea(shapeTo.m_LPnt, shapeFromCombo.m_LPnt))
					{
						return;
					}
					action.EndGoalIfNecessary();
					action.ChangeShapeToTex(shapeFromCombo);
				}
				else
				{                        
            		// The new morph is coloured from the last macaron's HSV and added to
            		// CbDefBk.m_LActMorphShape as well as to the action manager.
            		ActionMorphingShape actionSqbToDiamond = new ActionMorphingShape(shapesqb,shapeFromCombo,ActionThunder.GetColorRGBFromHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, 1f));
					CbDefBk.m_LActMorphShape.Add(actionSqbToDiamond);
					LvInst.m_Inst.m_ActMgr.Add(actionSqbToDiamond);			
				}
				  
				HpMgr.NotifyRuleExecuted("Parallelogramme_Macaron",EltBase.GetLEltFromAElt(new EltBase[]{_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt}), shapeFromCombo);
			} 
		}
	}	
	
}
