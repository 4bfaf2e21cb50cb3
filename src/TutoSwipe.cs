/*
 * Demonstrates a swipe gesture at fixed screen positions, with no objective banner and no target
 * condition. Update_LL moves the hand from the base start position to (200,200), then swipes it to
 * (400,180). It then fades the hand out there and idles in InGame, replaying from the pointing
 * stage every 2 seconds. OnGUI draws the animation owned by the current state.
 */
using UnityEngine;

public class TutoSwipe : TutoControl
{
    enum State
    {
        Intro,

        FadeIn,

        PointAndMove,

        DragMove,

        FadeOut,

        InGame
    }

    State m_State;

    /// <summary>
    /// Always reports a target, so only the base class decides whether the swipe is shown.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        return true;
    }

    /// <summary>
    /// Fixed standard-screen positions; the swipe covers +200 on x and -20 on y.
    /// </summary>
    Vector2 GetDragPosStart()
    {
        return new Vector2(200, 200);
    }

    Vector2 GetDragPosEnd()
    {
        return new Vector2(400, 180);
    }

    public override void StartAction()
    {
        base.StartAction();

        m_State = State.Intro;
    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Unlike the point tutorials, the hand travels from GetHandStartPos to the swipe start
        // instead of appearing there.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHandStartPos(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Uses the swipe parameters rather than drag-and-drop, between the two fixed positions.
        SetSwipeParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd());
        m_TutoMoveHand.StartAction();
    }

    /// <summary>
    /// The only fade in this tutorial; it hides the hand at the swipe end and sets the FadeOut
    /// state.
    /// </summary>
    void StartFade()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetDragPosEnd();
        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();

        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Intro and InGame own no running animation, so an abort has nothing to end.
        if (m_State == State.Intro || m_State == State.InGame)
            return;

        base.AbortAll();

        if (m_TutoFadeHand != null)
            m_TutoFadeHand.EndAction();
        if (m_TutoMoveHand != null)
            m_TutoMoveHand.EndAction();

        m_State = State.InGame;
    }

    public override bool Update_LL()
    {
        if (!base.Update_LL())
            return false;

        switch (m_State)
        {
            case State.Intro:
                // Once the intro delay passes, the hand goes straight to pointing when an action
                // is possible; otherwise the clock is reset and the tutorial idles.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                    {
                        StartPointAndMoveHand();
                    }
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

                    StartDragMoveHand();
                }
                break;

            case State.DragMove:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    // The swipe finishing leads directly to the fade at the swipe end.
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
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();

                    // After the first retry, further replays come every 2 seconds.
                    m_DelayBeforeNextAction = 2.0f;

                    if (m_CanDoAction)
                    {
                        StartPointAndMoveHand();
                    }
                }
                break;
        }

        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();

        switch (m_State)
        {
            case State.PointAndMove:
            case State.DragMove:
                m_TutoMoveHand.OnGUI();
                break;

            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }

        return true;
    }
}
