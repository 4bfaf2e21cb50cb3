/*
 * Shrinks a button's scale from 1 to 0 with elastic ease-in over 0.7 s, then removes it from
 * ButtonMgr unless told to keep it.
 */
using UnityEngine;

public class ActionButtonDisappears : ActionBase {
    bool                    m_DoAction = false;
    Button                  m_Bt;

    ActionParallel          m_ActP;

    /// <summary>
    /// False keeps the shrunk button registered in ButtonMgr.
    /// </summary>
    bool m_RemoveBt;

    public ActionButtonDisappears(Button _bt, bool _RemoveBt = true) {
        m_Bt = _bt;
        m_RemoveBt = _RemoveBt;
    }

    override public void StartAction() {
        m_DoAction = true;

        m_ActP = new ActionParallel();
        ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseIn, 1.0f, 0.0f, 0.7f);
        ActI.m_UpdateValue += () => { m_Bt.Scale = new Vector2(ActI.GetValue(), ActI.GetValue()); };
        m_ActP.AddAction(ActI);

        m_ActP.StartAction();
    }

    override public bool Update_LL() {
        if (!m_DoAction) {
            EndAction();
            return false;
        }
        // Returns true once more after completion; the next call runs EndAction, which does the
        // removal.
        m_DoAction = m_ActP.Update_LL();
        return true;
    }

    override public void EndAction() {
        if (m_RemoveBt) {
            ButtonMgr.Instance.RemoveButton(m_Bt);
        }
    }
}
