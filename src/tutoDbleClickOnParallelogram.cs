/*
 * Runs a repeating tutorial in which a pointing hand fades in over the first parallelogram,
 * double-taps it, fades out and waits one second before InGame. Update_LL moves to the next step
 * once the current hand animation's Update_LL returns false, and OnGUI draws that animation. In
 * scripted mode, the end of the tap animation feeds a real double-click event to the input
 * manager. SetInGameMode then removes the last four macarons so the demo can repeat. The tutorial
 * stops offering itself once four macarons exist.
 */
using UnityEngine;
using System.Collections.Generic;

class TutoDbleClickOnParallelogram : TutoControl
{
    enum State
    {
        Intro,
        FadeIn,
        MoveToParallelogram,
        DoubleClick,
        FadeOut,
        EndWait,
        InGame
    }
    
    State m_State = State.Intro;
    
    /// <summary>
    /// Set only while still null, so later StartAction calls keep the first parallelogram found.
    /// </summary>
    EltShapeQuadParallelogram m_Parallelogram = null;
    
    float m_StartEndWaitTime = 0;    
    /// <summary>
    /// EndWait lasts just over one second before SetInGameMode.
    /// </summary>
    float m_EndWaitDuration = 1.0f;
    
    public TutoDbleClickOnParallelogram()
    {
    }
    
    protected override bool FindTargetForAction()
    {
        if (false == base.FindTargetForAction())
            return false;
        
        // Four or more macarons count as done, matching the four that SetInGameMode removes after
        // a scripted double click.
        if (LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>().Count >= 4)
            return false;
        
        // check elt parallelogram
        if (null == m_Parallelogram)
            return false;
        
        return true;
    }
    
    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        
        List<EltShapeQuadParallelogram> lEltQuadPara = LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadParallelogram>();
        // Stops at the first non-null entry. An empty list leaves m_Parallelogram null, and
        // FindTargetForAction then returns false.
        for (int i = 0; i < lEltQuadPara.Count; ++i)
        {
            EltShapeQuadParallelogram para = lEltQuadPara[i];
            if (null != para)
            {
                if (null == m_Parallelogram)
                    m_Parallelogram = para;
                break;
            }
        }
    }
    
    Vector2 GetParallelogramPos()
    {
        return GUIUtil.AdaptRealToStd(m_Parallelogram.m_Middle);
    }
    
    void StartMoveToParallelogram()
    {
        m_State = State.MoveToParallelogram;
        m_TutoMoveHand = new TutoMoveHandAnim();        
        // Start and end are the same point, so the hand settles in place over the shape's middle.
        SetMoveToCardParams(ref m_TutoMoveHand, GetParallelogramPos(), GetParallelogramPos(), 0.333f);
        m_TutoMoveHand.StartAction();
    }
    
    void StartDbleClickParallelogram()
    {
        m_State = State.DoubleClick;
        m_TutoClickHand = new TutoClickHandAnim();
        SetDoubleTapParams(ref m_TutoClickHand, GetParallelogramPos());
        m_TutoClickHand.StartAction();
    }
    
    void DoDoubleClicInput()
    {
        // Builds a ClicDown at the parallelogram's middle in real coordinates, with the screen
        // position derived from it. ComputeDoubleClic receives this single event after the tap
        // animation.
        MouseUtil.Evt doubleClicdEvt = new MouseUtil.Evt();
        doubleClicdEvt.m_Type = MouseUtil.Type.ClicDown;
        doubleClicdEvt.m_DragStartTime = Time.time;
        
        doubleClicdEvt.m_RealPos = m_Parallelogram.m_Middle;
        doubleClicdEvt.m_MousePos = GUIUtil.AdaptRealToScreen(doubleClicdEvt.m_RealPos);
        doubleClicdEvt.m_StartRealPos = doubleClicdEvt.m_RealPos; // control to computeDoubleClic() in inpuMgr

        LvInst.m_Inst.m_CbMgr.m_InputMgr.ComputeDoubleClic(doubleClicdEvt);
    }
    
    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);         
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetParallelogramPos();
        m_TutoFadeHand.StartAction();        
    }
    
    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);       
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetParallelogramPos();
        m_TutoFadeHand.StartAction();        
    }
    
    void StartEndWait()
    {
        m_State = State.EndWait;
        m_StartEndWaitTime = Time.time;
    }
    
    protected override void SetInGameMode()
    {
        if (false == m_CanBeInterrupted)
        {
            List<EltMacaron> lEltMacaron = LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>();
            // Removes the four macarons at the end of the list. This only happens in scripted
            // mode, and only when more than three exist.
            if (lEltMacaron.Count > 3)
            {
                EltMacaron mac1 = lEltMacaron[lEltMacaron.Count - 1];
                EltMacaron mac2 = lEltMacaron[lEltMacaron.Count - 2];
                EltMacaron mac3 = lEltMacaron[lEltMacaron.Count - 3];
                EltMacaron mac4 = lEltMacaron[lEltMacaron.Count - 4];
                
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(mac1, false);
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(mac2, false);
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(mac3, false);
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(mac4, false);
            }
        }
        
        base.SetInGameMode();
        m_State = State.InGame;
    }
    
    protected override void AbortAll()
    {
        // Nothing runs during Intro, so there is nothing to abort.
        if (State.Intro == m_State)
            return;
        
        base.AbortAll();
        
        // abort actions        
        m_State = State.InGame;
    }
    
    // propagate message
    public override bool Update_LL()
    {
        if (false == base.Update_LL())
            return false;
        
        // Each animation state waits for its hand to report done, ends and clears it, then starts
        // the next step.
        switch (m_State)
        {
            case State.Intro:
                // Starts only after m_DelayIntro has passed and ComputeCanDoAction agrees.
                // Otherwise it checks again each frame.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                }
            break;
            
            case State.FadeIn:
            {
                if (false == m_TutoFadeHand.Update_LL())
                {
                     m_TutoFadeHand.EndAction(); m_TutoFadeHand = null;
                     StartMoveToParallelogram();
                }                
            }
            break;
            
            case State.MoveToParallelogram:
            {
                if (false == m_TutoMoveHand.Update_LL())
                {
                     m_TutoMoveHand.EndAction(); m_TutoMoveHand = null;
                     StartDbleClickParallelogram();
                }
            }
            break;
            
            case State.DoubleClick:
            {
                if (false == m_TutoClickHand.Update_LL())
                {
                    // The injected double click arrives when the tap animation ends, so the effect
                    // lines up with the drawn tap.
                    if (false == m_CanBeInterrupted)
                        DoDoubleClicInput();
                    
                    m_TutoClickHand.EndAction(); m_TutoClickHand = null;
                    StartFadeOut();
                }
            }
            break;
            
            case State.FadeOut:            
                if (false == m_TutoFadeHand.Update_LL())
                {
                     m_TutoFadeHand.EndAction(); m_TutoFadeHand = null;
                     StartEndWait();
                }
            break;
            
            case State.EndWait:
            
                if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
                {
                    SetInGameMode();
                }
            
            break;
            
            case State.InGame:
                // Resetting m_StartTime means the demo is reconsidered every
                // m_DelayBeforeNextAction seconds.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                }
            break;
        }
        
        // Returning true keeps the tutorial running.
        return true;
    }
    public override bool OnGUI()
    {
        base.OnGUI();
        
        // States without a hand animation draw only the base.
        switch (m_State)
        {
            case State.MoveToParallelogram:
                m_TutoMoveHand.OnGUI();
            break;
            
            case State.DoubleClick:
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
