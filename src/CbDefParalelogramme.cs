/*
 * Recognises a parallelogram from the last four input macarons, taken as two colour-matched pairs,
 * and morphs the matching quadrilateral already in the graph into it. TestInput runs ArePara,
 * which stores four corners in m_LPnt. ApplyEffect reads those corners, so it must follow a
 * Finished result.
 */
using UnityEngine;
using System.Collections.Generic;


public class CbDefParalelogramme:CbDefShape
{
	/// <summary>
	/// Corners from the latest ArePara call, in loop order; cleared at the start of each test and
	/// on a failed count.
	/// </summary>
	List<EltPoint> m_LPnt =new List<EltPoint>();
	
	public CbDefParalelogramme ()
	{
	}
	override public CbState TestInput(List<CbInputMgr.CbNode> _LNode)
	{
		
		m_LPnt.Clear();
		if(ArePara(_LNode))
			return CbState.Finished;
		return CbState.NotValid;		
		
	}
	/// <summary>
	/// Only the last four nodes are read. Nodes 1 and 2 from the end must share an HSV, as must
	/// nodes 3 and 4, but the two pairs may differ from each other.
	/// </summary>
	bool ArePara(List<CbInputMgr.CbNode>_LNode)
	{
		m_LPnt.Clear();
		
		if(_LNode.Count>=4)
		{
			if(!(_LNode[_LNode.Count-1].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-2].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-3].m_Elt is EltMacaron))
				return false;
			if(!(_LNode[_LNode.Count-4].m_Elt is EltMacaron))
				return false;	

			HSV hsv1 = _LNode[_LNode.Count-1].m_Elt.m_HSV;
			HSV hsv2 = _LNode[_LNode.Count-2].m_Elt.m_HSV;										
			HSV hsv3 = _LNode[_LNode.Count-3].m_Elt.m_HSV;
			HSV hsv4 = _LNode[_LNode.Count-4].m_Elt.m_HSV;																
			bool bres = true;
			bres &= EqualUtil.AreSameHSV(hsv1,hsv2);
			bres &= EqualUtil.AreSameHSV(hsv3,hsv4);				
			if(!bres)
				return false;
			
			// Each macaron's point and direction give one line: c1 and c2 come from the first
			// colour pair, c3 and c4 from the second.
			EltCargoLine c1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-1].m_Elt).m_Direction);									
			EltCargoLine c2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-2].m_Elt).m_Direction);									
			EltCargoLine c3 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-3].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-3].m_Elt).m_Direction);									
			EltCargoLine c4 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(((EltMacaron)_LNode[_LNode.Count-4].m_Elt).m_Pnt,((EltMacaron)_LNode[_LNode.Count-4].m_Elt).m_Direction);
			// Each call pairs a line of the first pair with a line of the second, in the order
			// c1-c4, c1-c3, c2-c3, c2-c4. Consecutive corners therefore share a line, so the
			// points run around the shape rather than across it.
			m_LPnt.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo(new EltCargoLine[2]{c1,c4}));
			m_LPnt.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo(new EltCargoLine[2]{c1,c3}));
			m_LPnt.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo(new EltCargoLine[2]{c2,c3}));
			m_LPnt.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo(new EltCargoLine[2]{c2,c4}));
			// Any total other than exactly four points rejects the input and leaves the list
			// empty.
			if(m_LPnt.Count!=4)
				m_LPnt.Clear();				
			return m_LPnt.Count==4;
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
			// Exact type comparison: only these three classes are morphed, and subclasses or other
			// quads are left alone.
			if(shapesqb.GetType()==typeof(EltShapeQuadBase)
				||shapesqb.GetType()==typeof(EltShapeQuadDiamond)
				||shapesqb.GetType()==typeof(EltShapeQuadRect))
			{	
				// m_ShapeBase is set before ContextFitWithCombo receives this combo; if the
				// context does not fit, nothing is queued or reported.
				m_ShapeBase = shapesqb;
				if(!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
					return;
				shapesqb.m_DrawCharacter = false;
				shapeFromCombo.m_DrawCharacter = false;                        
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 1].m_Elt));
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 2].m_Elt));
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 3].m_Elt));
            	LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron((EltMacaron)_LNode[_LNode.Count - 4].m_Elt));
				// If a pending morph action is returned, it is ended if needed and redirected to
				// the new shape; otherwise a new morph from the found shape is queued.
				ActionMorphingShape action = CbDefBk.CreateNewMorphAction(shapeFromCombo);
				if(action != null)
				{
					action.EndGoalIfNecessary();
					action.ChangeShapeToTex(shapeFromCombo);
				}
				else
				{                        
            		ActionMorphingShape actionSqbToDiamond = 
            		new ActionMorphingShape(shapesqb,shapeFromCombo);   
					LvInst.m_Inst.m_ActMgr.Add(actionSqbToDiamond);			
				}

				HpMgr.NotifyRuleExecuted("Parallelogramme_Macaron",EltBase.GetLEltFromAElt(new EltBase[]{_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt, _LNode[_LNode.Count - 3].m_Elt, _LNode[_LNode.Count - 4].m_Elt}), shapeFromCombo);
			}		 						
		}
	}	
}
