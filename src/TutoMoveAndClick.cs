/*
 * Shows a hand that moves from the base class's start position to the fixed screen point
 * (200,200), taps it once and fades out. Update_LL advances m_State from Intro to PointAndMove,
 * Click, FadeOut and InGame as each child animation reports it has finished. From InGame it
 * replays the same sequence whenever m_DelayBeforeNextAction has passed and ComputeCanDoAction
 * returns true. OnGUI draws only the animation that belongs to the current state.
 */
using UnityEngine;

public class TutoMoveAndClick : TutoControl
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
    /// The target is a fixed point, so this check always succeeds. Whether the hint plays depends
    /// on the ComputeCanDoAction calls in Update_LL.
    /// </summary>
    protected override bool FindTargetForAction() { return true; }

    /// <summary>
    /// A fixed position that is used as is, with no AdaptRealToStd conversion.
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
        // The hand travels from GetHandStartPos to the target over the move animation.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHandStartPos(), GetClickPos(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartClickingHand()
    {
        m_State = State.Click;
        m_TutoClickHand = new TutoClickHandAnim();
        // A single tap. The double-click tutorial differs only in calling SetDoubleTapParams here.
        SetSimpleTapParams(ref m_TutoClickHand, GetClickPos());
        m_TutoClickHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;
        // Starts the fade-out at the tapped point after a 0.5 s wait.
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetClickPos();
        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        // Keeps m_State matched with the base class's in-game mode.
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Intro and InGame have no child animation running, so the base AbortAll is skipped as
        // well.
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
        
        // From InGame the next replay waits m_DelayBeforeNextAction.
        m_State = State.InGame;
    }

    public override bool Update_LL()
    {        
        // Update Base Class
        bool bRet = base.Update_LL();
        // End of Tuto => No child to update
        if (!bRet)
            return false;


        // Each active state polls its animation. On completion the animation is ended, its field
        // nulled, and the next state started on the same frame.
        switch (m_State)
        {
            case State.Intro:
                // If no action is possible after the intro delay, the clock restarts and the
                // tutorial idles in InGame instead of retrying every frame.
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
                // After each check the delay becomes 2 s, so the hint is retried at most once
                // every two seconds.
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
        // Intro and InGame draw nothing of their own.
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
