/*
 * Recognizes four length elements of the same length and color that lie on the border of the
 * current context shape, and turns that shape into a square. TestInput and ApplyEffect both rely
 * on IsASquare, which looks only at the last four input nodes. ApplyEffect gathers the distinct
 * endpoints of those lengths and finds the matching rectangle already in the level graph. It then
 * starts or retargets a morph toward a square, plays a thunder effect and reports that the
 * Square_Length rule ran. Morph and thunder actions are tracked in shared lists on CbDefBk, so
 * later combos reuse or replace them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbDefSquareFromLength : CbDefShape
{
	public CbDefSquareFromLength()
	{}

	/// <summary>
	/// There is no Valid result here: input is Finished once the last four nodes form a square, and
	/// NotValid in every other case.
	/// </summary>
	public override CbDefBase.CbState TestInput(List<CbInputMgr.CbNode> _LNode)
	{
		if (IsASquare(_LNode))
			return CbDefBase.CbState.Finished;
		return CbDefBase.CbState.NotValid;
	}

	/// <summary>
	/// A point matches when both coordinates differ by less than 0.01, so a corner shared by two
	/// sides counts once despite float noise.
	/// </summary>
	bool ListContainPnt(List<Vector2> _l, Vector2 _pnt)
	{
		for (int Cpt = 0; Cpt < _l.Count; ++Cpt)
			if (Mathf.Abs(_l[Cpt].x-_pnt.x)<0.01f)
				if (Mathf.Abs(_l[Cpt].y-_pnt.y)<0.01f)
					return true;
		return false;
	}

	/// <summary>
	/// Checks only the last four nodes, in this order: exact type, distinct IDs, lengths, colors,
	/// then membership in the context shape's border. Any failed step returns false. So does a
	/// context that is undefined or whose first element is not a shape.
	/// </summary>
	bool IsASquare(List<CbInputMgr.CbNode> _LNode)
	{
		List<Vector2> LPnt = new List<Vector2>();
		int Cpt = 0;

		// return false if there isn't enough node
		if (_LNode.Count < 4)
			return false;

		// testint the nodes are length
		if (_LNode[_LNode.Count-1].m_Elt.GetType() != typeof(EltLength) ||
		    _LNode[_LNode.Count-2].m_Elt.GetType() != typeof(EltLength) ||
		    _LNode[_LNode.Count-3].m_Elt.GetType() != typeof(EltLength) ||
		    _LNode[_LNode.Count-4].m_Elt.GetType() != typeof(EltLength))
			return false;

		// testing the length are the same
		float L1 = (_LNode[_LNode.Count-1].m_Elt as EltLength).GetLength();
		float L2 = (_LNode[_LNode.Count-2].m_Elt as EltLength).GetLength();
		float L3 = (_LNode[_LNode.Count-3].m_Elt as EltLength).GetLength();
		float L4 = (_LNode[_LNode.Count-4].m_Elt as EltLength).GetLength();

		// Pairwise ID check over the four nodes, so the same length picked twice cannot count as
		// two sides.
		for (int Cpt1 = _LNode.Count-1; Cpt1 > _LNode.Count-5; Cpt1--)
			for (int Cpt2 = Cpt1-1; Cpt2 > _LNode.Count-5; Cpt2--)
				if (_LNode[Cpt1].m_Elt.m_ID == _LNode[Cpt2].m_Elt.m_ID)
					return false;

		// The three checks link L1 to L2, L3 to L4 and L4 to L1, so the lengths are compared
		// through a chain with a 0.5 tolerance, not every pair directly.
		if (EqualUtil.AreSameLength(L1,L2,0.5f)==false ||
		    EqualUtil.AreSameLength(L3,L4,0.5f)==false ||
		    EqualUtil.AreSameLength(L4,L1,0.5f)==false)
			return false;

		// testing the HSV color on length are all the same
		if (EqualUtil.AreSameHSV(_LNode[_LNode.Count-1].m_Elt.m_HSV, _LNode[_LNode.Count-2].m_Elt.m_HSV)==false ||
		    EqualUtil.AreSameHSV(_LNode[_LNode.Count-3].m_Elt.m_HSV, _LNode[_LNode.Count-4].m_Elt.m_HSV)==false ||
		    EqualUtil.AreSameHSV(_LNode[_LNode.Count-1].m_Elt.m_HSV, _LNode[_LNode.Count-4].m_Elt.m_HSV)==false)
			return false;

		// storing the points
		for (int Cpt1 = _LNode.Count-1; Cpt1 >= 0 && Cpt1 > _LNode.Count-5; Cpt1--)
		{
			if (_LNode[Cpt1].m_Elt is EltLength == false)
				return false;
			Cpt++;
			LPnt.Add((_LNode[Cpt1].m_Elt as EltLength).m_P1);
			LPnt.Add((_LNode[Cpt1].m_Elt as EltLength).m_P2);
		}

		// if there isn't 4 length we can't have a square
		if (Cpt<4)
			return false;

		// checking the length are located on a shape border
		if (CbMgr.m_Inst.m_ContextMgr.m_ContextDefine)
			if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase)
		{
			EltShapeBase OShape = CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] as EltShapeBase;
			List<EltBase> LelmtL = OShape.GetListLengthOnBorder();
			// The context shape must have exactly four border lengths. Any other count fails even
			// when the four chosen lengths match.
			if (LelmtL.Count != 4)
				return false;
			// Each chosen length must be one of those border lengths, so four equal lengths from
			// elsewhere are rejected.
			for (int Cpt1 = _LNode.Count-1; Cpt1 >= 0 && Cpt1 > _LNode.Count-5; Cpt1--)
				if (LelmtL.Contains(_LNode[Cpt1].m_Elt)==false)
					return false;
			return true;
		}

		return false;
	}

	public override void ApplyEffect (List<CbInputMgr.CbNode> _LNode)
	{
		List<Vector2> LPnt = new List<Vector2>();

		if (_LNode.Count >= 4)
		{
			// IsASquare runs on a reversed copy of the last four nodes. Its own last-four window
			// then covers the same four elements.
			List<CbInputMgr.CbNode> LNode = new List<CbInputMgr.CbNode>();

			for (int Cpt1 = _LNode.Count-1; Cpt1 > _LNode.Count-5; Cpt1--)
				LNode.Add(_LNode[Cpt1]);

			if (IsASquare(LNode))
			{
				// Collects distinct endpoints, scanning from the newest node. The four sides of a
				// closed square share corners, so this yields four points in the order they are
				// first met.
				for (int Cpt1 = _LNode.Count-1; Cpt1 >= 0 && Cpt1 > _LNode.Count-5; Cpt1--)
				{
					Vector2 n1 = (_LNode[Cpt1].m_Elt as EltLength).m_P1;
					if (ListContainPnt(LPnt, n1)==false)
						LPnt.Add(n1);
					n1 = (_LNode[Cpt1].m_Elt as EltLength).m_P2;
					if (ListContainPnt(LPnt, n1)==false)
						LPnt.Add(n1);
				}

				// storing all diff points into a square shape 
				if (LPnt.Count>=4)
				{
					// The square and the rectangle are built from the same four corners. The
					// rectangle is what gets searched for in the level, and the square is the
					// morph target.
					EltShapeQuadSquare Square = new EltShapeQuadSquare(LPnt[0],LPnt[1],LPnt[2],LPnt[3], EltBase.State.Constructed);
					Square.m_DrawCharacter = false;
					EltShapeQuadRect Rect = new EltShapeQuadRect(LPnt[0],LPnt[1],LPnt[2],LPnt[3], EltBase.State.Constructed);
					Rect.m_DrawCharacter = false;
					
					// Proceeds only when an equal rectangle already exists and its type is exactly
					// EltShapeQuadRect.
					EltShapeQuadRect Shape = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(Rect,true) as EltShapeQuadRect;
					if (Shape!=null)
						if (Shape.GetType() == typeof(EltShapeQuadRect))
					{
						// Set before ContextFitWithCombo(this), so the combo passed in already
						// carries the found shape.
						m_ShapeBase = (Shape as EltShapeQuadRect);

						if (CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this)==false)
							return;

						//color and create a morphing animation here coloring the rect into a square
						Rect.m_DrawCharacter = false;
						ActionMorphingShape ADMS = CbDefBk.CreateNewMorphAction(Square);
						// Null means no morph is tracked for this target yet. A new one is built
						// from the found rectangle to the square, colored from the newest node's
						// HSV, and registered both in the action manager and in CbDefBk's list.
						if (ADMS==null)
						{
							ADMS = new ActionMorphingShape(Shape, Square, ActionThunder.GetColorRGBFromHSV(_LNode[_LNode.Count-1].m_Elt.m_HSV,1f));
							LvInst.m_Inst.m_ActMgr.Add(ADMS);
							CbDefBk.m_LActMorphShape.Add(ADMS);
						}
						else
						{
							// check if the shape is the same one
							EltShapeBase OldShape = ADMS.m_ShapeTo;
							// Same type and area means this morph is already requested. Returning
							// here also skips the selection restart, the thunder effect and the
							// rule notification.
							if (OldShape.GetType()==Square.GetType() && EltFunc.IsSameArea(OldShape.m_LPnt,Square.m_LPnt))
								return;

							// if not we ends goal and reset it to the new shape
							ADMS.EndGoalIfNecessary();
							ADMS.ChangeShapeToTex(Square);
						}

						_LNode[_LNode.Count-1].m_ActionSelect.RestartSelection();
						_LNode[_LNode.Count-2].m_ActionSelect.RestartSelection();
						_LNode[_LNode.Count-3].m_ActionSelect.RestartSelection();
						_LNode[_LNode.Count-4].m_ActionSelect.RestartSelection();

						// effect for a square
						ActionThunderLength ATL = new ActionThunderLength(CbInputMgr.m_CbTimer, Square);
						LvInst.m_Inst.m_ActMgr.Add(ATL);
						// Earlier thunder actions found for the same lengths are killed before
						// this one joins the shared list.
						CbDefBk.KillIfFoundActThLFromLLEngth(ATL.GetLLengthBase());
						CbDefBk.m_LActThL.Add(ATL);

						HpMgr.NotifyRuleExecuted("Square_Length",EltBase.GetLEltFromAElt(new EltBase[] {_LNode[_LNode.Count-1].m_Elt,_LNode[_LNode.Count-2].m_Elt,_LNode[_LNode.Count-3].m_Elt,_LNode[_LNode.Count-4].m_Elt}), Square);
					}
				}
			}
		}
	}

}
