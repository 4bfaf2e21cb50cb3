/*
 * Shows a hand that moves from the base class's start position to the fixed point (200,200),
 * double-taps it and fades out. m_State advances from Intro to PointAndMove, Click, FadeOut and
 * InGame as Update_LL sees each child animation finish. From InGame the sequence replays whenever
 * m_DelayBeforeNextAction has passed and ComputeCanDoAction returns true. OnGUI forwards drawing
 * to the one animation that the current state owns.
 */
using UnityEngine;

public class TutoMoveAndDoubleClick : TutoControl
{
    enum State { 
        Intro,
        FadeIn,
        PointAndMove,
        Click,
        FadeOut,
        InGame,
    }
    State m_State;

    /// <summary>
    /// Always reports a target because the point is fixed. Gating comes only from the
    /// ComputeCanDoAction calls in Update_LL.
    /// </summary>
    protected override bool FindTargetForAction() { return true; }

    /// <summary>
    /// A fixed target, used without AdaptRealToStd conversion.
    /// </summary>
    Vector2 GetClickPos() { return new Vector2(200,200); }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Moves from GetHandStartPos onto the target before the taps.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHandStartPos(), GetClickPos(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartClickingHand()
    {
        m_State = State.Click;
        m_TutoClickHand = new TutoClickHandAnim();
        // SetDoubleTapParams makes the click step a double tap. This is the only difference from
        // the single-click tutorial.
        SetDoubleTapParams(ref m_TutoClickHand, GetClickPos());
        m_TutoClickHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;
        // The fade starts at the tapped point after a 0.5 s wait.
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetClickPos();
        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        // Mirrors the base switch to in-game mode in the local state.
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Intro and InGame own no running child animation, so this returns before calling the base
        // AbortAll.
        if (m_State == State.Intro || m_State == State.InGame)
            return; 
        
        // Abort objective
        base.AbortAll();

        // Destroy/Abort tuto graphical element
        if (m_TutoFadeHand != null)
            m_TutoFadeHand.EndAction();
        if (m_TutoClickHand != null)
            m_TutoClickHand.EndAction();
        if (m_TutoMoveHand != null)
            m_TutoMoveHand.EndAction();
        
        // Aborting lands in InGame, where the next replay waits for the delay.
        m_State = State.InGame;
    }

    public override bool Update_LL()
    {        
        // Update Base Class
        bool bRet = base.Update_LL();
        // End of Tuto => No child to update
        if (!bRet)
            return false;


        // A state only changes when its child's Update_LL returns false. The child is then ended
        // and cleared before the next one starts.
        switch (m_State)
        {
            case State.Intro:
                // When nothing can be done after the intro, m_StartTime is reset so the InGame
                // check waits a full delay.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                    else
                    {
                        m_StartTime = Time.time;
                        m_State = State.InGame;
                    }
                }
                break;


            case State.PointAndMove:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickingHand();
                }
                break;

            case State.Click:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartFade();
                }
                break;

            case State.FadeOut:
                if (!m_TutoFadeHand.Update_LL())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    SetInGameMode();
                }
                break;

            case State.InGame:
                // m_DelayBeforeNextAction becomes 2 s after each check. For example, a check at
                // t=20 means the next one comes after t=22.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    m_DelayBeforeNextAction = 2f;
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                }
                break;
        }

        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();       
        // Only the animation of the current state is drawn.
        switch (m_State)
        {
            case State.PointAndMove:
                m_TutoMoveHand.OnGUI();
                break;

            case State.Click:
                m_TutoClickHand.OnGUI();
                break;

            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;
    }

}
