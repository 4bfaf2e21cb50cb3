/*
 * Plays a guided-hand tutorial that shows a line being extended past its end point. It first
 * demonstrates this on one pair of points and, once that line has a half line, on a second pair.
 * StartAction takes four points in order and precomputes where each extension ends. Every tick,
 * Update_LL re-evaluates which pair to show, then advances a state machine: objective, hand
 * fade-in, point, drag, fade-out, idle. While idle it retries every 0.5 seconds and replays from
 * the fade-in when an action is possible. OnGUI draws the animation that the current state owns.
 */
using System.Collections.Generic;

using UnityEngine;

internal class TutoRlLineHalf : TutoControl
{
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
    /// Line1 demonstrates extending P1 to P2, and Line2 extending P3 to P4.
    /// </summary>
    enum StateMove
    {
        Line1,

        Line2,
    }

    State m_State;
    StateMove m_StateMove;

    EltPoint m_P1, m_P2, m_P3, m_P4;

    /// <summary>
    /// Drag end targets kept in real coordinates; GetDragPosEnd converts them to standard
    /// coordinates on each read.
    /// </summary>
    Vector2 m_EndPosL1;
    Vector2 m_EndPosL2;

    /// <summary>
    /// Besides answering, switches the demo to Line2 once the cargo line attached to P1 holds at
    /// least one half line. Nothing here switches it back, so the second pair is shown from then
    /// on. Returns true only when all four points exist and no element has reached TargetComplete.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (m_P1 == null || m_P2 == null || m_P3 == null || m_P4 == null)
            return false;

        // The cast gives null when P1's cargo is not a line, which leaves the current move
        // unchanged.
        EltCargoLine Line = LvInst.m_Inst.m_ELtGraphMgr.GetCargoFromElt(m_P1) as EltCargoLine;
        if(Line != null)
        {
            if(Line.GetNbHalfLine() > 0)
                m_StateMove = StateMove.Line2;
        }

        return LvInst.GetGraphMgr().GetLEltOfState(EltBase.State.TargetComplete).Count == 0;
    }

    /// <summary>
    /// Line1 starts on P1 and Line2 on P3; the final return is reached only if neither case
    /// matches.
    /// </summary>
    Vector2 GetDragPosStart()
    {
        switch (m_StateMove)
        {
            case StateMove.Line1:
                return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
            case StateMove.Line2:
                return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
        }

        return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
    }

    Vector2 GetDragPosEnd()
    {
        switch (m_StateMove)
        {
            case StateMove.Line1:
                return GUIUtil.AdaptRealToStd(m_EndPosL1);
            case StateMove.Line2:
                return GUIUtil.AdaptRealToStd(m_EndPosL2);
        }

        return GUIUtil.AdaptRealToStd(m_EndPosL1);
    }

    public override void StartAction()
    {
        base.StartAction();

        m_State = State.Intro;
        m_StateMove = StateMove.Line1;

        // Points come from the triangle point list filtered with NoTarget snapping; the first four
        // non-target entries fill m_P1 to m_P4 in list order.
        List<EltPoint> LPt = LvInst.GetGraphMgr().GetTriLPoint(SnapMgr.AcceptSnap.NoTarget);
        for (int i = 0; i < LPt.Count; i++)
        {
            EltPoint Pt = LPt[i];
            if (Pt != null && !Pt.IsTarget())
            {
                if (m_P1 == null)
                    m_P1 = Pt;
                else if (m_P2 == null)
                    m_P2 = Pt;
                else if (m_P3 == null)
                    m_P3 = Pt;
                else if (m_P4 == null)
                {
                    m_P4 = Pt;
                    break;
                }
            }
        }

        // Each end lies 100 real units beyond the second point along the first-to-second
        // direction; with P1 at (0,0) and P2 at (30,40) the direction is (0.6,0.8) and the end is
        // (90,120).
        m_EndPosL1 = m_P2.m_Pos + (m_P2.m_Pos - m_P1.m_Pos).normalized * 100.0f;
        m_EndPosL2 = m_P4.m_Pos + (m_P4.m_Pos - m_P3.m_Pos).normalized * 100.0f;

    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are equal, so the hand simply appears at the drag start.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    void StartDragMoveHand()
    {
        m_State = State.DragMove;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // A single straight drag per cycle; which pair it shows depends on m_StateMove at the
        // moment the drag starts.
        SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd(), true);
        m_TutoMoveHand.StartAction();
    }

    void StartShowObjective()
    {
        m_State = State.ShowObjective;
        m_TutoObjective = new TutoObjectiveAnim("Extend\nthe Life Line!", 0.5f, 0.5f);
        m_TutoObjective.m_DisplayDuration = 4.0f;
        m_TutoObjective.m_StartPos = m_ObjectivePos;

        m_TutoObjective.StartAction();
    }

    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.25f;
        m_TutoFadeHand.m_StartPos = GetDragPosStart();
        m_TutoFadeHand.StartAction();
    }

    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.25f;
        // The fading hand is placed directly on the extension end, with no hand offset subtracted.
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
        // Intro and InGame own no running animation, so an abort has nothing to end.
        if (m_State == State.Intro || m_State == State.InGame)
            return;

        base.AbortAll();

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

        // Called for its side effect so that the Line1/Line2 choice is up to date before any drag
        // position is read this tick.
        FindTargetForAction();

        switch (m_State)
        {
            case State.Intro:
                // Once the intro delay passes, the objective is shown if an action is possible;
                // otherwise the clock is reset and the tutorial idles in InGame.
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
                // The drag finishing leads straight to the fade-out at the extension end.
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

                    // After the first retry, further retries come every half second.
                    m_DelayBeforeNextAction = 0.5f;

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
