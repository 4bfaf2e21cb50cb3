/*
 * Shows a hand that appears at the point one radius from a circle's center along positive x, holds
 * there, traces a drag around the circle and then fades out. It repeats while the level holds
 * exactly one length. StartAction caches the first circle, Update_LL moves through fade-in, point,
 * drag and fade-out as each animation finishes, and OnGUI draws the current animation. It never
 * sends input to the game and leaves the level unchanged.
 */
using UnityEngine;

//Tuto circle to snake
class TutoCbCircleToSnake : TutoControl
{
    //State
    enum State
    {
        Intro,
        FadeIn,
        PointAndMove,
        DragMove,
        FadeOut,
        InGame
    }
    private State m_State = State.Intro;
    //Circle
    EltCircle m_Circle;

    /// <summary>
    /// Does not call base.FindTargetForAction. It requires visible goals, a cached circle and
    /// exactly one length, so the demonstration stops once a second length exists.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible())
            return false;//Goals are not visible
        if (m_Circle == null)
            return false;//No circle
        return LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength.Count == 1;
    }

    //Compute circle anchor postion
    private Vector2 GetCirclePosStart()
    {
        // The start point matches the start angle of 0 passed to the drag.
        return GUIUtil.AdaptRealToStd(m_Circle.m_Center + new Vector2(m_Circle.m_Radius,0));
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        //Find circle
        for(int iEltInd = 0; iEltInd < LvInst.GetGraphMgr().GetEltCount(); ++iEltInd) 
        {
            // Only the first EltCircle in graph order is cached. Without one, FindTargetForAction
            // keeps refusing.
            EltCircle eltCircle = LvInst.GetGraphMgr().GetElt(iEltInd) as EltCircle;
            if (eltCircle != null)
            {
                m_Circle = eltCircle;
                break;
            }
        }
    }

    private void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end coincide, so this step holds the hand on the start point before the drag.
        SetMoveToCardParams(ref m_TutoMoveHand, GetCirclePosStart(), GetCirclePosStart(), .333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Uses the full, unscaled radius and passes Mathf.PI where TutoCbCircleToLength passes
        // m_RotAngle.
        SetDragAndDropFullCircleParams(ref m_TutoMoveHand, GetCirclePosStart(), GUIUtil.AdaptRealToStd(m_Circle.m_Center), m_Circle.m_Radius,Mathf.PI, 0);
        m_TutoMoveHand.StartAction();
    }

    private void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        m_TutoFadeHand.m_StartPos = GetCirclePosStart();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        m_TutoFadeHand.m_StartPos = GetCirclePosStart();
        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        // No level cleanup is done, since no input was simulated.
        base.SetInGameMode();
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        //If nothing is active
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        // Any move or fade animation still set is ended here, in addition to base.AbortAll.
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
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    // A refused check moves to InGame with a fresh m_StartTime, so the next try
                    // waits m_DelayBeforeNextAction instead of running every frame.
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                    else
                    {
                        m_StartTime = Time.time;
                        m_State = State.InGame;
                    }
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

        // Intro and InGame draw nothing beyond what the base class draws.
        switch (m_State)
        {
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
