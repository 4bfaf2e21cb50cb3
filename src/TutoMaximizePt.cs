/*
 * Runs a tutorial that shows an objective banner, then a hand that points at and taps a minimized
 * point in the level graph. StartAction records the first two minimized EltPoint elements.
 * Update_LL then moves m_State forward one step each time the current child animation finishes:
 * Intro, ShowObjective, FadeIn, PointAndMove, Click, FadeOut, then InGame. From InGame it replays
 * the hand sequence, without the objective, whenever m_DelayBeforeNextAction has passed and
 * ComputeCanDoAction returns true. OnGUI draws only the animation of the current state, and
 * AbortAll ends any live animations and drops to InGame.
 */
using UnityEngine;

class TutoMaximizePt : TutoControl
{
    /// <summary>
    /// ShowObjective is reached only from Intro; replays from InGame re-enter at FadeIn.
    /// </summary>
    enum State { 
        Intro,

        ShowObjective,
        FadeIn,
        PointAndMove,
        Click,
        FadeOut,

        InGame,
    }
    State m_State;
    /// <summary>
    /// m_P1 and m_P2 are set only in StartAction. They stay null when the graph holds fewer
    /// minimized points than needed.
    /// </summary>
    EltPoint m_P1;
    EltPoint m_P2;
 

    /// <summary>
    /// Returns true only when both points were found and at least one still reports IsMinimized.
    /// Once neither does, no target is reported.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (m_P1 == null||m_P2==null)
            return false;
        if(m_P1.IsMinimized()||m_P2.IsMinimized())
        return true;
        return false;
    }

    /// <summary>
    /// The gesture starts on the same point the tap targets.
    /// </summary>
    Vector2 GetDragPosStart() { return GetClickPos(); }
    /// <summary>
    /// Prefers m_P1 while it is minimized, otherwise uses m_P2. The element position is converted
    /// with GUIUtil.AdaptRealToStd before it reaches the animations.
    /// </summary>
    Vector2 GetDragPosEnd() 
    {
        if (m_P1.IsMinimized())
            return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
    }
    /// <summary>
    /// Makes the same choice as GetDragPosEnd, so the tap lands where the fade-out later starts.
    /// </summary>
    Vector2 GetClickPos() 
    {
        if (m_P1.IsMinimized())
            return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
        
    }
    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;

        // Pick the first two minimized points
        for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); i++)
        {
            // Elements that are not EltPoint give null here and are skipped. The first minimized
            // point goes to m_P1, the second to m_P2, and the break stops the scan once both are
            // set.
            EltPoint e = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if (e != null && e.IsMinimized())
            {
                if (m_P1 == null)
                    m_P1 = e;
                else if (m_P2 == null)
                {
                    m_P2 = e;
                    break;
                }
            }
        }
    }


    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Both ends of the move are the same point, so the hand settles on the target instead of
        // travelling across the screen.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartClickPoint()
    {
        m_State = State.Click;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetClickPos());
        m_TutoClickHand.StartAction();
    }

    void StartFadeIn()
    {
        m_State = State.FadeIn;
        // The constructor flag is false here and true in StartFadeOut. The hand appears at the
        // gesture start after a 0.5 s wait.
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetDragPosStart();
        m_TutoFadeHand.StartAction();

    }

    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // For this tutorial the drag end equals the tapped point, so the hand fades out where it
        // tapped.
        m_TutoFadeHand.m_StartPos = GetDragPosEnd();
        m_TutoFadeHand.StartAction();
    }

    void StartShowObjective()
    {
        m_State = State.ShowObjective;
        // m_ObjectivePos comes from the base class. The banner stays up for 4 s before Update_LL
        // moves on to FadeIn.
        m_TutoObjective = new TutoObjectiveAnim("Restore\n the Life Line!", 0.55f,0.4f);
        m_TutoObjective.m_DisplayDuration = 4f;
        m_TutoObjective.m_StartPos = m_ObjectivePos;
        m_TutoObjective.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        // Keeps the local state in step with the base class's switch to in-game mode.
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // In Intro and InGame this class has no running child animation, so even the base AbortAll
        // is skipped.
        if (m_State == State.Intro || m_State == State.InGame)
            return;

        // Abort objective
        base.AbortAll();

        // Destroy/Abort tuto graphical element
        if (m_TutoFadeHand != null)
            m_TutoFadeHand.EndAction();
        if (m_TutoMoveHand != null)
            m_TutoMoveHand.EndAction();
        if (m_TutoClickHand != null)
            m_TutoClickHand.EndAction();

        // Returning to InGame makes Update_LL wait m_DelayBeforeNextAction before any replay.
        m_State = State.InGame;
    }

    public override bool Update_LL()
    {
        // Update Base Class
        bool bRet = base.Update_LL();
        // End of Tuto => No child to update
        if (!bRet)
            return false;


        // Each animated state polls its child's Update_LL. When that returns false, the child is
        // ended, its field cleared and the next step started, all on the same frame.
        switch (m_State)
        {
            case State.Intro:
                // After the intro delay, the objective starts if an action is possible. Otherwise
                // the clock restarts and the tutorial idles in InGame.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();

                    if (m_CanDoAction)
                        StartShowObjective();
                    else
                    {
                        m_StartTime = Time.time;
                        m_State = State.InGame;
                    }
                }
                break;


            case State.ShowObjective:
                if (!m_TutoObjective.Update_LL())
                {
                    m_TutoObjective.EndAction();
                    m_TutoObjective = null;
                    StartFadeIn();
                }
                break;

            case State.FadeIn:
                if (!m_TutoFadeHand.Update_LL())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    StartPointAndMoveHand();
                }
                break;

            case State.PointAndMove:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickPoint();
                }
                break;

            case State.Click:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartFadeOut();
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
                // The delay is set to 2 s after each check. For example, a failed check at t=10 is
                // retried just after t=12.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    m_DelayBeforeNextAction = 2f;
                    if (m_CanDoAction)
                        StartFadeIn();
                }
                break;
        }

        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();
        // Intro and InGame draw nothing beyond base.OnGUI.
        switch (m_State)
        {
            case State.ShowObjective:
                m_TutoObjective.OnGUI();
                break;
            case State.PointAndMove:
                m_TutoMoveHand.OnGUI();
                break;

            case State.Click:
                m_TutoClickHand.OnGUI();
                break;

            case State.FadeOut:
            case State.FadeIn:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;
    }
}
