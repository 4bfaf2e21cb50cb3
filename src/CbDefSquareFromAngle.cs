using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// se déclenche quand on constate un carré (les angles bougent par 2 mais on ne bouge pas leur diagonals)
/// </summary>
public class CbDefSquareFromAngle : CbDefShape
{
    public CbDefSquareFromAngle()
    {
    }

    /// <summary>
    /// Same bisector test as for the rectangle: four right angles that cancel out give Finished.
    /// </summary>
    public override CbDefBase.CbState TestInput(List<CbInputMgr.CbNode> _LNode)
    {
        if (IsASquare(_LNode))
            return CbDefBase.CbState.Finished;
        return CbDefBase.CbState.NotValid;
    }


    /// <summary>
    /// _LNode contient les angles qui doivent -impérativement- résulter en un carré
    /// </summary>
    /// <param name="_LNode"></param>
    /// <returns></returns>
    bool IsASquare(List<CbInputMgr.CbNode> _LNode)
    {
        // Only the last four nodes count, and each must be exactly EltAngleRight.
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
        for (int i = _LNode.Count - 1; i >= 0; i--)
        {
            if (i <= _LNode.Count - 5)
                break;
            if (_LNode[i].m_Elt is EltAngleRight)
            {
                Vector2 s1 = ((EltAngleRight)_LNode[i].m_Elt).m_Seg1;
                Vector2 s2 = ((EltAngleRight)_LNode[i].m_Elt).m_Seg2;
                // Normalised bisector per angle; four corners of one rectangle sum to about zero.
                // For example, (1,1), (-1,-1), (1,-1) and (-1,1) sum to (0,0).
                Vector2 sumVec = (s1 + s2).normalized;
                angles.Add(sumVec);
            }
            else
                break;
        }
        Vector2 vSum = Vector2.zero;
        bool is90 = false;
        if (angles.Count == 4)
        {
            is90 = true;
            for (int i = 0; i < angles.Count; i++)
                vSum += angles[i];
        }
        // Tolerance of 0.01 on the magnitude of the summed bisectors.
        return is90 && vSum.magnitude < 0.01f;
    }

    /// <summary>
    /// réalise l'effet de la combinaison, en fonction des elt utilisé en combo
    /// </summary>
    /// <param name="_LNode"></param>
    public override void ApplyEffect(List<CbInputMgr.CbNode> _LNode)
    {
        // on récupère les points
        List<Vector2> lp = new List<Vector2>();
        if (_LNode.Count >= 4)
        {
            List<CbInputMgr.CbNode> ln = new List<CbInputMgr.CbNode>();
            // on fait remplir une liste temporaire avec les noeuds à tester en particulier
            for (int i = _LNode.Count - 1; i > _LNode.Count - 5; i--)
                ln.Add(_LNode[i]);

            if (IsASquare(ln))
            {
                for (int i = _LNode.Count - 1; i >= 0; i--)
                {
                    if (i <= _LNode.Count - 5)
                        break;
                    Vector2 v;
                    v = ((EltAngleRight)_LNode[i].m_Elt).m_Pnt;
                    // Exact equality deduplicates the vertices.
                    if (!lp.Contains(v))
                        lp.Add(v);
                }
                // Four distinct corners must remain after deduplication; fewer cannot form a
                // square.
                if (lp.Count < 4)
                    return;
                EltShapeQuadSquare rct = new EltShapeQuadSquare(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                rct.m_DrawCharacter = false;
               
                // on vérifie qu'il n'existe pas déjà un losange avec la même surface
                EltShapeQuadDiamond diamd = new EltShapeQuadDiamond(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                diamd.m_DrawCharacter = false;
                // Unlike the rectangle rule, the source here must be an existing rhombus: four
                // right angles on a rhombus make it a square. Any other quad at these corners is
                // left untouched.
                EltShapeQuadDiamond eltDiam = (EltShapeQuadDiamond)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(diamd, true);
                if (eltDiam != null && eltDiam.GetType() == typeof(EltShapeQuadDiamond))
                {
                    m_ShapeBase = eltDiam;
                    // m_ShapeBase is assigned first because the context check uses it.
                    if (!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
                        return;
                    eltDiam.m_DrawCharacter = false;
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 2].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 3].m_Elt, 1f));
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle((EltAngleBase)_LNode[_LNode.Count - 4].m_Elt, 1f));
                    ActionMorphingShape actMorph = CbDefBk.CreateNewMorphAction(rct);
                    if (actMorph == null)
                    {
                        // The morph starts from the found rhombus, coloured from the newest angle.
                        actMorph = new ActionMorphingShape(eltDiam, rct, ActionThunder.GetColorRGBFromHSV(((EltAngleRight)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle(), 1f));
                        LvInst.m_Inst.m_ActMgr.Add(actMorph);
                        CbDefBk.m_LActMorphShape.Add(actMorph);
                    }
                    else
                    {
                        EltShapeBase shapeTo = actMorph.m_ShapeTo;
                        // si c'est la même forme, on fait rien
                        if (shapeTo.GetType() == rct.GetType() && EltFunc.IsSameArea(shapeTo.m_LPnt, rct.m_LPnt))
                            return;
                        actMorph.EndGoalIfNecessary();
                        actMorph.ChangeShapeToTex(rct);
                    }

                    // eclair
                    ActionThunderAngle act = new ActionThunderAngle(CbInputMgr.m_CbTimer, rct);
                    LvInst.m_Inst.m_ActMgr.Add(act);
                    // Removes any earlier angle thunder on the same angles before registering this
                    // one.
                    CbDefBk.KillIfFoundActThLFromLAngle(act.GetLAngleBase());
                    CbDefBk.m_LActThA.Add(act);

                    // analytics
                    HpMgr.NotifyRuleExecuted("Square_Angle", EltBase.GetLEltFromAElt(_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt, _LNode[_LNode.Count - 3].m_Elt, _LNode[_LNode.Count - 4].m_Elt), rct);
                }
            }
        }
    }

}
