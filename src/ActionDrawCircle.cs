/*
 * Reveals a circle element progressively by raising its skin's visible percentage over a time
 * proportional to its radius.
 */
using UnityEngine;

public class ActionDrawCircle : ActionBase {
    bool m_DoAction = false;
    public Vector2 m_Pt1 = Vector2.zero;
    public float m_Radius;
    public EltCircle m_Elt;
    float m_Time = 0.0f;
    float m_Duration = 0.3f;
    float m_Avancement;

    public ActionDrawCircle(EltCircle _elt) {
        m_Elt = _elt;
    }

    override public void StartAction() {
        m_DoAction = true;
        m_Pt1 = m_Elt.m_Center;
        m_Radius = m_Elt.m_Radius;
        m_Time = 0.0f;

        m_Elt.m_DrawElt = true;

        // 0.3 s per 80 units of radius: radius 160 takes 0.6 s.
        m_Duration *= (m_Radius / 80.0f);
    }

    override public bool Update_LL() {
        if (!m_DoAction) {
            EndAction();
            return false;
        }
        // Progress is read before time advances, so the first frame shows 0; the update that
        // reaches 1 is followed by one that ends the action.
        m_Avancement = (m_Time / m_Duration);
        SkinLineBase Sk = m_Elt.m_SkinBase as SkinLineBase;
        Sk.m_PercentVisible = m_Avancement;

        m_Time += Time.deltaTime;
        m_DoAction = m_Avancement < 1.0f;
        return true;
    }
}
