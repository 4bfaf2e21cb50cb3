/*
 * Runs a looping hand tutorial that shows how to make a trapeze: tap the head quad, then tap two
 * macarons. FindTargetForAction decides whether the tutorial may run and caches the macarons, and
 * StartAction takes the first quad as the head. Update_LL steps a state machine in which each
 * state owns one fade, move or click animation and moves on when that animation's Update_LL
 * returns false. If the head is already the current selection, the hand skips it and starts at the
 * first macaron. After the fade-out at Mac2 the tutorial waits in InGame and repeats while the
 * conditions hold; OnGUI draws the current step's animation.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TutoCreateTrapeze : TutoControl {
    /// <summary>
    /// Demonstration steps; Intro and InGame are waiting states with no animation.
    /// </summary>
    private enum State {
        Intro,

        FadeIn,

        MoveToHead,

        ClickHead,

        MoveToMac1,
        Click1,

        MoveToMac2,
        Click2,

        MoveToMac3,
        Click3,

        MoveToMac4,
        Click4,

        FadeOut,

        InGame
    };

    private State m_State;

    /// <summary>
    /// Filled in list order by FindTargetForAction and never cleared.
    /// </summary>
    private EltMacaron m_Mac1;
    private EltMacaron m_Mac2;
    private EltShapeQuadBase m_Head;

    public TutoCreateTrapeze() {
    }

    /// <summary>
    /// Succeeds only when the base check passes, goals are visible, at least one quad exists, no
    /// trapeze has been made yet and there are exactly two macarons.
    /// </summary>
    protected override bool FindTargetForAction() {
        if(!base.FindTargetForAction())
            return false;

        if(!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible())
            return false;

        if(LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadBase>().Count == 0)
            return false;

        if(LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadTrapeze>().Count > 0)
            return false;

        List<EltMacaron> lMac = LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>();

        if(lMac.Count != 2)
            return false;

        // Only empty slots are filled, so later calls keep the macarons found first; with list
        // [A,B] the result is m_Mac1=A, m_Mac2=B.
        for(int i = 0; i < lMac.Count; ++i) {
            EltMacaron eMac = lMac[i];
            if(eMac != null) {
                if(m_Mac1 == null)
                    m_Mac1 = eMac;
                else if(m_Mac2 == null) {
                    m_Mac2 = eMac;
                    break;
                }
            }
        }

        if(m_Mac1 == null || m_Mac2 == null)
            return false;

        return true;
    }

    public override void StartAction() {
        base.StartAction();

        m_State = State.Intro;

        List<EltShapeQuadBase> lstQuad = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadBase>();

        // The head is the first quad in the graph's list.
        m_Head = lstQuad[0];
    }

    private Vector2 GetHeadPos() {
        return GUIUtil.AdaptRealToStd(m_Head.m_Middle);
    }

    /// <summary>
    /// False in non-interruptible mode, so the hand then always taps the head; otherwise the
    /// current context is compared against a list holding just the head.
    /// </summary>
    private bool IsQuadSelected() {
        if(!m_CanBeInterrupted)
            return false;

        bool b = EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { m_Head });
        return b;
    }

    private Vector2 GetMacPos1() {
        return GUIUtil.AdaptRealToStd(m_Mac1.m_Pnt);
    }

    private Vector2 GetMacPos2() {
        return GUIUtil.AdaptRealToStd(m_Mac2.m_Pnt);
    }

    private void StartMoveToHead() {
        m_State = State.MoveToHead;

        // Keeps a move animation that is still assigned instead of creating a new one.
        if(m_TutoMoveHand == null)
            m_TutoMoveHand = new TutoMoveHandAnim();

        // Start and end are both the head, so the hand rests over it.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHeadPos(), GetHeadPos(), 0.2f);

        m_TutoMoveHand.StartAction();
    }

    private void StartMoveToMac1() {
        m_State = State.MoveToMac1;
        m_TutoMoveHand = new TutoMoveHandAnim();

        // Starts on Mac1 when FadeIn already appeared there because the head is selected;
        // otherwise it moves from the head after ClickHead.
        Vector2 vStart = IsQuadSelected() ? GetMacPos1() : GetHeadPos();

        SetMoveToCardParams(ref m_TutoMoveHand, vStart, GetMacPos1(), 0.333f);

        m_TutoMoveHand.StartAction();
    }

    private void StartClickPoint1() {
        m_State = State.Click1;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetMacPos1());

        m_TutoClickHand.StartAction();
    }

    private void StartClickHead() {
        m_State = State.ClickHead;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetHeadPos());

        m_TutoClickHand.StartAction();

        // In non-interruptible mode the tap is carried out by making the head the current context.
        if(!m_CanBeInterrupted)
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Head });
    }

    private void StartMoveToMac2() {
        m_State = State.MoveToMac2;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Follows Click1, so the move starts at Mac1.
        SetMoveToCardParams(ref m_TutoMoveHand, GetMacPos1(), GetMacPos2(), 0.333f);

        m_TutoMoveHand.StartAction();
    }

    private void StartClickPoint2() {
        m_State = State.Click2;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetMacPos2());

        m_TutoClickHand.StartAction();
    }

    private void StartFadeIn() {
        m_State = State.FadeIn;

        m_TutoFadeHand = new TutoFadePointingAnim(false);

        // The fade-in appears where the first move will start: Mac1 if the head is selected, else
        // the head.
        Vector2 vStart = IsQuadSelected() ? GetMacPos1() : GetHeadPos();
        m_TutoFadeHand.m_StartPos = vStart;

        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut() {
        m_State = State.FadeOut;

        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // The hand fades out at the last macaron tapped.
        m_TutoFadeHand.m_StartPos = GetMacPos2();

        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode() {
        base.SetInGameMode();

        m_State = State.InGame;
    }

    protected override void AbortAll() {
        // Nothing is stopped in Intro; otherwise abort through the base and wait in InGame.
        if(m_State == State.Intro)
            return;

        base.AbortAll();

        m_State = State.InGame;
    }

    public override bool Update_LL() {
        if(!base.Update_LL())
            return false;

        switch(m_State) {
            case State.Intro: {
                if(Time.time > m_StartTime + m_DelayIntro) {
                    m_CanDoAction = ComputeCanDoAction();
                    if(m_CanDoAction)
                        StartFadeIn();
                }
                break;
            }

            case State.FadeIn: {
                // When an animation's Update_LL reports it finished, it is ended and released and
                // the next step starts at once, assigning a new animation before OnGUI next runs.
                if(!m_TutoFadeHand.Update_LL()) {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;

                    // Selection is read again after the fade, so it decides whether the head tap
                    // is shown.
                    if(IsQuadSelected())
                        StartMoveToMac1();
                    else
                        StartMoveToHead();
                }
                break;
            }

            case State.MoveToHead: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartClickHead();
                }
                break;
            }

            case State.ClickHead: {
                if(!m_TutoClickHand.Update_LL()) {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;

                    StartMoveToMac1();
                }
                break;
            }

            case State.MoveToMac1: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartClickPoint1();
                }
                break;
            }

            case State.Click1: {
                if(!m_TutoClickHand.Update_LL()) {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;

                    StartMoveToMac2();
                }
                break;
            }

            case State.MoveToMac2: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartClickPoint2();
                }
                break;
            }

            case State.Click2: {
                if(!m_TutoClickHand.Update_LL()) {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;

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
                // m_StartTime resets on each check, so a refused check waits another full
                // m_DelayBeforeNextAction.
                if(Time.time > m_StartTime + m_DelayBeforeNextAction) {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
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

        // Draws the current state's animation; Intro and InGame draw nothing.
        switch(m_State) {
            case State.MoveToHead:
            case State.MoveToMac1:
            case State.MoveToMac2:
            case State.MoveToMac3:
            case State.MoveToMac4: {
                m_TutoMoveHand.OnGUI();
                break;
            }

            case State.ClickHead:
            case State.Click1:
            case State.Click2:
            case State.Click3:
            case State.Click4: {
                m_TutoClickHand.OnGUI();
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
