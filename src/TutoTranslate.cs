/*
 * A tutorial that shows a pointing hand demonstrating a leftward drag, and stops offering the hint
 * once the zoom position has moved far enough along x. Update_LL runs a state machine from Intro
 * through FadeIn, ClickWait, ClickIn, ClickMove, FadeOut and EndWait to InGame. It steps one child
 * hand animation at a time and replaces it when that child reports done. OnGUI draws whichever
 * child matches the current state, and from InGame the demonstration restarts at FadeIn whenever
 * ComputeCanDoAction allows it.
 */
using UnityEngine;

public class TutoTranslate : TutoControl
{
    private enum State
    {
        Intro,
        FadeIn,
        ClickWait,
        ClickIn,
        ClickMove,
        FadeOut,
        EndWait,
        InGame
    }

    private State m_State;
    /// <summary>
    /// Seconds held after the fade-out before switching to InGame.
    /// </summary>
    private float m_EndWaitDuration = 1.0f;
    private float m_StartEndWaitTime;
    private float m_StartWaitTime;
    private Vector2 m_StartZoomPos = Vector2.zero;

    private Vector2 m_HandEndPos = Vector2.zero;
    private bool m_IsTranslateDone;
    /// <summary>
    /// Minimum increase in the zoom position's x, compared with its value at construction, that
    /// counts as done.
    /// </summary>
    private float m_DistMin = 100;
    public TutoTranslate()
    {
        // For a ratio near 1.333 (1024 by 768, for instance) the hand's y is half the reference
        // height minus 50; other ratios subtract 160.
        if ( EqualUtil.AreSameLength((float)Screen.width / (float)Screen.height, 1.333f, 0.1f) )
        {
            m_HandStartPos = new Vector2(GUIUtil.RefScreen.x / 2f, (GUIUtil.RefScreen.y / 2f) - 50);
        }
        else
        {
            m_HandStartPos = new Vector2(GUIUtil.RefScreen.x / 2f, (GUIUtil.RefScreen.y / 2f) - 160);
        }

        // The demonstrated drag ends 200 units to the left of the start.
        m_HandEndPos = m_HandStartPos + new Vector2(-200, 0);

        // The baseline for ComputeIsTranslateDone is taken here, not in StartAction.
        m_StartZoomPos = GUIUtil.m_ZoomPos;
    }

    protected override bool FindTargetForAction()
    {
        if (!base.FindTargetForAction())
            return false;

        // Once the translate has been detected, no target is offered.
        if (m_IsTranslateDone)
            return false;

        return true;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
    }

    private void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_HandState = TutoShowTexture.HandState.TranslateStart;
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = m_HandStartPos;
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_HandState = TutoShowTexture.HandState.TranslateStart;
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = m_HandEndPos;
        m_TutoFadeHand.StartAction();
    }

    private void StartClickWait()
    {
        m_State = State.ClickWait;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are the same point, so the hand stays put at the drag start for this
        // phase.
        SetMoveToCardParams(ref m_TutoMoveHand, m_HandStartPos, m_HandStartPos, 0.5f);
        m_TutoMoveHand.m_HandState = TutoShowTexture.HandState.TranslateStart;
        m_TutoMoveHand.StartAction();
    }

    private void StartClickIn()
    {
        m_State = State.ClickIn;
        m_TutoMoveHand = new TutoMoveHandAnim();
        SetDragAndDropParams(ref m_TutoMoveHand, m_HandStartPos, m_HandStartPos, false, 0.5f, null);
        m_TutoMoveHand.m_HandState = TutoShowTexture.HandState.TranslateMove;
        m_TutoMoveHand.StartAction();
    }

    private void StartClickMove()
    {
        m_State = State.ClickMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // The only phase that moves: from the start point to the end point 200 units to the left.
        SetDragAndDropParams(ref m_TutoMoveHand, m_HandStartPos, m_HandEndPos, false, 0.75f, null);
        m_TutoMoveHand.m_HandState = TutoShowTexture.HandState.TranslateMove;
        m_TutoMoveHand.StartAction();
    }

    private void StartEndWait()
    {
        m_State = State.EndWait;
        m_StartEndWaitTime = Time.time;
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Abort has no effect during Intro; in any other state it aborts through the base and
        // falls to InGame, for which OnGUI draws no children.
        if ( m_State == State.Intro )
            return;

        base.AbortAll();
        m_State = State.InGame;
    }

    void ComputeIsTranslateDone()
    {
        if (!m_IsTranslateDone)
        {
            // Latches: once true it is never recomputed. For example, a start x of 0 and a current
            // x of 150 gives 150 > 100, so the translate is done.
            m_IsTranslateDone = MouseUtil.ZoomPosHasChanged() && ((GUIUtil.m_ZoomPos - m_StartZoomPos).x > m_DistMin);
        }
    }
    public override bool Update_LL()
    {
        if (!base.Update_LL())
            return false;

        ComputeIsTranslateDone();
        // TestBravo runs only while m_ShowBravo is still false.
        if ( m_IsTranslateDone && !m_ShowBravo )
        {
            TestBravo();
        }
        switch (m_State)
        {
            case State.Intro:

                {
                    // If ComputeCanDoAction is false, the state stays Intro and the check repeats
                    // on each update, since m_StartTime is not moved.
                    if (Time.time > m_StartTime + m_DelayIntro)
                    {
                        m_CanDoAction = ComputeCanDoAction();
                        if (m_CanDoAction)
                        {
                            StartFadeIn();
                        }
                    }
                }
                break;

            case State.FadeIn:

                {
                    // Children are stepped with Update_LL directly; on completion EndAction is
                    // called, the reference is dropped and the next phase starts in the same
                    // update.
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        StartClickWait();
                    }
                }
                break;

            case State.ClickWait:

                {
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        StartClickIn();
                    }
                }
                break;

            case State.ClickIn:

                {
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        StartClickMove();
                    }
                }
                break;

            case State.ClickMove:

                {
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        StartFadeOut();
                    }
                }
                break;

            case State.FadeOut:

                {
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        StartEndWait();
                    }
                }
                break;

            case State.EndWait:

                {
                    // Waits m_EndWaitDuration (1 s) after the fade-out has finished.
                    if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
                        SetInGameMode();
                }
                break;

            case State.InGame:

                {
                    // Rechecks every m_DelayBeforeNextAction seconds and restarts at FadeIn rather
                    // than Intro.
                    if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                    {
                        m_StartTime = Time.time;
                        m_CanDoAction = ComputeCanDoAction();

                        if (m_CanDoAction)
                        {
                            StartFadeIn();
                        }
                    }
                }
                break;
        }

        return true;
    }

    public override bool OnGUI()
    {
        // The base is drawn first, then the hand for the animated states; Intro, EndWait and
        // InGame add nothing.
        base.OnGUI();

        switch (m_State)
        {
            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;

            case State.ClickWait:
            case State.ClickIn:
            case State.ClickMove:
                m_TutoMoveHand.OnGUI();
                break;
        }
        return true;
    }
}
