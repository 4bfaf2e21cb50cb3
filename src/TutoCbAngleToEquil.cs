/*
 * Guides the player with an animated hand: first select a triangle shape, then tap three angles in
 * turn. The demonstration repeats while no equilateral triangle exists in the level. StartAction
 * caches the first three points and the first three angles of the graph. Update_LL then steps a
 * linear state machine in which each Start* method creates one hand animation, and each finished
 * animation triggers the next Start* call; OnGUI draws whichever animation the current state owns.
 * When the tutorial cannot be interrupted it also drives the game itself: it selects the head and
 * sends input events to each angle, and when it finishes it swaps the equilateral triangle for a
 * plain starter triangle and removes the isosceles shape.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

////Tuto angle to equilateral triangle
class TutoCbAngleToEquil : TutoControl
{
    //State
    enum State
    {
        /// <summary>
        /// Intro waits for the first delay. FadeIn through FadeOut play in declaration order,
        /// except that MoveToHead and ClickHead are skipped when a selection already exists. InGame
        /// waits between repeats.
        /// </summary>
        Intro,
        FadeIn,
        MoveToHead,
        ClickHead,
        MoveToAngle1,
        Click1,
        MoveToAngle2,
        Click2,
        MoveToAngle3,
        Click3,
        FadeOut,
        InGame
    }
    /// <summary>
    /// Update_LL, OnGUI and AbortAll read this. OnGUI uses it to choose which of the three
    /// animation fields to draw, so every Start* method sets it in the same call that creates that
    /// animation.
    /// </summary>
    private State m_State = State.Intro;
    //Triangle precomputation
    EltPoint m_P1;
    EltPoint m_P2;
    EltPoint m_P3;
    //Angle to find
    EltAngleBase m_Angle1;
    EltAngleBase m_Angle2;
    EltAngleBase m_Angle3;
    //Head to find
    EltShapeTriBase m_Head;

    //Action context
    ActionContext m_ActContext;

    /// <summary>
    /// Offers the demonstration only when the base checks pass, all three points and all three
    /// angles were cached, and the level holds no EltShapeTriEquil yet.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (!base.FindTargetForAction())
            return false;
        if ((m_P1 == null) || (m_P2 == null) || (m_P3 == null))
            return false;//No point
        if ((m_Angle1 == null) || (m_Angle2 == null) || (m_Angle3 == null))
            return false;//No angle found
        //If we already have triangle in the level, too bad
        return LvInst.GetGraphMgr().GetLEltFromType<EltShapeTriEquil>().Count == 0;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        //Precompute triangle
        for (int iEltInd = 0; iEltInd < LvInst.GetGraphMgr().GetEltCount(); ++iEltInd)
        {
            EltPoint eltPnt = LvInst.GetGraphMgr().GetElt(iEltInd) as EltPoint;
            if (eltPnt != null)
            {
                if (m_P1 == null)
                {
                    m_P1 = eltPnt;
                }
                else if (m_P2 == null)
                {
                    m_P2 = eltPnt;
                }
                else if (m_P3 == null)
                {
                    m_P3 = eltPnt;
                    break;
                }
            }
        }
        //Precompute angles
        List<EltAngleBase> lAngle = LvInst.GetGraphMgr().GetLAngle();
        // The angles use the same fill-in-order scheme, and null entries are skipped rather than
        // counted.
        for (int iAngleInd = 0; iAngleInd < lAngle.Count; ++iAngleInd)
        {
            EltAngleBase eltAngle = lAngle[iAngleInd];
            if (eltAngle != null)
            {
                if (m_Angle1 == null)
                {
                    m_Angle1 = eltAngle;
                }
                else if (m_Angle2 == null)
                {
                    m_Angle2 = eltAngle;
                }
                else if (m_Angle3 == null)
                {
                    m_Angle3 = eltAngle;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false whenever the tutorial cannot be interrupted, because in that mode it performs
    /// the selection itself. Otherwise any element in the current context counts, not specifically
    /// the triangle.
    /// </summary>
    private bool IsTriangleSelected()
    {
        //If we want not interrupt user during action (no point to select element at handeling shape)
        if (!m_CanBeInterrupted)
            return false;
        return CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count > 0;
    }

    private Vector2 GetAnglePos1()
    {
        // An angle's position is its mid position converted from real to standard GUI coordinates,
        // which is the space the hand animations are given.
        return GUIUtil.AdaptRealToStd(m_Angle1.GetMidPos());
    }

    private Vector2 GetAnglePos2()
    {
        return GUIUtil.AdaptRealToStd(m_Angle2.GetMidPos());
    }

    private Vector2 GetAnglePos3()
    {
        return GUIUtil.AdaptRealToStd(m_Angle3.GetMidPos());
    }

    private void StartMoveToAngle1()
    {
        m_State = State.MoveToAngle1;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // When something is already selected the head step was skipped, so the hand starts on
        // angle 1 and does not travel. Otherwise it travels from the head's middle.
        Vector2 startPos = IsTriangleSelected() ? GetAnglePos1() : GetHeadPos();
        SetMoveToCardParams(ref m_TutoMoveHand, startPos, GetAnglePos1(), .333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle1()
    {
        m_State = State.Click1;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos1());
        m_TutoClickHand.StartAction();
        // In non-interruptible mode the tap is made real by sending an input event to the angle.
        if (!m_CanBeInterrupted)
            AddInputEvent(m_Angle1);
    }

    private void StartMoveToAngle2()
    {
        m_State = State.MoveToAngle2;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Each move starts where the previous tap happened, so the hand goes from angle 1 to angle
        // 2 and then to angle 3.
        SetMoveToCardParams(ref m_TutoMoveHand, GetAnglePos1(), GetAnglePos2(), .333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle2()
    {
        m_State = State.Click2;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos2());
        m_TutoClickHand.StartAction();
        if (!m_CanBeInterrupted)
            AddInputEvent(m_Angle2);
    }

    private void StartMoveToAngle3()
    {
        m_State = State.MoveToAngle3;
        m_TutoMoveHand = new TutoMoveHandAnim();
        SetMoveToCardParams(ref m_TutoMoveHand, GetAnglePos2(), GetAnglePos3(), .333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle3()
    {
        m_State = State.Click3;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos3());
        m_TutoClickHand.StartAction();
        if (!m_CanBeInterrupted)
            AddInputEvent(m_Angle3);
    }

    private void StartFadeIn()
    {
        //Find head if present
        List<EltShapeTriIso> lIso = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriIso>();
        if (lIso.Count > 0)
            m_Head = lIso[0];
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        // The start position mirrors the one in StartMoveToAngle1, so the hand appears where the
        // next move begins.
        m_TutoFadeHand.m_StartPos = IsTriangleSelected() ? GetAnglePos1() : GetHeadPos();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        // The hand fades out on angle 3, where the last tap ended.
        m_TutoFadeHand.m_StartPos = GetAnglePos3();
        m_TutoFadeHand.StartAction();
    }

    private Vector2 GetHeadPos()
    {
        // Taking the first entry requires at least one EltShapeTriBase in the graph. This call
        // also stores that entry in m_Head, and StartClickHead relies on that.
        List<EltShapeTriBase> lHead = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriBase>();
        m_Head = lHead[0];
        return GUIUtil.AdaptRealToStd(m_Head.m_Middle);
    }

    private void StartClickHead()
    {
        m_State = State.ClickHead;
        m_TutoClickHand = new TutoClickHandAnim();
        // GetHeadPos runs while the arguments are built, so m_Head is already current when
        // InitNewContext selects it below.
        SetSimpleTapParams(ref m_TutoClickHand, GetHeadPos());
        m_TutoClickHand.StartAction();
        if (!m_CanBeInterrupted)
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Head });
    }

    private void StartMoveToHead()
    {
        m_State = State.MoveToHead;
        if (m_TutoMoveHand == null)
            m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are both the head's middle, so the hand appears there without travelling.
        // An existing move animation is reused rather than replaced.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHeadPos(), GetHeadPos(), .2f);
        m_TutoMoveHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        // In non-interruptible mode the tutorial changed the level itself, so it undoes those
        // changes before returning control.
        if (!m_CanBeInterrupted)
        {
            //Remove triangle
            List<EltShapeTriEquil> lTriEquil = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriEquil>();
            if (lTriEquil.Count > 0)
            {
                EltShapeTriEquil eltTriEquil = lTriEquil[0];
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(eltTriEquil);
                //Create custom triangle
                EltShapeTriBase eltTri = new EltShapeTriBase(eltTriEquil.m_LPnt[0], eltTriEquil.m_LPnt[1],
                    eltTriEquil.m_LPnt[2], EltBase.State.Starter);
                LvInst.m_Inst.m_ELtGraphMgr.AddElt(eltTri, 0, null);
            }
            //Remove head
            List<EltShapeTriIso> lTriIso = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriIso>();
            if (lTriIso.Count > 0)
            {
                EltShapeTriIso eltTriIso = lTriIso[0];
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(eltTriIso);
            }
            //Abort eventual angle change during time expl
            AbortThunderAngleAction();
            // Clears the head selection made by StartClickHead.
            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
        }
        base.SetInGameMode();
        m_State = State.InGame;
    }

    /// <summary>
    /// In Intro no animation has started, so there is nothing to abort and the state stays Intro.
    /// In any other state it jumps to InGame, so the repeat timer takes over.
    /// </summary>
    protected override void AbortAll()
    {
        //If nothing is active
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        m_State = State.InGame;
    }

    public override bool Update_LL()
    {
        if (!base.Update_LL())
            return false;

        // When an animation's Update_LL returns false it has finished. The handler then ends it,
        // clears its field and starts the next step, so only one animation is live at a time.
        switch (m_State)
        {
            case State.Intro:
                // If ComputeCanDoAction returns false the state stays Intro and this check runs
                // again on every later frame, because m_StartTime is not moved here.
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
                    // If a selection was already made, the hand skips the head and goes straight
                    // to the angles.
                    if (IsTriangleSelected())
                        StartMoveToAngle1();
                    else
                        StartMoveToHead();
                }
                break;
            case State.MoveToHead:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickHead();
                }
                break;
            case State.ClickHead:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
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
                    StartMoveToAngle3();
                }
                break;
            case State.MoveToAngle3:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickAngle3();
                }
                break;
            case State.Click3:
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
                // m_StartTime is reset before the check, so a refused check waits another full
                // m_DelayBeforeNextAction. For example, with a delay of 2 and a check at time 10,
                // the next check comes after 12.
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
            case State.MoveToHead:
            case State.MoveToAngle1:
            case State.MoveToAngle2:
            case State.MoveToAngle3:
                m_TutoMoveHand.OnGUI();
                break;
            case State.ClickHead:
            case State.Click1:
            case State.Click2:
            case State.Click3:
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
