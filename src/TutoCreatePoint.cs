/*
 * Runs a looping tutorial in which a hand drags from one point to another to draw a line: first P1
 * to P2, then, once that segment exists in a cargo, P3 to P4. StartAction caches the first four
 * non-target points. Update_LL calls FindTargetForAction every frame, which advances m_StateMove
 * to Line2 and returns true while no element is TargetComplete. The first run shows an objective
 * text before the hand. Later runs start from InGame every m_DelayBeforeNextAction seconds and go
 * straight through fade-in, point, drag and fade-out, with OnGUI drawing the current step's
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TutoCreatePoint : TutoControl {
    private enum State {
        Intro,

        ShowObjective,

        FadeIn,

        PointAndMove,

        DragMove,

        FadeOut,

        InGame
    };

    /// <summary>
    /// Which segment the drag shows: Line1 is P1 to P2, Line2 is P3 to P4.
    /// </summary>
    private enum StateMove {
        Line1,
        Line2
    };

    private State m_State;
    private StateMove m_StateMove;

    /// <summary>
    /// The first four non-target points in graph order, assigned by StartAction and not cleared.
    /// </summary>
    private EltPoint m_P1;
    private EltPoint m_P2;
    private EltPoint m_P3;
    private EltPoint m_P4;

    public TutoCreatePoint() {
    }

    /// <summary>
    /// Does not call the base check. Builds a constructed P1–P2 segment and, if any cargo already
    /// contains it, switches to Line2; nothing here switches back, only StartAction resets to
    /// Line1.
    /// </summary>
    protected override bool FindTargetForAction() {
        if(m_P1 == null || m_P2 == null || m_P3 == null || m_P4 == null)
            return false;

        List<ELtCargoBase> l = LvInst.GetGraphMgr().GetLCargo();
        EltLineSegment eLine = new EltLineSegment(m_P1.m_Pos, m_P2.m_Pos, EltBase.State.Constructed);
        for(int i = 0; i < l.Count; ++i) {
            if(l[i].ContainElt(eLine)) {
                m_StateMove = StateMove.Line2;
                break;
            }
        }

        // True while no element is in the TargetComplete state.
        return LvInst.GetGraphMgr().GetLEltOfState(EltBase.State.TargetComplete).Count == 0;
    }

    private Vector2 GetDragPosStart() {
        switch(m_StateMove) {
            case StateMove.Line1: {
                return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
            }

            case StateMove.Line2: {
                return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
            }
        }

        // Reached only for values outside the two enum cases; falls back to the Line1 start.
        return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
    }

    private Vector2 GetDragPosEnd() {
        switch(m_StateMove) {
            case StateMove.Line1: {
                return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
            }

            case StateMove.Line2: {
                return GUIUtil.AdaptRealToStd(m_P4.m_Pos);
            }
        }

        return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
    }

    public override void StartAction() {
        base.StartAction();

        m_State = State.Intro;
        m_StateMove = StateMove.Line1;

        // Points are taken in graph order, skipping targets; the loop stops once four are found,
        // and slots already filled keep their points.
        for(int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); ++i) {
            EltPoint ePoint = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if(ePoint != null && !ePoint.IsTarget()) {
                if(m_P1 == null)
                    m_P1 = ePoint;
                else if(m_P2 == null)
                    m_P2 = ePoint;
                else if(m_P3 == null)
                    m_P3 = ePoint;
                else if(m_P4 == null) {
                    m_P4 = ePoint;
                    break;
                }
            }
        }
    }

    private void StartPointAndMoveHand() {
        m_State = State.PointAndMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are equal, so the hand rests on the drag start before the drag begins.
        SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart());

        m_TutoMoveHand.StartAction();
    }

    private void StartDragMoveHand() {
        m_State = State.DragMove;

        m_TutoMoveHand = new TutoMoveHandAnim();
        SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd(), true);

        m_TutoMoveHand.StartAction();
    }

    private void StartShowObjective() {
        m_State = State.ShowObjective;
        // The objective text is shown for 4 seconds at m_ObjectivePos, and only on the path out of
        // Intro.
        m_TutoObjective = new TutoObjectiveAnim("Two Life Lines\nsave the Wisp!", 0.6f, 0.4f);
        m_TutoObjective.m_DisplayDuration = 4.0f;
        m_TutoObjective.m_StartPos = m_ObjectivePos;

        m_TutoObjective.StartAction();
    }

    private void StartFadeIn() {
        m_State = State.FadeIn;

        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetDragPosStart();

        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut() {
        m_State = State.FadeOut;

        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetDragPosEnd();

        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode() {
        base.SetInGameMode();

        m_State = State.InGame;
    }

    protected override void AbortAll() {
        // Intro and InGame own no animation, so there is nothing to stop.
        if(m_State == State.Intro || m_State == State.InGame)
            return;

        base.AbortAll();

        // Besides the base abort, any fade or move hand still assigned is ended before returning
        // to InGame.
        if(m_TutoFadeHand != null)
            m_TutoFadeHand.EndAction();
        if(m_TutoMoveHand != null)
            m_TutoMoveHand.EndAction();

        m_State = State.InGame;
    }

    public override bool Update_LL() {
        if(!base.Update_LL())
            return false;
        
        // Called every frame so m_StateMove switches to Line2 as soon as the first segment is
        // built, even mid-demonstration, and later steps then use P3 and P4; the return value is
        // ignored here.
        FindTargetForAction();

        switch(m_State) {
            case State.Intro: {
                if(Time.time > m_StartTime + m_DelayIntro) {
                    m_CanDoAction = ComputeCanDoAction();
                    if(m_CanDoAction)
                        StartShowObjective();
                    else {
                        m_StartTime = Time.time;
                        m_State = State.InGame;
                    }
                }

                break;
            }

            case State.ShowObjective: {
                if(!m_TutoObjective.Update_LL()) {
                    m_TutoObjective.EndAction();
                    m_TutoObjective = null;

                    StartFadeIn();
                }

                break;
            }

            case State.FadeIn: {
                if(!m_TutoFadeHand.Update_LL()) {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;

                    StartPointAndMoveHand();
                }

                break;
            }

            case State.PointAndMove: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartDragMoveHand();
                }

                break;
            }

            case State.DragMove: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartFadeOut();
                }

                break;
            }

            case State.FadeOut: {
                if(!m_TutoFadeHand.Update_LL()) {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;

                    SetInGameMode();
                }

                break;
            }

            case State.InGame: {
                if(Time.time > m_StartTime + m_DelayBeforeNextAction) {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();

                    // After the first InGame check the repeat delay becomes 2 seconds, whatever it
                    // was before.
                    m_DelayBeforeNextAction = 2.0f;

                    if(m_CanDoAction)
                        StartFadeIn();
                }

                break;
            }
        }

        return true;
    }

    public override bool OnGUI() {
        base.OnGUI();

        switch(m_State) {
            case State.ShowObjective: {
                m_TutoObjective.OnGUI();
                break;
            }

            case State.PointAndMove:
            case State.DragMove: {
                m_TutoMoveHand.OnGUI();
                break;
            }

            case State.FadeIn:
            case State.FadeOut: {
                m_TutoFadeHand.OnGUI();
                break;
            }
        }

        return true;
    }
}
