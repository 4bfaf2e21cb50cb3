/*
 * Teaches the pinch gesture with a hand animation placed above the screen centre, and stops
 * offering it once the player has zoomed in. Each Update_LL first compares the zoom factor with
 * the previous frame's value. It latches m_IsZoomDone and calls TestBravo if no bravo is showing
 * yet. It then advances m_State through FadeIn, PinchIn, PinchOut, FadeOut and a one-second
 * EndWait to InGame. From InGame the sequence restarts when the delay passes and
 * ComputeCanDoAction returns true. m_PrevZoomValue is written at the end of each update for the
 * next comparison.
 */
using UnityEngine;

public class TutoPinch : TutoControl
{
    enum State { 
        Intro,

        FadeIn,
        PinchIn,
        PinchOut,
        FadeOut,

        EndWait,

        InGame,
    }
    State m_State;

    /// <summary>
    /// How long EndWait holds after the fade-out before returning to InGame.
    /// </summary>
    float m_EndWaitDuration = 1f;
    float m_StartEndWaitTime;

    float m_StartWaitTime;
    
    bool m_IsZoomDone;
    /// <summary>
    /// The zoom factor at the end of the previous update. It defaults to 0 before the first one.
    /// </summary>
    float m_PrevZoomValue;

    /// <summary>
    /// The screen aspect ratio is compared with 1.333 using a tolerance of 0.1. A 1024x768 screen
    /// gives 1.333 and puts the hand 50 units above centre. A 1920x1080 screen gives about 1.78 and
    /// puts it 160 units above.
    /// </summary>
    public TutoPinch()
    {
        // If iPad, adjust the position
        if (EqualUtil.AreSameLength((float)Screen.width / (float)Screen.height, 1.333f, 0.1f))
            m_HandStartPos = new Vector2(GUIUtil.RefScreen.x / 2.0f, GUIUtil.RefScreen.y / 2.0f - 50.0f);
        else
            m_HandStartPos = new Vector2(GUIUtil.RefScreen.x / 2.0f, GUIUtil.RefScreen.y / 2.0f - 160.0f);
    }

    /// <summary>
    /// Once a zoom has been detected, this keeps returning false, because m_IsZoomDone never goes
    /// back to false.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (!base.FindTargetForAction())
            return false;
        
        if (m_IsZoomDone)
            return false;

        return true;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
    }


    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        // The fade-in uses the PinchIn hand pose so it matches the next animation. The fade-out
        // uses PinchOut to match the one before it.
        m_TutoFadeHand.m_HandState = TutoShowTexture.HandState.PinchIn;
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = m_HandStartPos;
        m_TutoFadeHand.StartAction();
    }

    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_HandState = TutoShowTexture.HandState.PinchOut;
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = m_HandStartPos;
        m_TutoFadeHand.StartAction();
    }

    void StartPinchIn()
    {
        m_State = State.PinchIn;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // True selects pinch-in and false selects pinch-out. Both use the same hand position and
        // 1f.
        SetPinchParams(ref m_TutoMoveHand, true, m_HandStartPos, 1f);
        m_TutoMoveHand.StartAction();
    }

    void StartPinchOut()
    {
        m_State = State.PinchOut;
        m_TutoMoveHand = new TutoMoveHandAnim();
        SetPinchParams(ref m_TutoMoveHand, false, m_HandStartPos, 1f);
        m_TutoMoveHand.StartAction();
    }

    void StartEndWait()
    {
        m_State = State.EndWait;
        // EndWait measures from this time.
        m_StartEndWaitTime = Time.time;
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Only Intro is skipped, so the base AbortAll runs even when the state is already InGame.
        if (m_State == State.Intro)
            return; 
        
        // Abort objective
        base.AbortAll();
      
        m_State = State.InGame;
    }

    /// <summary>
    /// Latching: once true it stays true. It needs MouseUtil to report a change and the factor to
    /// be larger than last frame's. For example, going from 1.0 to 1.2 sets it, while going from
    /// 1.2 to 1.0 does not.
    /// </summary>
    void ComputeIsZoomDone()
    {
        if (!m_IsZoomDone)
            m_IsZoomDone = MouseUtil.ZoomFactorHasChanged() && m_PrevZoomValue < GUIUtil.m_ZoomFactor;
    }

    public override bool Update_LL()
    {
        // Update Base Class
        bool bRet = base.Update_LL();
        // End of Tuto => No child to update
        if (!bRet)
            return false;

        // Update zoom
        ComputeIsZoomDone();

        // If zoom detected, test for showing bravo
        if (m_IsZoomDone && !m_ShowBravo)
            TestBravo();

        switch (m_State)
        {
            case State.Intro:
                // If no action is possible, the state stays Intro and the check repeats on each
                // later frame.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                }
                break;

            case State.FadeIn:
                if (!m_TutoFadeHand.Update_LL())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    StartPinchIn();
                }
                break;

            case State.PinchIn:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartPinchOut();
                }
                break;

            case State.PinchOut:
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
                    StartEndWait();
                }
                break;

            case State.EndWait:
                // For example, a fade-out that ends at t=5 gives InGame just after t=6.
                if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
                    SetInGameMode();
                break;

            case State.InGame:
                // Replays go back to FadeIn and use the delay value from the base class unchanged.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                }
                break;
        }
        
        // Not reached when the base update returns false, so the stored value is then left as it
        // was.
        m_PrevZoomValue = GUIUtil.m_ZoomFactor;
        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();
        // Both pinch states share m_TutoMoveHand, and both fades share m_TutoFadeHand.
        switch (m_State)
        {
            case State.PinchIn:
            case State.PinchOut:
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
