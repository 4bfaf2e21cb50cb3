using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// se déclenche quand on constate que l'angle est de 90° dans une forme supérieure (2 segments dessus)
/// </summary>
public class CbDefTriRectFromAngle : CbDefShape
{
    public EltShapeTriBase m_TriBase;
    public CbDefTriRectFromAngle()
    {
    }

    /// <summary>
    /// Finished when the newest node is a right angle and the context is a triangle.
    /// </summary>
    public override CbDefBase.CbState TestInput(List<CbInputMgr.CbNode> _LNode)
    {
        if (IsTriRect(_LNode))
            return CbDefBase.CbState.Finished;
        return CbDefBase.CbState.NotValid;
    }


    /// <summary>
    /// le dernier élément est un angle droit et le contexte courant est un triangle
    /// </summary>
    /// <param name="_LNode"></param>
    /// <returns></returns>
    bool IsTriRect(List<CbInputMgr.CbNode> _LNode)
    {
        // lp and nbInput are never read in this method.
        List<Vector2> lp = new List<Vector2>(); // l'ensemble des points du polygone
        int nbInput = 0;
        // il faut au moins un élément
        if (_LNode.Count < 1)
            return false;

        // on vérifie le type d'elts
        if (_LNode[_LNode.Count - 1].m_Elt.GetType() != typeof(EltAngleRight))
        {
            return false;
        }

        // on vérifie que le contexte est valide
        if (CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeTriBase)
        {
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
        m_TriBase = null;
        List<Vector2> lp = new List<Vector2>();
        if (_LNode.Count >= 1)
        {
            List<CbInputMgr.CbNode> ln = new List<CbInputMgr.CbNode>();
            // on fait remplir une liste temporaire avec les noeuds à tester en particulier
            ln.Add(_LNode[_LNode.Count - 1]);

            if (IsTriRect(ln))
            {
                m_TriBase = (EltShapeTriBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
                // on prend les points du triangle
                lp.AddRange(m_TriBase.GetPntShape());

                // on crée le rect
                if (lp.Count >= 3)
                {
                    EltShapeTriRect rct = new EltShapeTriRect(lp[0], lp[1], lp[2], EltBase.State.Constructed);
                    rct.m_DrawCharacter = false;

                    // on vérifie qu'il n'existe pas déjà
                    EltShapeTriBase rctTest = new EltShapeTriBase(lp[0], lp[1], lp[2], EltBase.State.Constructed);
                    rctTest.m_DrawCharacter = false;
                    EltShapeTriBase eltrct = (EltShapeTriBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(rctTest, false);
                    // Only a plain or isosceles triangle at these points is morphed into a right
                    // triangle.
                    if (eltrct != null && (eltrct.GetType() == typeof(EltShapeTriBase) || eltrct.GetType() == typeof(EltShapeTriIso)))
                    {
                        m_ShapeBase = eltrct;
                        if (!CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this))
                            return;
                        eltrct.m_DrawCharacter = false;
                        rct.m_DrawCharacter = false;
                        ActionMorphingShape actMorph = CbDefBk.CreateNewMorphAction(rct);
                        // Created before the null check but only added when no morph exists yet;
                        // otherwise it is discarded.
                        ActionMorphingShape actMorphSurimpose = new ActionMorphingShape(eltrct, rct, ActionThunder.GetColorRGBFromHSV(((EltAngleRight)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle(), 1f));
                        // When a morph already exists, no new morph, sound or selection restart
                        // happens, but the thunder and analytics still run.
                        if (actMorph == null)
                        {
                            LvInst.m_Inst.m_ActMgr.Add(actMorphSurimpose);
                            _LNode[_LNode.Count - 1].m_ActionSelect.RestartSelection();
                            // Records when the morph began in the shared laser timer.
                            CbDefBk.m_LazerStartTime = Time.time;
                            CbDefBk.m_LActMorphShape.Add(actMorphSurimpose);
                            // sfx
                            GOMusicMgr.PlayClip2D("Sounds/Gameplay/win-win-double-long", 1f, false);
                        }
                        // eclair
                        ActionThunderAngle act = new ActionThunderAngle(CbInputMgr.m_CbTimer, rct.GetFaceRct().center, new EltAngleBase[] { (EltAngleBase)_LNode[_LNode.Count - 1].m_Elt });
                        LvInst.m_Inst.m_ActMgr.Add(act);
                        CbDefBk.KillIfFoundActThLFromLAngle(act.GetLAngleBase());
                        CbDefBk.m_LActThA.Add(act);
                        HpMgr.NotifyRuleExecuted("TriRect_Angle", EltBase.GetLEltFromAElt(_LNode[_LNode.Count - 1].m_Elt), rct);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Point match with a 0.01 tolerance per axis; it is not called anywhere in this class.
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
}
