/*
 * Makes a macaron pop in: it starts at the given point with zero zoom, and its zoom and position
 * bounce back to the macaron's original values over 0.5 s.
 */
using UnityEngine;

public class ActionCreateMac : ActionBase {
    public bool             m_DoAction = false;

    EltMacaron              m_Mac;

    ActionParallel          m_ActP;
    ActionInterpolateVec    m_ActVecZoom;
    ActionInterpolateVec    m_ActVecPos;

    Vector2 m_Point = Vector2.zero;

    bool m_EndActionDone;

    public ActionCreateMac(Vector2 _point, EltMacaron _mac) {
        m_Mac = _mac;
        m_Point = _point;
    }

    override public void StartAction() {
        m_DoAction = true;

        // The target zoom and position are captured before being overwritten, because the
        // interpolations aim back at them.
        Vector2 StartZoom = m_Mac.m_FxZoom;
        Vector2 EndPos = m_Mac.m_Pnt;
        m_Mac.SetPos(m_Point);
        m_Mac.m_FxZoom = Vector2.zero;

        m_ActP = new ActionParallel();
        m_ActVecZoom = new ActionInterpolateVec(InterpolateFct.Equations.BounceEaseInOut, Vector2.zero, StartZoom, 0.5f, null);
        m_ActVecZoom.m_UpdateValue += () => { m_Mac.m_FxZoom = m_ActVecZoom.GetValue(); };
        m_ActVecPos = new ActionInterpolateVec(InterpolateFct.Equations.BounceEaseInOut, m_Point, EndPos, 0.5f, null);
        m_ActVecPos.m_UpdateValue += () => { m_Mac.SetPos(m_ActVecPos.GetValue()); };
        m_ActP.AddAction(m_ActVecPos);
        m_ActP.AddAction(m_ActVecZoom);
        m_ActP.StartAction();
    }
    
    override public bool Update_LL() {
        // A null parallel means StartAction never ran.
        if (!m_DoAction || m_ActP == null) {
            EndAction();
            return false;
        }

        m_DoAction = m_ActP.Update_LL();

        return true;
    }

    /// <summary>
    /// The flag ensures the collision counter is incremented only once, however often EndAction is
    /// called.
    /// </summary>
    override public void EndAction() {
        if (!m_EndActionDone) {
            LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;
            m_EndActionDone = true;
        }
    }
}
