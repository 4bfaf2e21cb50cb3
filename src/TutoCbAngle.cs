/*
 * Runs a looping hint that shows the player tapping two angles of the graph one after the other.
 * StartAction picks the angles. Update_LL then walks a state machine each frame: a fade-in at the
 * first angle, a move and tap on it, a move to and tap on the second angle, a fade-out, then a
 * wait before the cycle can repeat. Each phase creates its own helper animation in an inherited
 * field and treats a false return from that helper's Update_LL as its end. It then ends and
 * releases the helper and starts the next phase. OnGUI draws only the helper that belongs to the
 * current state.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

internal class TutoCbAngle : TutoControl
{
    /// <summary>
    /// Phases in the order Update_LL visits them. InGame is the idle wait between two runs of the
    /// hint, and Intro occurs only after StartAction.
    /// </summary>
    private enum State
    {
        Intro,
        FadeIn,
        MoveToAngle1,
        Click1,
        MoveToAngle2,
        Click2,
        FadeOut,
        InGame
    }
    private State m_State;

    /// <summary>
    /// The two angles the hand taps, m_Angle1 first and then m_Angle2. Either stays null when the
    /// graph holds too few non-null angles, and FindTargetForAction then reports no target.
    /// </summary>
    private EltAngleBase m_Angle1;
    private EltAngleBase m_Angle2;

    // Methodes

    public TutoCbAngle() : base()
    {
    }

    /// <summary>
    /// Offers the hint only while the goals are visible and StartAction has found both angles.
    /// </summary>
    override protected bool FindTargetForAction()
    {
        // Sortie des l'action si un des elements n'est pas disponible
        if (!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible()) return false;
        if (m_Angle1 == null || m_Angle2 == null)     return false;
        return true;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        // On cherche le premier angle vu dans le graph
        List<EltAngleBase> l_LAngle = LvInst.GetGraphMgr().GetLAngle();
        // Takes the first two non-null entries in list order and stops. For a list [null, A, B, C]
        // this gives m_Angle1 = A and m_Angle2 = B. Only fields that are still null get filled.
        for (int i = 0; i < l_LAngle.Count; i++)
        {
            EltAngleBase l_Angle = l_LAngle[i];
            if (l_Angle == null) continue;
            if (m_Angle1 == null)
                m_Angle1 = l_Angle;
            else
            if (m_Angle2 == null)
            {
                m_Angle2 = l_Angle;
                break;
            }
        }
    }

    // Getters et Setters

    private Vector2 GetAnglePos1()
    {
        // Recomputed on every call, so each phase aims at the angle's position at the moment it
        // starts. AdaptRealToStd converts that position into the coordinates passed to the hand
        // animations.
        return GUIUtil.AdaptRealToStd(m_Angle1.GetMidPos());
    }

    private Vector2 GetAnglePos2()
    {
        return GUIUtil.AdaptRealToStd(m_Angle2.GetMidPos());
    }

    /////////////// transitions

    private void StartMoveToAngle1()
    {
        // Demarrage de MoveHand
        m_State = State.MoveToAngle1;
        // Both points given are the first angle, unlike the second move, which runs from the first
        // angle to the second.
        m_TutoMoveHand = new TutoMoveHandAnim();
        // On prend en compte le fait que ce soit le Centre Card qui est
        // drive par le clic
        SetMoveToCardParams(ref m_TutoMoveHand, GetAnglePos1(), GetAnglePos1(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle1()
    {
        // Demarrage de ClickHand
        m_State = State.Click1;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos1());
        m_TutoClickHand.StartAction();
    }

    private void StartMoveToAngle2()
    {
        // Demarrage de MoveHand
        m_State = State.MoveToAngle2;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // On prend en compte le fait que ce soit le Centre Card qui est
        // drive par le clic
        SetMoveToCardParams(ref m_TutoMoveHand, GetAnglePos1(), GetAnglePos2(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle2()
    {
        // Demarrage de ClickHand
        m_State = State.Click2;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos2());
        m_TutoClickHand.StartAction();
    }

    private void StartFadeIn()
    {
        // Demarrage du Fade
        m_State = State.FadeIn;
        // Fade-in is built with false and fade-out with true. After a 0.5 wait, this one appears
        // at the first angle, where the following move phase begins.
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetAnglePos1();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        // Demarrage du Fade
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetAnglePos2();
        m_TutoFadeHand.StartAction();
    }

    override protected void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    /// <summary>
    /// In Intro nothing has started yet, so the call returns and the intro timer keeps running. In
    /// any other state the base abort runs and the cycle drops to the idle wait.
    /// </summary>
    override protected void AbortAll()
    {
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        m_State = State.InGame;
    }

    override public bool Update_LL()
    {
        if (!base.Update_LL()) return false;

        switch (m_State)
        {
            case State.Intro:
                // If no action is possible once m_DelayIntro has passed, the timer restarts and
                // the state drops to InGame. The next check then waits m_DelayBeforeNextAction
                // instead of repeating every frame.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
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

            // Each animated phase below ends its helper, clears the field and starts the next
            // phase as soon as the helper's Update_LL returns false.
            case State.FadeIn:
                if (!m_TutoFadeHand.Update_LL())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    StartMoveToAngle1();
                }
                break;

            case State.MoveToAngle1:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickAngle1();
                }
                break;

            case State.Click1:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartMoveToAngle2();
                }
                break;

            case State.MoveToAngle2:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickAngle2();
                }
                break;

            case State.Click2:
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
                // Rechecks at most once per m_DelayBeforeNextAction. The timer resets before the
                // check, so a refusal waits a full delay again.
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

    override public bool OnGUI()
    {
        base.OnGUI();

        // Intro and InGame draw no helper, so nothing extra is shown between runs.
        switch (m_State)
        {
            case State.MoveToAngle1:
            case State.MoveToAngle2:
                m_TutoMoveHand.OnGUI();
                break;

            case State.Click1:
            case State.Click2:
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
