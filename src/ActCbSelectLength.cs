/*
 * Plays a selection pulse on a length or angle element. For a length the pulse changes its mesh
 * width factor; for an angle it changes the uniform scale of its skin's fx mesh transform. The
 * value eases up from 1 to a peak and back down. StartAction builds a series action for the pulse
 * and puts it, with a highlight action, into a parallel action. Update_LL drives that parallel
 * action each frame and calls EndAction when it finishes, which resets the width factor to 1.
 * Abort and RestartSelection both cancel the running actions first, and RestartSelection then
 * rebuilds them and moves this action to the top of m_Root.
 */
using System;
using UnityEngine;

public class ActCbSelectLength : ActCbSelectBase
{
    EltBase m_Elt;
    public bool m_DoAction = false;
    ActionSerie m_ActS;
    ActionParallel m_ActP;
    /// <summary>
    /// Multiplier on every interpolated value. With the default 1 a length's width factor peaks at
    /// Big, for example 1.5; with 2 it would peak at 3.
    /// </summary>
    float m_coef = 1;
    /// <summary>
    /// Transform of the element's skin fx mesh, found lazily by SetEltTransform. It stays null
    /// while any link of that chain is missing.
    /// </summary>
    Transform m_EltTransform;
    /// <summary>
    /// Reused vector for the angle scale, so no new Vector3 is built each frame.
    /// </summary>
    Vector3 m_AngleScale = Vector3.zero;

    public ActCbSelectLength(EltBase _ELt, float _TimeLength, float _coef = 1)
    {
        m_Elt = _ELt;
        m_SelectionDuration = _TimeLength;
        m_coef = _coef;
    }
    /// <summary>
    /// Leaves m_EltTransform unchanged if the element, its skin or its mesh behaviour is missing,
    /// so the update callbacks retry on later frames.
    /// </summary>
    void SetEltTransform() {
        if (m_Elt != null && m_Elt.m_SkinBase != null && m_Elt.m_SkinBase.m_SkinFxMeshBehaviour != null) {
            m_EltTransform = m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.transform;
        }
    }
    public override void StartAction()
    {
        m_DoAction = true;
        m_ActP = new ActionParallel();
        m_ActS = new ActionSerie();
        
        int NbLoop = 1;
        float Small = 1;
        // Peak of the pulse: angles swell to 1.2 and every other element to 1.5 before falling
        // back to Small.
        float Big = 1.5f;
        if (m_Elt is EltAngleBase) {
            Big = 1.2f;
        } else {
            Big = 1.5f;
        }
        SetEltTransform();

        for (int i = 0; i < NbLoop; i++)
        {
            // The rise lasts only 0.01 s, so the element jumps almost at once to the peak, and the
            // fall back to Small then takes the whole selection duration.
            ActionInterpolate ActIntS = new ActionInterpolate(InterpolateFct.Equations.CubicEaseOut, Small, Big, 0.01f);
            ActIntS.m_UpdateValue += () =>
            {
                if (m_Elt is EltLength)
                {
                    m_Elt.m_SkinBase.SetWidthMeshFactor(ActIntS.GetValue() * m_coef);
                }
                else if (m_Elt is EltAngleBase) {
                    if (m_EltTransform != null) {
                        m_AngleScale.x = m_AngleScale.y = m_AngleScale.z = (ActIntS.GetValue() * m_coef);
                        m_EltTransform.localScale = m_AngleScale;
                    } else {
                        // While the transform is not yet available, this frame only retries the
                        // lookup, and scaling starts on a later update.
                        SetEltTransform();
                    }
                }
            };

            ActionInterpolate ActIntE = new ActionInterpolate(InterpolateFct.Equations.CubicEaseIn, Big, Small, m_SelectionDuration);
            ActIntE.m_UpdateValue += () =>
            {
                if (m_Elt is EltLength) {
                    m_Elt.m_SkinBase.SetWidthMeshFactor(ActIntE.GetValue() * m_coef);
                }
                else if (m_Elt is EltAngleBase) {
                    if (m_EltTransform != null) {
                        m_AngleScale.x = m_AngleScale.y = m_AngleScale.z = (ActIntE.GetValue() * m_coef);
                        m_EltTransform.localScale = m_AngleScale;
                    }
                    else {
                        SetEltTransform();
                    }
                }
            };
            // Series order matters: the rise must end before the fall starts from Big.
            m_ActS.AddAction(ActIntS);
            m_ActS.AddAction(ActIntE);

            Big -= 0.1f;

            Big = Mathf.Max(1.1f, Big);
        }
        m_ActP.AddAction( m_ActS);

        //if Length
        if ( (m_Elt is EltLength) && CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase)
        {
            // This branch runs only for a length when a context is defined and its first element
            // is a shape. A thunder is set up from the shape's face centre to the length's
            // midpoint, tinted with the element's HSV colour.
            Vector2 Center = ((EltShapeBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0]).GetFaceRct().center;

            Vector2 Pt1 = ((EltLength)m_Elt).m_P1;
            Vector2 Pt2 = ((EltLength)m_Elt).m_P2;

            // Unit direction from P2 to P1, along which the thunder's second point oscillates.
            Vector2 Dir = (Pt1 - Pt2).normalized;
            float Dist = (Pt1 - Pt2).magnitude;

            ActionThunder ActTh = new ActionThunder(Center, (Pt1 + Pt2) / 2, m_SelectionDuration);
            ActTh.SetFadeOut(true, 0.3f);
            ActTh.SetSnapAlpha(0);
            ActTh.m_PlaySound = false;
            ActTh.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(m_Elt.m_HSV, 1f), false);
            ActTh.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(m_Elt.m_HSV, 1f), false);


