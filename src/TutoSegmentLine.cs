/*
 * Plays a guided-hand tutorial for joining two points with a segment. When the second point is
 * minimized, it first shows a tap on that point instead. StartAction picks the first two points,
 * and ComputeTutoStep chooses which of the two demos applies. Update_LL fades the hand in and
 * moves it to the start, then branches to a tap on P2 or a drag from P1 to P2, then fades out and
 * idles. The step is re-chosen on every retry from InGame, so once the point is maximized the next
 * replay shows the drag. OnGUI draws the animation of the current state.
 */
using UnityEngine;

internal class TutoSegmentLine : TutoControl
{

    enum State
    {
        Intro,

        ShowObjective,

        FadeIn,

        Click,

        PointAndMove,

        DragMove,

        FadeOut,

        InGame
    }

    /// <summary>
    /// MaximizePt taps P2 to restore it, and DrawSegment drags from P1 to P2.
    /// </summary>
    enum TutoStep
    {
        MaximizePt,

        DrawSegment,
    }

    State m_State;
    TutoStep m_TutoStep;

    EltPoint m_P1, m_P2;

    /// <summary>
    /// The tap step is chosen whenever P2 exists and is minimized; otherwise, including when P2 is
    /// null, the drag step is chosen.
    /// </summary>
    void ComputeTutoStep()
    {
        if(m_P2 != null && m_P2.IsMinimized())
            m_TutoStep = TutoStep.MaximizePt;
        else
            m_TutoStep = TutoStep.DrawSegment;
    }

    /// <summary>
    /// In the tap step an action stays available only while P2 is still minimized; in the drag
    /// step, only while no element has reached TargetComplete.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (m_P1 == null || m_P2 == null)
            return false;

        if(m_TutoStep == TutoStep.MaximizePt)
            return m_P2.IsMinimized();

        return LvInst.GetGraphMgr().GetLEltOfState(EltBase.State.TargetComplete).Count == 0;
    }

    /// <summary>
    /// In the tap step the hand starts at the click position on P2, so the fade-in and pointing
    /// happen where the tap will land.
    /// </summary>
    Vector2 GetDragPosStart()
    {
        if (m_TutoStep == TutoStep.MaximizePt)
            return GetClickPos(); 

        return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
    }

    Vector2 GetDragPosEnd()
    {
        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
    }

    Vector2 GetClickPos()
    {
        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
    }

    public override void StartAction()
    {
        base.StartAction();

        m_State = State.Intro;
        m_TutoStep = TutoStep.MaximizePt;

        // Target points are not skipped here; the first two points in element order become P1 and
        // P2.
        for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); i++)
        {
            EltPoint Pt = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if (Pt != null)
            {
                if (m_P1 == null)
                    m_P1 = Pt;
                else if (m_P2 == null)
                {
                    m_P2 = Pt;
                    break;
                }
            }
        }

        // Replaces the MaximizePt default set above with the step that fits P2's current state.
        ComputeTutoStep();

    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are the same position, so the hand appears in place instead of travelling.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartClickPoint()
    {
        m_State = State.Click;
        m_TutoClickHand = new TutoClickHandAnim();
        // A single tap on P2.
        SetSimpleTapParams(ref m_TutoClickHand, GetClickPos());
        m_TutoClickHand.StartAction();
    }

    void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd(), true);
        m_TutoMoveHand.StartAction();
    }

    void StartFadeIn()
    {
        m_State = State.FadeIn;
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
        // GetDragPosEnd is P2 in both steps, so the fade-out always ends on P2.
        m_TutoFadeHand.m_StartPos = GetDragPosEnd();
        m_TutoFadeHand.StartAction();
    }

    void StartShowObjective()
    {
        m_State = State.ShowObjective;
        m_TutoObjective = new TutoObjectiveAnim("Restore\n the Life Line!", 0.55f, 0.4f);
        m_TutoObjective.m_DisplayDuration = 4.0f;
        m_TutoObjective.m_StartPos = m_ObjectivePos;

        m_TutoObjective.StartAction();
    }

    protected override void SetInGameMode()
	{
		base.SetInGameMode();

        m_State = State.InGame;
	}

	protected override void AbortAll()
	{
		// Intro and InGame own no running animation, so an abort has nothing to end; the click
		// hand is ended too because only this tutorial uses one.
		if(m_State == State.Intro || m_State == State.InGame)
			return;

		base.AbortAll();

		if(m_TutoFadeHand != null)
           m_TutoFadeHand.EndAction();
		if(m_TutoMoveHand != null)
           m_TutoMoveHand.EndAction();
		if(m_TutoClickHand != null)
           m_TutoClickHand.EndAction();

		m_State = State.InGame;
	}

	public override bool Update_LL()
    {
        if (!base.Update_LL())
            return false;

        switch (m_State)
        {
            case State.Intro:
                // Once the intro delay passes, the hand goes straight to the fade-in if an action
                // is possible; otherwise the clock is reset and the tutorial idles in InGame.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                    {
                        StartFadeIn();
                    }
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

                    // The pointing stage is shared; here the path splits into a tap for a
                    // minimized point or a drag for the segment.
                    if (m_TutoStep == TutoStep.MaximizePt)
                        StartClickPoint();
                    else if (m_TutoStep == TutoStep.DrawSegment)
                        StartDragMoveHand();
                }
                break;

            case State.Click:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;

                    // After the tap, the flow rejoins the drag path at the fade-out.
                    StartFadeOut();
                }
                break;

            case State.DragMove:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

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
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();

                    // After the first retry, further retries come every 2 seconds.
                    m_DelayBeforeNextAction = 2.0f;

                    // The step is refreshed before the replay starts, so the fade-in and hand
                    // positions match P2's current state.
                    ComputeTutoStep();
                    if (m_CanDoAction)
                    {
                        StartFadeIn(); ;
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
            case State.ShowObjective:
                m_TutoObjective.OnGUI();
                break;

            case State.PointAndMove:
            case State.DragMove:
                m_TutoMoveHand.OnGUI();
                break;

            // Only the Click state draws the tap animation.
            case State.Click:
                m_TutoClickHand.OnGUI();
                break;
            
            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }

        return true;
    }
}
