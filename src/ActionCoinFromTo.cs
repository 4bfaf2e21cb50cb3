/*
 * Moves a coin from one point to another with BackEaseInOut over the given duration and plays a
 * coin sound at start. The interpolator's callback writes m_Pos, and Update_LL copies it to the
 * coin each frame.
 */
using UnityEngine;

public class ActionCoinFromTo : ActionBase {

    public bool             m_DoAction = false;
    SkinLineBase.Coin       m_Coin;
    ActionInterpolateVec    m_ActInterV;

    Vector2 m_StartPos = Vector2.zero;
    Vector2 m_EndPos = Vector2.zero;
    Vector2 m_Pos = Vector2.zero;

    float m_Duration = 1.0f;

    public ActionCoinFromTo(Vector2 _from, Vector2 _to, float _duration) {
        m_StartPos = _from;
        m_EndPos = _to;
        m_Duration = _duration;
    }

    override public void StartAction() {
        m_DoAction = true;

        m_Pos = m_StartPos;

        m_Coin = new SkinLineBase.Coin(m_Pos, true);

        m_ActInterV = new ActionInterpolateVec(InterpolateFct.Equations.BackEaseInOut, m_StartPos, m_EndPos, m_Duration, () => { m_Pos = m_ActInterV.GetValue(); });
        m_ActInterV.StartAction();

        GOMusicMgr.PlayClip2D("Std/Sound/Coin1", 0.7f);
    }

    override public bool Update_LL() {
        // The interpolator is stepped before the coin is placed, so the coin also receives the
        // final position on the last frame.
        m_DoAction = m_ActInterV.Update_LL();
        m_Coin.SetPos(m_Pos);
        if (!m_DoAction) {
            EndAction();
        }

        return m_DoAction;
    }

    /// <summary>
    /// Draws the coin even on the call that reports it finished.
    /// </summary>
    override public bool OnGUI() {
        if (!m_DoAction) {
            EndAction();
        }

        m_Coin.Draw();

        return m_DoAction;
    }
}
