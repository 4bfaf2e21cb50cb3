/*
 * Recognizes a diamond when the last four inputs of a combo are four distinct lengths of matching
 * size and colour that lie on the borders of the current context shape. It then turns the existing
 * plain quad, trapeze or parallelogram into a diamond. TestInput and ApplyEffect both rely on
 * IsLosange, which reads only the last four nodes of the list. ApplyEffect rebuilds the corners
 * from the segment endpoints, finds the existing shape in the level graph, and starts or retargets
 * a morph action and a thunder action kept in the shared CbDefBk lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// se déclenche quand on constate un losange (tous les côtés sont égaux)
/// </summary>
public class CbDefDiamondFromLength : CbDefShape
{
    public CbDefDiamondFromLength()
    {
    }

    /// <summary>
    /// Finished only when the last four nodes form a diamond; any other list, including one with
    /// fewer than four nodes, gives NotValid.
    /// </summary>
    public override CbDefBase.CbState TestInput(List<CbInputMgr.CbNode> _LNode)
    {
        if (IsLosange(_LNode))
            return CbDefBase.CbState.Finished;
        return CbDefBase.CbState.NotValid;
    }


    /// <summary>
    /// A point matches when both coordinates differ by less than 0.01, so (1.000, 2.000) and
    /// (1.005, 1.998) count as the same corner, where an exact Contains would keep both.
    /// </summary>
    private bool ListContainPnt(List<Vector2> _l, Vector2 _pnt)
    {
        for (int i = 0; i < _l.Count; i++)
        {
            if (Mathf.Abs(_l[i].x - _pnt.x) < 0.01f)
                if (Mathf.Abs(_l[i].y - _pnt.y) < 0.01f)
                    return true;
        }
        return false;
    }

    /// <summary>
    /// _LNode contient les angles qui doivent -impérativement- résulter en un losange
    /// </summary>
    /// <param name="_LNode"></param>
    /// <returns></returns>
    bool IsLosange(List<CbInputMgr.CbNode> _LNode)
    {
        // Only indices Count-1 down to Count-4 are examined and earlier nodes are ignored; the
        // exact GetType comparison also rejects subclasses of EltLength.
        if (_LNode.Count < 4)
            return false;
        // on vérifie le type d'elts
        if (_LNode[_LNode.Count - 1].m_Elt.GetType() != typeof(EltLength) ||
           _LNode[_LNode.Count - 2].m_Elt.GetType() != typeof(EltLength) ||
           _LNode[_LNode.Count - 3].m_Elt.GetType() != typeof(EltLength) ||
           _LNode[_LNode.Count - 4].m_Elt.GetType() != typeof(EltLength))
        {
            return false;
        }

        float l1 = ((EltLength)_LNode[_LNode.Count - 1].m_Elt).GetLength();
        float l2 = ((EltLength)_LNode[_LNode.Count - 2].m_Elt).GetLength();
        float l3 = ((EltLength)_LNode[_LNode.Count - 3].m_Elt).GetLength();
        float l4 = ((EltLength)_LNode[_LNode.Count - 4].m_Elt).GetLength();
        // Compares every pair of the four element IDs (six pairs), so picking the same length
        // twice cannot pass as two sides.
        for (int i = _LNode.Count - 1; i > _LNode.Count - 5; i--)
            for (int j = i - 1; j > _LNode.Count - 5; j--)
                if (_LNode[i].m_Elt.m_ID == _LNode[j].m_Elt.m_ID)
                    return false;
        List<Vector2> lp = new List<Vector2>();
        int nbInput = 0;
        // The three comparisons l1-l2, l4-l1 and l3-l4 link all four lengths in one chain, each
        // link within a 0.5 tolerance.
        if (!EqualUtil.AreSameLength(l1, l2, 0.5f) ||
           !EqualUtil.AreSameLength(l3, l4, 0.5f) ||
           !EqualUtil.AreSameLength(l4, l1, 0.5f))
        {
            return false;
        }
        // Colours are chained the same way: last with second, third with fourth, and last with
        // fourth.
        if (!EqualUtil.AreSameHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, _LNode[_LNode.Count - 2].m_Elt.m_HSV) ||
            !EqualUtil.AreSameHSV(_LNode[_LNode.Count - 3].m_Elt.m_HSV, _LNode[_LNode.Count - 4].m_Elt.m_HSV) ||
            !EqualUtil.AreSameHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, _LNode[_LNode.Count - 4].m_Elt.m_HSV))
            return false;

        // on vérifie que ce sont des segs
        for (int i = _LNode.Count - 1; i >= 0; i--)
        {
            // Stops once four nodes have been visited, so the loop reads the same four nodes as
            // the checks above.
            if (i <= _LNode.Count - 5)
                break;
            if (_LNode[i].m_Elt is EltLength)
                nbInput++;
            else
                return false;
            // on récupère les points
            lp.Add(((EltLength)_LNode[i].m_Elt).m_P1);
            lp.Add(((EltLength)_LNode[i].m_Elt).m_P2);
        }
        if (nbInput < 4)
            return false;
        // A diamond is accepted only inside a defined context whose first element is a shape;
        // without one the method returns false even when all length checks pass.
        if (CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase)
        {
            EltShapeBase es = (EltShapeBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
            List<EltBase> l = es.GetListLengthOnBorder();
            // The context shape must have exactly four border lengths, and each of the four chosen
            // lengths must be one of them, so the sides belong to that one quadrilateral.
            if (l.Count != 4)
                return false;
            // on vérifie que nos tests sont basés sur ses bords
            for (int i = _LNode.Count - 1; i >= 0; i--)
            {
                if (i <= _LNode.Count - 5)
                    break;
                if (!l.Contains(_LNode[i].m_Elt))
                    return false;
            }


            return true;
        }

        return false;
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
            // ln holds the last four nodes in reverse order, so IsLosange judges exactly those
            // four.
            List<CbInputMgr.CbNode> ln = new List<CbInputMgr.CbNode>();
            // on fait remplir une liste temporaire avec les noeuds à tester en particulier
            for (int i = _LNode.Count - 1; i > _LNode.Count - 5; i--)
                ln.Add(_LNode[i]);

            if (IsLosange(ln))
            {
                // Neighbouring sides share endpoints, so the eight endpoints collapse to four
                // corners through the 0.01 tolerance: for sides A-B, B-C, C-D, D-A only A, B, C
                // and D remain.
                for (int i = _LNode.Count - 1; i >= 0; i--)
                {
                    if (i <= _LNode.Count - 5)
                        break;
                    Vector2 v;
                    v = ((EltLength)_LNode[i].m_Elt).m_P1;
                    if (!ListContainPnt(lp, v))
                        lp.Add(v);
                    v = ((EltLength)_LNode[i].m_Elt).m_P2;
                    if (!ListContainPnt(lp, v))
                        lp.Add(v);
                }
                // If more than four distinct points are collected, only the first four are used.
                if (lp.Count >= 4)
                {
                    EltShapeQuadDiamond rct = new EltShapeQuadDiamond(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                    rct.m_DrawCharacter = false;

                    // on vérifie qu'il n'existe pas déjà
                    EltShapeQuadBase rctTest = new EltShapeQuadBase(lp[0], lp[1], lp[2], lp[3], EltBase.State.Constructed);
                    rctTest.m_DrawCharacter = false;
                    // The lookup uses a plain quad built on the same corners. Only an existing
                    // plain quad, trapeze or parallelogram is turned into a diamond; any other
                    // result leaves the method without effect.
                    EltShapeQuadBase eltrct = (EltShapeQuadBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(rctTest, false);
                    if (eltrct != null && (eltrct.GetType() == typeof(EltShapeQuadBase) || eltrct.GetType() == typeof(EltShapeQuadTrapeze) || eltrct.GetType() == typeof(EltShapeQuadParallelogram)))
                    {
                        // The matched shape is stored on the combo before the combo is handed to
                        // the context check.
                        m_ShapeBase = eltrct;
                        if (!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
                            return;
                        eltrct.m_DrawCharacter = false;
                        ActionMorphingShape actMorph = CbDefBk.CreateNewMorphAction(rct);
                        // Null means no reusable morph exists, so a new morph from the existing
                        // quad to the diamond is coloured from the last node and registered in the
                        // action manager and the shared morph list.
                        if (actMorph == null)
                        {
                            actMorph = new ActionMorphingShape(eltrct, rct, ActionThunder.GetColorRGBFromHSV(_LNode[_LNode.Count - 1].m_Elt.m_HSV, 1f));
                            CbDefBk.m_LActMorphShape.Add(actMorph);
                            LvInst.m_Inst.m_ActMgr.Add(actMorph);
                        }
                        else
                        {
                            EltShapeBase shapeTo = actMorph.m_ShapeTo;
                            // si c'est la même forme, on fait rien
                            if (shapeTo.GetType() == rct.GetType() && EltFunc.IsSameArea(shapeTo.m_LPnt, rct.m_LPnt))
                                return;
                            // Otherwise the running morph is ended if needed and redirected to the
                            // diamond. When it already targeted the same diamond, the method
                            // returned above, so no selection restart, thunder or analytics
                            // happen.
                            actMorph.EndGoalIfNecessary();
                            actMorph.ChangeShapeToTex(rct);
                        }
                        // Restarts the selection of the four nodes that formed the diamond.
                        _LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
                        _LNode[_LNode.Count - 2].m_ActionSelect.RestartSelection();
                        _LNode[_LNode.Count - 3].m_ActionSelect.RestartSelection();
                        _LNode[_LNode.Count - 4].m_ActionSelect.RestartSelection();
                        // eclair
                        ActionThunderLength act = new ActionThunderLength(CbInputMgr.m_CbTimer, rct);
                        LvInst.m_Inst.m_ActMgr.Add(act);
                        // Older thunder actions on the same lengths are killed before the new one
                        // joins m_LActThL, so the new action is not yet in that list during the
                        // search.
                        CbDefBk.KillIfFoundActThLFromLLEngth(act.GetLLengthBase());
                        CbDefBk.m_LActThL.Add(act);

                        // analytics
                        HpMgr.NotifyRuleExecuted("Diam_Length", EltBase.GetLEltFromAElt(_LNode[_LNode.Count - 1].m_Elt, _LNode[_LNode.Count - 2].m_Elt, _LNode[_LNode.Count - 3].m_Elt, _LNode[_LNode.Count - 4].m_Elt), rct);
                    }
                }
            }
        }
    }

}
