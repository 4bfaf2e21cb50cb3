/*
 * Grows a button's scale from 0 to 1 with elastic ease-out over one second, running its own
 * ActionParallel directly.
 */
using UnityEngine;

public class ActionButtonAppears : ActionBase {
    bool                    m_DoAction = false;
    Button                  m_Bt;

    ActionParallel          m_ActP;

    public ActionButtonAppears(Button _bt) {
        m_Bt = _bt;
    }

    override public void StartAction() {
        m_DoAction = true;

        m_ActP = new ActionParallel();
        ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseOut, 0.0f, 1.0f, 1.0f);
        ActI.m_UpdateValue += ()=> { m_Bt.Scale = new Vector2(ActI.GetValue(), ActI.GetValue()); };
        m_ActP.AddAction(ActI);

        m_ActP.StartAction();
    }

    override public bool Update_LL() {
        if (!m_DoAction) {
            EndAction();
            return false;
        }
        // When the parallel finishes this still returns true once; the next call ends the action
        // and returns false.
        m_DoAction = m_ActP.Update_LL();
        return true;
    }

    override public void EndAction() {
    }
}
