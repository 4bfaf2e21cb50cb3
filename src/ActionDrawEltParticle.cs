/*
 * Traces an element's outline with magic particles: its shape points are taken forward or
 * backward, converted to screen coordinates and handed to an ActionParticlesMagic that this action
 * steps and ends. The position accessors forward to that particle action and need StartAction to
 * have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionDrawEltParticle : ActionBase {
    float m_Duration = 1.0f;
    EltBase m_Elt;
    ActionParticlesMagic m_ActP;

    List<Vector2> m_LPnt;

    int m_Sens;

    public ActionDrawEltParticle(EltBase _elt, float _duration, int _sens) {
        m_Duration = _duration;
        m_Elt = _elt;
        m_Sens = _sens;
    }

    override public void StartAction() {
        m_LPnt = GetPntTransformed(m_Elt, m_Sens);

        if (m_LPnt != null) {
            m_ActP = new ActionParticlesMagic(m_LPnt, m_Duration);
            m_ActP.StartAction();
        }
    }

    override public bool Update_LL() {
        if (m_ActP == null) {
            Debug.Log(m_Elt.GetType().ToString() + "  return null Point shape list");
            return false;
        }

        // When the particle action reports it is done, it is ended before this action.
        if (!m_ActP.Update_LL()) {
            m_ActP.EndAction();
            EndAction();
            return false;
        }
        return true;
    }

    List<Vector2> GetPntTransformed(EltBase _elt, int _sens) {
        List<Vector2> Temp = _elt.GetPntShape();

        List<Vector2> LPnt = new List<Vector2>();
        if (Temp != null) {
            // A positive direction walks from the first point upward; any other value starts at
            // the last point. Unity's Mathf.Sign returns 1 for 0, so a direction of 0 takes only
            // the last point.
            int A = _sens > 0 ? 0 : Temp.Count - 1;

            // Sens horaire ou antisens on rentre les points dans la liste
            for (int i = A; i < Temp.Count && i >= 0; i += (int)Mathf.Sign(_sens)) {
                LPnt.Add(GUIUtil.AdaptRealToScreen(Temp[i]));
            }
        }
        return LPnt;
    }

    public Vector2 GetRealPos() {
        return m_ActP.GetRealPos();
    }

    public Vector2 GetRealPosPrec() {
        return m_ActP.GetRealPosPrec();
    }

    public Vector2 GetScreenPos() {
        return m_ActP.GetScreenPos();
    }

    public void SetParticle(bool _b) {
        m_ActP.SetParticle(_b);
    }
}
