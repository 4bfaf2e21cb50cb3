/*
 * Recognizes a rectangle from four right angles, picked last in a combo, whose corner directions
 * cancel out. It then morphs an existing plain quad, parallelogram or trapeze built on the same
 * corners into a rectangle. IsArectangle reads only the last four nodes and, unlike the
 * length-based diamond, needs no context shape. ApplyEffect takes the corner point of each of the
 * four angles, highlights the angles, and starts or retargets a morph and a thunder action kept in
 * the shared CbDefBk lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// se déclenche quand on constate un rectangle (les angles bougent par 2 mais on ne bouge pas leur diagonals)
/// </summary>
public class CbDefRectangleFromAngle : CbDefShape
{

    public CbDefRectangleFromAngle()
    {
    }

    /// <summary>
    /// Finished only when the last four nodes pass IsArectangle; otherwise NotValid.
    /// </summary>
    public override CbDefBase.CbState TestInput(List<CbInputMgr.CbNode> _LNode)
    {
        if (IsArectangle(_LNode))
            return CbDefBase.CbState.Finished;
        return CbDefBase.CbState.NotValid;
    }


    /// <summary>
    /// _LNode contient les angles qui doivent -impérativement- résulter en un rectangle
    /// </summary>
    /// <param name="_LNode"></param>
    /// <returns></returns>
    bool IsArectangle(List<CbInputMgr.CbNode> _LNode)
    {
        // The check fails at once with fewer than four nodes, or when any of the last four is not
        // exactly EltAngleRight.
        if (_LNode.Count < 4)
            return false;
        // on vérifie le type d'elts
        if (_LNode[_LNode.Count - 1].m_Elt.GetType() != typeof(EltAngleRight) ||
           _LNode[_LNode.Count - 2].m_Elt.GetType() != typeof(EltAngleRight) ||
           _LNode[_LNode.Count - 3].m_Elt.GetType() != typeof(EltAngleRight) ||
           _LNode[_LNode.Count - 4].m_Elt.GetType() != typeof(EltAngleRight))
        {
            return false;
        }
        // on récupère les points
        List<Vector2> angles = new List<Vector2>();
        // For each of the four angles, the normalized sum of its two segment vectors gives the
        // direction halfway between its sides.
        for (int i = _LNode.Count - 1; i >= 0; i--)
        {
            if (i <= _LNode.Count - 5)
                break;
            if (_LNode[i].m_Elt is EltAngleRight)
            {
                Vector2 s1 = ((EltAngleRight)_LNode[i].m_Elt).m_Seg1;
                Vector2 s2 = ((EltAngleRight)_LNode[i].m_Elt).m_Seg2;
                Vector2 sumVec = (s1 + s2).normalized;
                angles.Add(sumVec);
            }
            else
                break;
        }
        // The four directions must cancel out to under 0.01. If the segment vectors point from
        // each corner along its sides, corners (0,0), (2,0), (2,1), (0,1) give (0.71,0.71),
        // (-0.71,0.71), (-0.71,-0.71) and (0.71,-0.71), which sum to zero. A corner facing the
        // wrong way leaves a nonzero sum.
        Vector2 vSum = Vector2.zero;
        bool is90 = false;
        if (angles.Count == 4)
        {
            is90 = true;
            for (int i = 0; i < angles.Count; i++)
                vSum += angles[i];
        }
        return is90 && vSum.magnitude < 0.01f;
    }

    /// <summary>
    /// réalise l'effet de la combinaison
    /// </summary>
    /// <param name="_LNode"></param>
    public override void ApplyEffect(List<CbInputMgr.CbNode> _LNode)
    {
        // on récupère les points
        List<Vector2> lp = new List<Vector2>();
        // With fewer than four nodes the method has no effect.
        if (_LNode.Count >= 4)
        {
            // ln holds the last four nodes in reverse order, so IsArectangle judges exactly those
            // four.
            List<CbInputMgr.CbNode> ln = new List<CbInputMgr.CbNode>();
            // on fait remillir une liste temporaire avec les noeuds à tester en particulier
            for (int i = _LNode.Count - 1; i > _LNode.Count - 5; i--)
                ln.Add(_LNode[i]);

            if (IsArectangle(ln))
            {
                // The corner point of each angle becomes a vertex. Contains compares exactly, so
                // only identical points are merged, and the same angle picked twice leaves fewer
                // than four.
                for (int i = _LNode.Count - 1; i >= 0; i--)
                {
                    if (i <= _LNode.Count - 5)
                        break;
                    Vector2 v;
                    v = ((EltAngleRight)_LNode[i].m_Elt).m_Pnt;
                    if (!lp.Contains(v))
                        lp.Add(v);
                }
                // Four distinct vertices must remain after deduplication; fewer cannot form a
                // rectangle.
                if (lp.Count < 4)
                    return;
                EltShapeQuadRect rct = new EltShapeQuadRect(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                rct.m_DrawCharacter = false;

                // on vérifie qu'il n'existe pas déjà
                EltShapeQuadBase rctTest = new EltShapeQuadBase(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                rctTest.m_DrawCharacter = false;
                // The lookup uses a plain quad on the same corners. Only an existing plain quad,
                // parallelogram or trapeze is morphed; any other result leaves the method without
                // effect.
                EltShapeQuadBase eltrct = (EltShapeQuadBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(rctTest, false);
                if (eltrct != null && (eltrct.GetType() == typeof(EltShapeQuadBase) || eltrct.GetType() == typeof(EltShapeQuadParallelogram) || eltrct.GetType() == typeof(EltShapeQuadTrapeze)))
                {
                    // The matched shape is stored on the combo before the combo is handed to the
                    // context check.
                    m_ShapeBase = eltrct;
                    if (!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
                        return;
                    eltrct.m_DrawCharacter = false;
                    // Each of the four chosen angles gets its own highlight action with 1f.
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 2].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 3].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 4].m_Elt, 1f));
                    ActionMorphingShape actMorph = CbDefBk.CreateNewMorphAction(rct);
                    // Null means no reusable morph exists, so a new morph from the existing quad
                    // to the rectangle is coloured from the last angle and registered in the
                    // action manager and the shared morph list.
                    if (actMorph == null)
                    {
                        actMorph = new ActionMorphingShape(eltrct, rct, ActionThunder.GetColorRGBFromHSV(((EltAngleRight)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle(), 1f));
                        LvInst.m_Inst.m_ActMgr.Add(actMorph);
                        CbDefBk.m_LActMorphShape.Add(actMorph);
                    }
                    else
                    {
                        EltShapeBase shapeTo = actMorph.m_ShapeTo;
                        // si c'est la même forme, on fait rien
                        if (shapeTo.GetType() == rct.GetType() && EltFunc.IsSameArea(shapeTo.m_LPnt, rct.m_LPnt))
                            return;
                        // Otherwise the running morph is ended if needed and redirected to the
                        // rectangle. When it already targeted this rectangle, the method returned
                        // above, skipping thunder and analytics.
                        actMorph.EndGoalIfNecessary();
                        actMorph.ChangeShapeToTex(rct);
                    }

                    // eclair
                    ActionThunderAngle act = new ActionThunderAngle(CbInputMgr.m_CbTimer, rct);
                    LvInst.m_Inst.m_ActMgr.Add(act);
                    // Older thunder actions on the same angles are killed before the new one joins
                    // m_LActThA, so the new action is not yet in that list during the search.
                    CbDefBk.KillIfFoundActThLFromLAngle(act.GetLAngleBase());
                    CbDefBk.m_LActThA.Add(act);


                    // analytics
                    HpMgr.NotifyRuleExecuted("Rectangle_Angle", EltBase.GetLEltFromAElt(_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt, _LNode[_LNode.Count - 3].m_Elt, _LNode[_LNode.Count - 4].m_Elt), rct);
                }
            }
        }
    }

}