            ActionDelegate AcDel = new ActionDelegate();

            float RandomTempo11 = UnityEngine.Random.Range(-0.1f, 0.1f);
            float RandomTempo12 = UnityEngine.Random.Range(-0.1f, 0.1f) * 0.25f;
            float RandomTempo21 = UnityEngine.Random.Range(-0.1f, 0.1f);
            float RandomTempo22 = UnityEngine.Random.Range(-0.1f, 0.1f) * 0.25f;
            AcDel.DoActionEvent += () =>
            {
                float TimeTempo = Time.time * 10f;
                // The sum of two cosines divided by 5 stays within -0.4..0.4. The second point
                // therefore swings along the length by at most 0.4 × Dist/2, which is 20% of the
                // length on either side of the midpoint. The random tempos are drawn once per
                // StartAction, so each pulse gets its own phase drift.
                float Osc1 = (Mathf.Cos(TimeTempo * (1f + RandomTempo11)) + Mathf.Cos(TimeTempo * (0.33f + RandomTempo12))) / 5f;

                ActTh.SetPnt2((Pt1 + Pt2) / 2 + Dir * Osc1 * (Dist / 2f));

                return true;
            };
        }
        else if ((m_Elt is EltAngleBase) && CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase) {
            Vector2 Center = ((EltShapeBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0]).GetFaceRct().center;
            // Angle variant: the thunder runs from the shape's face centre to the angle's vertex
            // and is coloured from GetHSVAngle.
            ActionThunder ActTh = new ActionThunder(Center, ((EltAngleBase)m_Elt).m_Pnt, m_SelectionDuration);
            ActTh.SetFadeOut(true, 0.3f);
            ActTh.SetSnapAlpha(0);
            ActTh.m_PlaySound = false;
            ActTh.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(((EltAngleBase)m_Elt).GetHSVAngle(), 1f), false);
            ActTh.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(((EltAngleBase)m_Elt).GetHSVAngle(), 1f), false);
        }

        // The highlight is added to the same parallel action and lasts half the selection
        // duration.
        m_ActP.AddAction(new ActionHightLightLengthOrAngle(m_Elt,m_SelectionDuration/2));

        

        m_ActP.StartAction();
    }
    public override bool Update_LL()
    {
        // A null m_ActP, left by CancelAction, is treated like a finished action: EndAction runs
        // and false is returned.
        if (m_ActP==null || !m_ActP.Update_LL())
        {
            m_DoAction = false;
            EndAction();
            return false;
        }

        return true;


    }
    public override void EndAction()
    {
        if (m_Elt != null)
        {
            // Restores the neutral mesh width factor once the pulse is over.
            m_Elt.m_SkinBase.SetWidthMeshFactor(1);
        }
    }
    public override bool OnGUI()
    {

        // Nothing is drawn once the pulse has ended or been cancelled.
        if (m_DoAction && m_ActP != null )
        {
            m_ActP.OnGUI();
        }

        return true;
    }
    void CancelAction()
    {
        // Aborts both actions and clears their references, so a later Update_LL sees null and
        // ends.
        if (m_ActP != null)
        {
            m_ActP.Abort();
            m_ActP = null;
        }
        if (m_ActS != null)
        {
            m_ActS.Abort();
            m_ActS = null;
        }
    }
    public override void Abort()
    {
        CancelAction();
        base.Abort();
    }
    public override void RestartSelection()
    {
        // Cancelling first stops the old series and parallel actions before StartAction replaces
        // them.
        CancelAction();
        StartAction();
        m_Root.PutOnTop(this);
    }
}
