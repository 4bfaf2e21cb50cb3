/*
 * Runs a looping hand-animation tutorial that shows how to turn a quad into a parallelogram: tap
 * the head quad, then tap macaron points. FindTargetForAction decides whether the tutorial may run
 * and caches the four macarons and any existing trapeze, and StartAction picks the head quad.
 * Update_LL is a per-frame state machine in which each state drives one animation object
 * (m_TutoFadeHand, m_TutoMoveHand or m_TutoClickHand); when that animation's Update_LL returns
 * false, the state ends it and starts the next step, and OnGUI draws whichever animation the
 * current state owns. Without a trapeze the hand taps all four macarons, pausing on Mac2. With
 * one, ParaIsFirstPair picks whether only macarons 1–2 or only 3–4 are shown.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TutoCreateParallelogram : TutoControl {
    /// <summary>
    /// Steps in the order Update_LL normally walks them; Intro and InGame are waiting states with
    /// no animation, and PauseOnMac2 is entered only when no trapeze exists.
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
        
        PauseOnMac2,
        MoveToMac3,
        Click3,
        
        MoveToMac4,
        Click4,

        FadeOut,

        InGame
    };

    private State m_State;

    /// <summary>
    /// Filled in list order by FindTargetForAction and never cleared, so once set they stay on the
    /// same macarons across later checks.
    /// </summary>
    private EltMacaron m_Mac1;
    private EltMacaron m_Mac2;
    private EltMacaron m_Mac3;
    private EltMacaron m_Mac4;
    /// <summary>
    /// The quad the hand taps first.
    /// </summary>
    private EltShapeQuadBase m_Head;

    /// <summary>
    /// First trapeze found by FindTargetForAction; once set it is never reset to null, so
    /// IsTrapezeCreated keeps returning true from then on.
    /// </summary>
    private EltShapeQuadTrapeze m_Trapeze = null;

    public TutoCreateParallelogram() {
    }

    /// <summary>
    /// Returns true only when the base check passes, goals are visible, the graph holds at least
    /// one quad, no parallelogram exists yet and there are exactly four macarons.
    /// </summary>
    protected override bool FindTargetForAction() {
        if(!base.FindTargetForAction())
            return false;

        if(!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible())
            return false;

        if(LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadBase>().Count == 0)
            return false;

        if(LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadParallelogram>().Count > 0)
            return false;

        List<EltMacaron> lMac = LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>();

        if(lMac.Count != 4)
            return false;

        // Only null slots are filled, so a later call with all four already set assigns nothing
        // and the cached macarons stay; on a first call with list [A,B,C,D] the result is m_Mac1=A
        // through m_Mac4=D, then break.
        for(int i = 0; i < lMac.Count; ++i) {
            EltMacaron eMac = lMac[i];
            if(eMac != null) {
                if(m_Mac1 == null)
                    m_Mac1 = eMac;
                else if(m_Mac2 == null)
                    m_Mac2 = eMac;
                else if(m_Mac3 == null)
                    m_Mac3 = eMac;
                else if(m_Mac4 == null) {
                    m_Mac4 = eMac;
                    break;
                }
            }
        }

        if(m_Mac1 == null || m_Mac2 == null || m_Mac3 == null || m_Mac4 == null)
            return false;

        // An existing trapeze changes which macaron pair the hand demonstrates; see
        // IsTrapezeCreatedWithHMac.
        List<EltShapeQuadTrapeze> lstTr = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadTrapeze>();
        if(lstTr.Count != 0)
            m_Trapeze = lstTr[0];

        return true;
    }

    public override void StartAction() {
        base.StartAction();

        m_State = State.Intro;

        List<EltShapeQuadBase> lstQuad = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeQuadBase>();

        // The head is the first quad in the graph's list.
        m_Head = lstQuad[0];
    }

    /// <summary>
    /// In non-interruptible mode this always reports false, so the hand always goes through the
    /// head; otherwise any non-empty current context counts as selected, not only the head.
    /// </summary>
    private bool IsQuadSelected() {
        if(!m_CanBeInterrupted)
            return false;
        
        return CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count > 0;
    }

    private bool IsTrapezeCreated() {
        return (m_Trapeze != null);
    }

    /// <summary>
    /// Chooses the route: true means the hand demonstrates macarons 1 and 2, false with a trapeze
    /// present means macarons 3 and 4.
    /// </summary>
    private bool IsTrapezeCreatedWithHMac() {
        if(!IsTrapezeCreated())
            return false;

        return m_Trapeze.ParaIsFirstPair();
    }

    /// <summary>
    /// Element positions are converted with GUIUtil.AdaptRealToStd into the coordinates the hand
    /// animations take; the macaron getters below do the same.
    /// </summary>
    private Vector2 GetHeadPos() {
        return GUIUtil.AdaptRealToStd(m_Head.m_Middle);
    }

    private Vector2 GetMacPos1() {
        return GUIUtil.AdaptRealToStd(m_Mac1.m_Pnt);
    }

    private Vector2 GetMacPos2() {
        return GUIUtil.AdaptRealToStd(m_Mac2.m_Pnt);
    }

    private Vector2 GetMacPos3() {
        return GUIUtil.AdaptRealToStd(m_Mac3.m_Pnt);
    }

    private Vector2 GetMacPos4() {
        return GUIUtil.AdaptRealToStd(m_Mac4.m_Pnt);
    }

    private void StartMoveToHead() {
        m_State = State.MoveToHead;

        // Reuses a move animation that is still assigned instead of creating a new one.
        if(m_TutoMoveHand == null)
            m_TutoMoveHand = new TutoMoveHandAnim();

        // Start and end are both the head, so the hand holds over it rather than travelling.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHeadPos(), GetHeadPos(), 0.2f);

        m_TutoMoveHand.StartAction();
    }

    private void StartMoveToMac1() {
        m_State = State.MoveToMac1;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Uses the same start-position rule as StartFadeIn, so the hand picks up where the fade-in
        // left it; after ClickHead with nothing selected it starts from the head.
        Vector2 startPos = GetHeadPos();

        if(IsQuadSelected()) {
            if(!IsTrapezeCreated() || IsTrapezeCreatedWithHMac())
                startPos = GetMacPos1();
            else
                startPos = GetMacPos3();
        }

        SetMoveToCardParams(ref m_TutoMoveHand, startPos, GetMacPos1(), 0.333f);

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

        // In non-interruptible mode the tap is carried out by making the head the current context,
        // so the game matches what the hand showed.
        if(!m_CanBeInterrupted)
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Head });
    }

    private void StartMoveToMac2() {
        m_State = State.MoveToMac2;

        m_TutoMoveHand = new TutoMoveHandAnim();
        SetMoveToCardParams(ref m_TutoMoveHand, GetMacPos1(), GetMacPos2(), 0.2f);

        m_TutoMoveHand.StartAction();
    }

    private void StartClickPoint2() {
        m_State = State.Click2;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetMacPos2());

        m_TutoClickHand.StartAction();
    }

    private void StartPauseOnMac2() {
        m_State = State.PauseOnMac2;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Equal start and end keep the hand resting on Mac2 between the first and second pair;
        // m_MvtPhase2Duration is set to 0.4 after SetMoveToCardParams has applied its parameters.
        SetMoveToCardParams(ref m_TutoMoveHand, GetMacPos2(), GetMacPos2(), 0.333f);
        m_TutoMoveHand.m_MvtPhase2Duration = 0.4f;
        m_TutoMoveHand.StartAction();
    }

    private void StartMoveToMac3() {
        m_State = State.MoveToMac3;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Without a trapeze the hand arrives from PauseOnMac2 and starts on Mac2. With one, this
        // is the first move: from Mac3, where FadeIn left it when the quad is selected, else from
        // the head after ClickHead.
        Vector2 startPos = GetMacPos2();

        if(IsTrapezeCreated()) {
            if(IsQuadSelected())
                startPos = GetMacPos3();
            else
                startPos = GetHeadPos();
        }
        SetMoveToCardParams(ref m_TutoMoveHand, startPos, GetMacPos3(), 0.333f);

        m_TutoMoveHand.StartAction();
    }

    private void StartClickPoint3() {
        m_State = State.Click3;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetMacPos3());

        m_TutoClickHand.StartAction();
    }

    private void StartClickPoint4() {
        m_State = State.Click4;

        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetMacPos4());

        m_TutoClickHand.StartAction();
    }

    private void StartMoveToMac4() {
        m_State = State.MoveToMac4;

        m_TutoMoveHand = new TutoMoveHandAnim();
        // Follows Click3, so the move starts at Mac3.
        SetMoveToCardParams(ref m_TutoMoveHand, GetMacPos3(), GetMacPos4(), 0.2f);

        m_TutoMoveHand.StartAction();
    }

    private void StartFadeIn() {
        m_State = State.FadeIn;

        m_TutoFadeHand = new TutoFadePointingAnim(false);

        // The fade-in appears where the first move will begin: the head when nothing is selected,
        // otherwise the first macaron of the pair to demonstrate (Mac1, or Mac3 when a trapeze
        // exists and ParaIsFirstPair is false).
        Vector2 vStart = GetHeadPos();
        if(IsQuadSelected()) {
            if(!IsTrapezeCreated() || IsTrapezeCreatedWithHMac())
                vStart = GetMacPos1();
            else
                vStart = GetMacPos3();
        }

        m_TutoFadeHand.m_StartPos = vStart;

        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut() {
        m_State = State.FadeOut;

        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

        // The fade-out happens at the last macaron tapped: Mac2 when only the first pair was
        // shown, otherwise Mac4.
        Vector2 vEnd = GetMacPos4();
        if(IsTrapezeCreatedWithHMac()) {
            vEnd = GetMacPos2();
        }

        m_TutoFadeHand.m_StartPos = vEnd;

        m_TutoFadeHand.StartAction();
    }

    protected override void SetInGameMode() {
        base.SetInGameMode();

        m_State = State.InGame;
    }

    /// <summary>
    /// Nothing is stopped while still in Intro; any other state is ended through the base and left
    /// in InGame, whose timer decides when the next demonstration starts.
    /// </summary>
    protected override void AbortAll() {
        if(m_State == State.Intro)
            return;

        base.AbortAll();

        m_State = State.InGame;
    }

    /// <summary>
    /// Returns false when the base update does; otherwise makes at most one state transition per
    /// call and returns true.
    /// </summary>
    public override bool Update_LL() {
        if(!base.Update_LL())
            return false;

        switch(m_State) {
            case State.Intro: {
                // Waits m_DelayIntro seconds from m_StartTime, then re-checks ComputeCanDoAction
                // every frame and stays in Intro until it allows the tutorial.
                if(Time.time > m_StartTime + m_DelayIntro) {
                    m_CanDoAction = ComputeCanDoAction();
                    if(m_CanDoAction)
                        StartFadeIn();
                }
                break;
            }

            case State.FadeIn: {
                // Each animation state follows the same pattern: when the animation's Update_LL
                // reports it finished, end it, drop the reference and start the next step, which
                // assigns a fresh animation before OnGUI runs again.
                if(!m_TutoFadeHand.Update_LL()) {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;

                    // Selection is read again here, so a selection made during the fade changes
                    // the route.
                    if(IsQuadSelected()) {
                        if(!IsTrapezeCreated() || IsTrapezeCreatedWithHMac())
                            StartMoveToMac1();
                        else
                            StartMoveToMac3();
                    }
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

                    if(!IsTrapezeCreated() || IsTrapezeCreatedWithHMac())
                        StartMoveToMac1();
                    else
                        StartMoveToMac3();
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
                    
                    // With a trapeze only one pair is shown, so Click2 ends the demonstration;
                    // without one the hand pauses on Mac2, then continues to Mac3.
                    if(IsTrapezeCreated())
                        StartFadeOut();
                    else
                        StartPauseOnMac2();
                }
                break;
            }

            case State.PauseOnMac2: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartMoveToMac3();
                }
                break;
            }

            case State.MoveToMac3: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartClickPoint3();
                }
                break;
            }

            case State.Click3: {
                if(!m_TutoClickHand.Update_LL()) {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;

                    StartMoveToMac4();
                }
                break;
            }

            case State.MoveToMac4: {
                if(!m_TutoMoveHand.Update_LL()) {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;

                    StartClickPoint4();
                }
                break;
            }

            case State.Click4: {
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
                // m_StartTime is reset on each check, so when ComputeCanDoAction refuses, the next
                // check is another full m_DelayBeforeNextAction later.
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

        // Draws only the animation owned by the current state; Intro and InGame draw nothing.
        switch(m_State) {
            case State.MoveToHead:
            case State.MoveToMac1:
            case State.MoveToMac2:
            case State.PauseOnMac2:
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
