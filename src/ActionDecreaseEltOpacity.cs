/*
 * Fades a line or circle element's alpha from 1 toward 0.15 as time since its creation grows; any
 * other element type makes the action end at once.
 */
using UnityEngine;

public class ActionDecreaseEltOpacity : ActionBase {
    public EltBase m_Elt;
    bool m_DoAction = false;

    float m_Prec = -1;

    public ActionDecreaseEltOpacity(EltBase _elt) {
        m_Elt = _elt;
    }

    override public void StartAction() {
        if (m_Elt != null) {
            if (m_Elt is EltLineBase || m_Elt is EltCircle) {
                m_DoAction = true;
            }
        }
    }

    override public bool Update_LL() {
        if (!m_DoAction) {
            EndAction();
            return false;
        }

        // Alpha = 0.15 + 0.85·e^(−t/1.5); at t = 1.5 s it is about 0.46.
        float LineAlpa = 0.15f + 0.85f * Mathf.Exp(-((Time.time - m_Elt.m_TimeOfCreation) / 1.5f));

        // If the alpha differs from the value written last frame, something else has set it, so
        // the fade stops without writing.
        if (m_Prec != -1 && m_Elt.m_SkinBase.GetColorA() != m_Prec) {
            m_DoAction = false;
            return false;
        }

        m_Elt.m_SkinBase.SetColorA(LineAlpa);
        // Ends once the alpha comes within 0.001 of the 0.15 floor.
        m_DoAction = LineAlpa > 0.15f + 0.001f;
        
        m_Prec = LineAlpa;

        return true;
    }

    override public void EndAction() {
    }
}
