/*
 * Plays a guided-hand tutorial that drags from one point to a second and then sweeps a full circle
 * around the first. StartAction picks the two points once. Update_LL then runs a state machine one
 * animation at a time: it ends each finished animation and starts the next. OnGUI draws whichever
 * animation the current state owns. m_StateMove splits the DragMove state into a straight leg and
 * a circular leg. After the fade-out the tutorial idles in InGame and replays from the fade-in,
 * skipping the objective banner, each time the delay expires and an action is possible.
 */
using UnityEngine;

internal class TutoRlCircle : TutoControl
{

    /// <summary>
    /// Stages run in declaration order from Intro to InGame, and only InGame loops back, to FadeIn.
    /// </summary>
    enum State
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
    /// Selects which leg of the drag demo is playing: Line drags from P1 to P2, and Circle sweeps
    /// from P2 around P1.
    /// </summary>
    enum StateMove
    {
        Line,

        Circle
    }


    State m_State;
    StateMove m_StateMove;

    EltPoint m_P1, m_P2;
    /// <summary>
    /// Distance between the two points in standard GUI coordinates, used as the circle radius; for
    /// points at (100,100) and (160,180) it is 100.
    /// </summary>
    float m_CircleRadius;

    /// <summary>
    /// Last hand position seen by OnGUI during the circular leg; GetDragPosEnd returns it so the
    /// fade-out starts where the sweep stopped.
    /// </summary>
    Vector2 m_CircleEndPos = Vector2.zero;

    /// <summary>
    /// Reports an action target only when both points were found and no graph element has yet
    /// reached the TargetComplete state.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (m_P1 == null || m_P2 == null)
            return false;

        return LvInst.GetGraphMgr().GetLEltOfState(EltBase.State.TargetComplete).Count == 0;
    }

    /// <summary>
    /// The straight leg starts on P1 and the circular leg on P2; the trailing return is reached
    /// only if the switch matches neither value.
    /// </summary>
    Vector2 GetDragPosStart()
    {
        switch (m_StateMove)
        {
            case StateMove.Line:
                return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
            case StateMove.Circle:
                return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
        }

        return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
    }

    /// <summary>
    /// In Circle mode the result is not a point position but the hand position captured in OnGUI,
    /// already in standard coordinates.
    /// </summary>
    Vector2 GetDragPosEnd()
    {
        if (m_StateMove == StateMove.Line)
            return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
        else
            return m_CircleEndPos;
    }

    public override void StartAction()
    {
        base.StartAction();

        m_State = State.Intro;
        m_StateMove = StateMove.Line;

        // Walks the graph elements in index order and keeps the first two non-target points, then
        // stops looking.
        for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); i++)
        {
            EltPoint Pt = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if (Pt != null && !Pt.IsTarget())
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

        // Both points are converted to standard coordinates before measuring, so the radius is in
        // the space the hand animation is drawn in.
        m_CircleRadius = (GUIUtil.AdaptRealToStd(m_P1.m_Pos) - GUIUtil.AdaptRealToStd(m_P2.m_Pos)).magnitude;

    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are the same position, so the hand appears at the drag start rather than
        // travelling there.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartDragMoveHand()
    {
        // Recomputed before every drag so the radius follows the points' current positions.
        m_CircleRadius = (GUIUtil.AdaptRealToStd(m_P1.m_Pos) - GUIUtil.AdaptRealToStd(m_P2.m_Pos)).magnitude;

        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        if(m_StateMove == StateMove.Line)
        {
            SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd(), true);
        }
        else if (m_StateMove == StateMove.Circle)
        {
            // Circle centred on P1 and starting at P2, advanced in steps of 360/16 = 22.5 degrees
            // (about 0.393 radians), so one full turn is 16 steps.
            SetDragAndDropCircleParams(ref m_TutoMoveHand, GetDragPosStart(), GUIUtil.AdaptRealToStd(m_P1.m_Pos), 
                                       m_CircleRadius, 360f / 16f * Mathf.Deg2Rad);
        }
        m_TutoMoveHand.StartAction();
    }

    void StartShowObjective()
    {
        m_State = State.ShowObjective;
        m_TutoObjective = new TutoObjectiveAnim("Create a Life Circle!", 0.5f, 0.4f);
        m_TutoObjective.m_DisplayDuration = 4.0f;
        m_TutoObjective.m_StartPos = m_ObjectivePos;

        m_TutoObjective.StartAction();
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
        // The hand offset is subtracted so the fading pointer lines up with where the moving hand
        // was last drawn.
        m_TutoFadeHand.m_StartPos = GetDragPosEnd() - m_TutoFadeHand.m_TutoHandOffset;
        m_TutoFadeHand.StartAction();
    }

	protected override void SetInGameMode()
	{
		base.SetInGameMode();

        m_State = State.InGame;
	}

	protected override void AbortAll()
	{
		// Intro and InGame own no running animation, so there is nothing to end.
		if(m_State == State.Intro || m_State == State.InGame)
			return;

		base.AbortAll();

		if(m_TutoFadeHand != null)
           m_TutoFadeHand.EndAction();
		if(m_TutoMoveHand != null)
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
                // Waits m_DelayIntro after m_StartTime; if no action is possible it resets the
                // clock and drops to InGame, which retries later.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();

                    if (m_CanDoAction)
                    {
                        StartShowObjective();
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

                    StartDragMoveHand();
                }
                break;

            case State.DragMove:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    // The straight leg chains directly into the circular leg; m_StateMove must
                    // change before StartDragMoveHand so the drag starts from P2.
                    if(m_StateMove == StateMove.Line)
                    {
                        m_StateMove = StateMove.Circle;
                        StartDragMoveHand();
                    }
                    else
                    {
                        m_TutoMoveHand = null;

                        // StartFadeOut must run before m_StateMove returns to Line, because
                        // GetDragPosEnd still has to return m_CircleEndPos.
                        StartFadeOut();
                        m_StateMove = StateMove.Line;
                    }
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

                    // After the first retry the interval is 2 seconds, whatever
                    // m_DelayBeforeNextAction held before.
                    m_DelayBeforeNextAction = 2.0f;

                    if (m_CanDoAction)
                    {
                        StartFadeIn();
                    }
                }
                break;
        }

        return true;
    }

    public override bool OnGUI()
    {
		base.OnGUI();

        switch(m_State)
        {
            case State.ShowObjective:
                m_TutoObjective.OnGUI();
                break;

            case State.PointAndMove:
            case State.DragMove:
                m_TutoMoveHand.OnGUI();
                if(m_StateMove == StateMove.Circle)
                {
                    // Sampling the hand on every GUI pass keeps m_CircleEndPos at the last drawn
                    // point of the sweep.
                    m_CircleEndPos = m_TutoMoveHand.m_CurrentActionShowTexture.m_Pos;
                }
                break;

            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }

        return true;
    }


}
