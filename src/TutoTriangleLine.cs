/*
 * A tutorial that demonstrates drawing the three sides of a triangle by dragging a hand between
 * three graph points. Update_LL runs a state machine: Intro, then ShowObjective with a caption,
 * FadeIn at the current side's start, PointAndMove, DragMove once per side, FadeOut at the last
 * drag's end, and InGame, which retries from FadeIn on a timer. m_StateMove picks the current
 * side, and GetDragPosStart and GetDragPosEnd turn it into positions through
 * GUIUtil.AdaptRealToStd. The hint is only offered while three points were found and no element
 * has reached TargetComplete.
 */
using UnityEngine;

class TutoTriangleLine : TutoControl
{
    private enum State
    {
        Intro,
        ShowObjective,
        FadeIn,
        PointAndMove,
        DragMove,
        FadeOut,
        InGame
    }

    /// <summary>
    /// The sides in order: P1 to P2, P2 to P3, and P3 back to P1.
    /// </summary>
    private enum StateMove
    {
        Line1,
        Line2,
        Line3
    }

    private State m_State;
    private StateMove m_StateMove;

    private EltPoint m_P1;
    private EltPoint m_P2;
    private EltPoint m_P3;
    public TutoTriangleLine()
    {

    }

    protected override bool FindTargetForAction()
    {
        // Finding fewer than three points in StartAction means there is no target.
        if (m_P1 == null || m_P2 == null || m_P3 == null)
            return false;

        return (LvInst.GetGraphMgr().GetLEltOfState(EltBase.State.TargetComplete).Count == 0);
    }

    private Vector2 GetDragPosStart()
    {
        switch (m_StateMove)
        {
            case StateMove.Line1:
                return GUIUtil.AdaptRealToStd(m_P1.m_Pos);

            case StateMove.Line2:
                return GUIUtil.AdaptRealToStd(m_P2.m_Pos);

            case StateMove.Line3:
                return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
        }

        // Not reached for the defined values; C# needs a return after a switch over an enum.
        return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
    }

    private Vector2 GetDragPosEnd()
    {
        switch (m_StateMove)
        {
            case StateMove.Line1:
                return GUIUtil.AdaptRealToStd(m_P2.m_Pos);

            case StateMove.Line2:
                return GUIUtil.AdaptRealToStd(m_P3.m_Pos);

            case StateMove.Line3:
                return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
        }

        // Fallback matching Line1, as in GetDragPosStart.
        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
    }


    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        m_StateMove = StateMove.Line1;

        // Takes the first three EltPoint elements in index order; fields already set are kept, so
        // a later StartAction reuses them.
        for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); i++)
        {
            EltPoint pt = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if (pt ==null)
                continue;

            if ( m_P1 == null )
            {
                m_P1 = pt;
                continue;
            }

            if ( m_P2 == null )
            {
                m_P2 = pt;
                continue;
            }

            if ( m_P3 == null )
            {
                m_P3 = pt;
                break;
            }
        }
    }

    private void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are the same point, so the hand points at the side's start before the
        // drag.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }
    private void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Drags from the current side's start to its end; the repeated DragMove phases chain the
        // three sides.
        SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd(), true, 0.333f, null);
        m_TutoMoveHand.StartAction();
    }
    private void StartShowObjective()
    {
        m_State = State.ShowObjective;
        // Shown only on the first pass; restarts from InGame go straight to FadeIn.
        m_TutoObjective = new TutoObjectiveAnim("Draw the segments!", 0.6f, 0.35f);
        m_TutoObjective.m_DisplayDuration = 4;
        m_TutoObjective.m_StartPos = m_ObjectivePos;
        m_TutoObjective.StartAction();
    }

    private void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetDragPosStart();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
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
        // There is nothing to stop before the demonstration begins or after it ends.
        if (m_State == State.Intro || m_State == State.InGame)
            return;

        base.AbortAll();

        // Finished children are nulled at each transition, so these checks end only a hand still
        // in use.
        if (m_TutoFadeHand!=null)
            m_TutoFadeHand.EndAction();

        if (m_TutoMoveHand!=null)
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

                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    {
                        m_CanDoAction = ComputeCanDoAction();
                        if (m_CanDoAction)
                        {
                            StartShowObjective();
                        }
                        else
                        {
                            // Unlike TutoTranslate's Intro, a failed check moves to InGame and
                            // restarts the timer, so the next attempt waits
                            // m_DelayBeforeNextAction.
                            m_StartTime = Time.time;
                            m_State = State.InGame;
                        }

                    }
                }
                break;

            case State.ShowObjective:

                // The caption runs until its own Update_LL reports done, then the hand fades in at
                // the current side's start.
                if (!m_TutoObjective.Update_LL())
                {
                    m_TutoObjective.EndAction();
                    m_TutoObjective = null;
                    StartFadeIn();
                }
                break;

            case State.FadeIn:

                {
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        StartPointAndMoveHand();
                    }
                }
                break;

            case State.PointAndMove:

                {
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        StartDragMoveHand();
                    }
                }
                break;

            case State.DragMove:

                {
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        // Line1 and Line2 advance to the next side and drag again without fading;
                        // Line3 fades out.
                        if (m_StateMove == StateMove.Line1)
                        {
                            m_StateMove = StateMove.Line2;
                            StartDragMoveHand();
                        }
                        else if (m_StateMove == StateMove.Line2)
                        {
                            m_StateMove = StateMove.Line3;
                            StartDragMoveHand();
                        }
                        else if (m_StateMove == StateMove.Line3)
                        {
                            // StartFadeOut reads GetDragPosEnd before the reset, so the hand fades
                            // at P1, the end of Line3; after the reset it would be P2.
                            StartFadeOut();
                            m_StateMove = StateMove.Line1;
                        }
                    }
                }
                break;

            case State.FadeOut:

                {
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        // After the fade-out the tutorial goes to InGame through SetInGameMode,
                        // which also runs the base handling.
                        SetInGameMode();
                    }
                }
                break;

            case State.InGame:

                {
                    if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                    {
                        m_StartTime = Time.time;
                        m_CanDoAction = ComputeCanDoAction();
                        // Set on every check, so after the first wait the retries come every 2
                        // seconds.
                        m_DelayBeforeNextAction = 2;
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
        base.OnGUI();

        // Draws the child that the current state steps; Intro and InGame draw only the base.
        switch (m_State)
        {
            case State.ShowObjective:
                m_TutoObjective.OnGUI();
                break;

            case State.PointAndMove:
            case State.DragMove:
                m_TutoMoveHand.OnGUI();
                break;

            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;

        }
        return true;
    }
}
