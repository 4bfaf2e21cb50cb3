/*
 * Demonstrates selecting a circle and dragging along it, and repeats while the level knows fewer
 * than four lengths. When the tutorial cannot be interrupted, help text is shown first.
 * StartAction caches the first circle and the first length. Update_LL advances a state machine in
 * which each finished hand animation starts the next step, and OnGUI draws the current animation
 * plus a label in the two text states. The drag starts from a fixed point inside the circle, and
 * its end point is read back from the drag animation once that is configured. In non-interruptible
 * mode the tutorial feeds real selection and drag input to the game, and afterwards removes every
 * length except the cached one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

////Tuto circle to length
class TutoCbCircleToLength : TutoControl
{
    //State
    enum State
    {
        /// <summary>
        /// After FadeIn, non-interruptible runs go through TextHelp1, MoveToCircle, ClickCircle,
        /// MoveToLength and TextHelp2 before DragMove. Interruptible runs skip both text states,
        /// and also skip the circle steps when the circle is already selected.
        /// </summary>
        Intro,
        TextHelp1,
        FadeIn,
        MoveToCircle,
        ClickCircle,
        TextHelp2,
        MoveToLength,
        DragMove,
        FadeOut,
        InGame
    }
    private State m_State = State.Intro;
    //Circle and Length
    EltCircle m_Circle;
    EltLength m_Length;

    //Circle angular length
    private float m_RotAngle = 2.670354f;
    //Circle start dist center
    private float m_RadiusRatio = .5f;
    //Circle start angle
    private float m_StartAngle = 0.28274336f;
    //Text
    Rect m_RLabel1;
    Rect m_RLabel2;

    //Not static because of screen ratio
    private Vector2 m_CircleEndPos = Vector2.zero;

    /// <summary>
    /// Both labels are 500 by 100 and horizontally centered on the reference screen. Label 1 sits
    /// 100 below the middle and label 2 sits 100 above it. For example, label 1's top is
    /// RefScreen.y / 2 - 50 + 100 = RefScreen.y / 2 + 50, before the rect is adapted to the real
    /// screen.
    /// </summary>
    public TutoCbCircleToLength()
    {
        m_DelayBeforeNextAction = 3;//More than normal
        float width = 500;
        float height = 100;
        m_RLabel1 = new Rect(GUIUtil.RefScreen.x / 2 - width / 2, GUIUtil.RefScreen.y / 2 - height / 2 + 100, width, height);
        m_RLabel2 = new Rect(GUIUtil.RefScreen.x / 2 - width / 2, GUIUtil.RefScreen.y / 2 - height / 2 - 100, width, height);
        m_RLabel1 = GUIUtil.AdaptToScreenR(m_RLabel1, false);
        m_RLabel2 = GUIUtil.AdaptToScreenR(m_RLabel2, false);
    }

    /// <summary>
    /// Requires visible goals and a cached circle. It stops offering the demonstration once the
    /// length manager holds four or more lengths.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (!base.FindTargetForAction())
            return false;
        if (!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible())
            return false;//Goals are not visible
        if (m_Circle == null)
            return false;//No circle
        //If we already know the length, don't show tuto
        return LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength.Count < 4;
    }

    ////Compute circle anchor postion
    private Vector2 GetCirclePosStart()
    {
        // Places the point m_RadiusRatio times the radius from the center, in direction
        // m_StartAngle, with the sine subtracted from y. For a radius of 100 the distance is 50,
        // and the offset is about (+48.0, -13.9) before conversion to standard coordinates.
        Vector2 resPos = Vector2.zero;
        float rad = m_StartAngle;
        float dist = m_Circle.m_Radius * m_RadiusRatio;
        resPos.x = m_Circle.m_Center.x + Mathf.Cos(rad) * dist;
        resPos.y = m_Circle.m_Center.y - Mathf.Sin(rad) * dist;
        return GUIUtil.AdaptRealToStd(resPos);
    }

    //Get start position in real reference
    private Vector2 GetCirclePosStartReal()
    {
        // Returns the same point but keeps it in real coordinates, which is the form
        // AddInputDragStart is given.
        Vector2 resPos = Vector2.zero;
        float rad = m_StartAngle;
        float dist = m_Circle.m_Radius * m_RadiusRatio;
        resPos.x = m_Circle.m_Center.x + Mathf.Cos(rad) * dist;
        resPos.y = m_Circle.m_Center.y - Mathf.Sin(rad) * dist;
        return resPos;
    }

    private Vector2 GetCirclePosEnd()
    {
        // Returns Vector2.zero until a drag has been set up.
        return m_CircleEndPos;
    }


    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        //Find circle
        for (int iEltInd = 0; iEltInd < LvInst.GetGraphMgr().GetEltCount(); ++iEltInd)
        {
            EltCircle eltCircle = LvInst.GetGraphMgr().GetElt(iEltInd) as EltCircle;
            if (eltCircle != null)
            {
                m_Circle = eltCircle;
                break;
            }
        }
        //Find length
        m_Length = LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength[0];
    }

    private void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoDragHand = new TutoMoveHandAnim();
        //Radius is 4/3 because of dezoom (1920/1440)
        //In x, radius is multiplied by ratio to be rounded in w10.0 screens
        float radius = m_Circle.m_Radius * m_RadiusRatio * 4f / 3f * (float)Screen.height / (float)Screen.width;
        //Factor because of rotation (will be at the end)
        float fRadFactor = .85f;
        // Worked example for the radius: for a circle radius of 90 on a 1920 by 1080 screen, 90 *
        // .5 * 4 / 3 * 1080 / 1920 = 33.75, and the .85 factor makes it 28.69. The end position is
        // read back after this configuration, so the fade-out and the drag-end input use the same
        // point the hand stops at.
        SetDragAndDropFullCircleParams(ref m_TutoDragHand, GetCirclePosStart(), GUIUtil.AdaptRealToStd(m_Circle.m_Center), radius * fRadFactor,
            m_RotAngle, m_StartAngle);
        //Comupte end pos
        m_CircleEndPos = m_TutoDragHand.m_EndPos;
        m_TutoDragHand.StartAction();
        // In non-interruptible mode a real drag begins at the start point, given in real
        // coordinates. Update_LL continues it every frame with AddInputDragMove and closes it with
        // AddInputDragEnd.
        if (!m_CanBeInterrupted)
            AddInputDragStart(GetCirclePosStartReal());
    }

    private bool IsCircleSelected()
    {
        //If we want not interrupt user during action (no point to select element at handeling shape)
        if (!m_CanBeInterrupted)
            return false;
        // Compares the current selection with a list that holds only the cached circle.
        bool b = EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { m_Circle });
        return b;
    }

    private void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        // If the circle is already selected the selection steps will be skipped, so the hand
        // starts at the drag start. Otherwise it starts at the circle's edge point.
        m_TutoFadeHand.m_StartPos = IsCircleSelected() ? GetCirclePosStart() : GetCirclePos();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = .5f;
        // The hand fades out where the drag ended.
        m_TutoFadeHand.m_StartPos = GetCirclePosEnd();
        m_TutoFadeHand.StartAction();
    }

    private void StartTextHelp1()
    {
        // Text 1 is anchored at the circle's edge point and text 2 at the drag start. In both
        // cases the state is set after StartTextHelp.
        StartTextHelp(GetCirclePos());
        m_State = State.TextHelp1;
    }

    private void StartTextHelp2()
    {
        StartTextHelp(GetCirclePosStart());
        m_State = State.TextHelp2;
    }

    private void StartClickCircle()
    {
        m_State = State.ClickCircle;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetCirclePos());
        m_TutoClickHand.StartAction();
        // In non-interruptible mode the circle is selected for real.
        if (!m_CanBeInterrupted)
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Circle });
    }

    private Vector2 GetCirclePos()
    {
        List<EltCircle> lCircle = LvInst.m_Inst.m_ELtGraphMgr.GetLCircle();
        // Uses the first circle from GetLCircle, not m_Circle. It returns the point one radius
        // from that circle's center along negative y, converted to standard coordinates.
        return GUIUtil.AdaptRealToStd(lCircle[0].m_Center + new Vector2(0, -lCircle[0].m_Radius));
    }

    private void StartMoveToCircle()
    {
        m_State = State.MoveToCircle;
        if (m_TutoMoveHand == null)
            m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end coincide, so the hand appears at the edge point without travelling. An
        // existing move animation is reused.
        SetMoveToCardParams(ref m_TutoMoveHand, GetCirclePos(), GetCirclePos(), .2f);
        m_TutoMoveHand.StartAction();
    }

    private void StartMoveToLength()
    {
        m_State = State.MoveToLength;
        if (m_TutoMoveHand == null)
            m_TutoMoveHand = new TutoMoveHandAnim();
        Vector2 startPos = IsCircleSelected() ? GetCirclePosStart() : GetCirclePos();
        // The hand travels from the edge point to the drag start, or stays at the drag start when
        // the circle is already selected.
        SetMoveToCardParams(ref m_TutoMoveHand, startPos, GetCirclePosStart(), .4f);
        m_TutoMoveHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        if (!m_CanBeInterrupted)
        {
            //remove all length, except m_Length
            List<EltLength> lLen = LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength;
            // Removals are collected first and applied in a second loop, so the first loop never
            // walks the manager's list while RemoveElt runs.
            List<EltLength> lLenRem = new List<EltLength>();
            for (int i = 0; i < lLen.Count; ++i)
            {
                EltLength eltLen = lLen[i];
                if (eltLen != m_Length)
                    lLenRem.Add(eltLen);
            }
            for (int i = 0; i < lLenRem.Count; ++i)
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(lLenRem[i], false);
        }
        base.SetInGameMode();
        m_State = State.InGame;
    }

    /// <summary>
    /// In non-interruptible mode it first sends a drag end at GetCirclePosEnd so a simulated drag
    /// is not left open. It then ends the base animations and hands over to the InGame repeat
    /// timer.
    /// </summary>
    protected override void AbortAll()
    {
        //If nothing is active
        if (m_State == State.Intro)
            return;
        //Stop the drag if not done
        if(!m_CanBeInterrupted)
            AddInputDragEnd(GetCirclePosEnd());
        //End drag
        base.AbortAll();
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
                    // If ComputeCanDoAction returns false the state stays Intro and this check
                    // runs again on every later frame.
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
                    // Interruptible runs skip the text. Non-interruptible runs always show text 1
                    // and go through every step.
                    if (m_CanBeInterrupted)
                    {
                        if (!IsCircleSelected())
                            StartMoveToCircle();//Don't show text help, only move circle
                        else
                            StartMoveToLength();//Skip circle, go directly
                    }
                    else
                        StartTextHelp1();
                }
                break;
            case State.TextHelp1:
                // A text state ends once m_TextDisplayDuration has passed since m_TextStartTime.
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartMoveToCircle();
                break;
            case State.MoveToCircle:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartClickCircle();
                }
                break;
            case State.ClickCircle:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    // m_TutoMoveHand was cleared after MoveToCircle, so StartMoveToLength creates
                    // a new move animation.
                    StartMoveToLength();
                }
                break;
            case State.MoveToLength:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    if (m_CanBeInterrupted)
                        StartDragMoveHand();//No need for text, means user already knows
                    else
                        StartTextHelp2();
                }
                break;
            case State.TextHelp2:
                m_TutoMoveHand.Update_LL();//Don't stop animation meanwhile
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartDragMoveHand();
                break;
            case State.DragMove:
                if (!m_TutoDragHand.Update_LL())
                {
                    //Set drag end
                    if (!m_CanBeInterrupted)
                        AddInputDragEnd(GetCirclePosEnd());
                    // The drag end has just been sent at the captured end point, before the
                    // animation is ended.
                    m_TutoDragHand.EndAction();
                    StartFadeOut();
                }
                else
                {
                    //If tuto cannot be interupted, simulate drag
                    if (!m_CanBeInterrupted)
                    {
                        // While the hand moves, the simulated drag follows the hand texture's
                        // position shifted by 40 scaled by the screen zoom on both axes. With a
                        // zoom of .5 the shift is (20, 20).
                        float offset = 40f * GUIUtil.GetZoomScreen().x;
                        Vector2 srcPos = m_TutoDragHand.m_CurrentActionShowTexture.m_Pos + new Vector2(offset, offset);
                        AddInputDragMove(srcPos);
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
                // Uses the repeat delay of 3 set in the constructor. m_StartTime is reset before
                // each check.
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

        switch (m_State)
        {
            case State.TextHelp1:
                // Both labels are drawn with FontMgr.GUILabel from their keys: text 1 below the
                // middle of the screen, text 2 above it.
                FontMgr.GUILabel(m_RLabel1, "Tuto.CircleToLength1");
                m_TutoMoveHand.OnGUI();
                break;
            case State.DragMove:
                m_TutoDragHand.OnGUI();
                break;
            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
            case State.TextHelp2:
                FontMgr.GUILabel(m_RLabel2, "Tuto.CircleToLength2");
                m_TutoMoveHand.OnGUI();
                break;
            case State.MoveToCircle:
                m_TutoMoveHand.OnGUI();
                break;
            case State.ClickCircle:
                m_TutoClickHand.OnGUI();
                break;
            case State.MoveToLength:
                m_TutoMoveHand.OnGUI();
                break;
        }
        return true;
    }
}
