/*
 * Runs a repeating tutorial in which a pointing hand fades in over the first triangle, double-taps
 * its middle, fades out and waits one second before InGame. Update_LL moves to the next step once
 * the current hand's Update_LL returns false, and OnGUI draws that hand. In scripted mode the
 * triangle is made the current context when the tap starts. A double-click event is then fed to
 * the input manager when the tap ends. SetInGameMode removes the two newest angles so the demo can
 * repeat. The tutorial stops offering itself once more than four angles exist.
 */
using UnityEngine;
using System.Collections.Generic;

class TutoDbleClickOnTriEquil : TutoControl
{
    enum State
    {
        Intro,
        FadeIn,
        MoveToTriangle,
        DoubleClick,
        FadeOut,
        EndWait,
        InGame
    }
    
    State m_State = State.Intro;
    
    /// <summary>
    /// The first non-null EltShapeTriBase. It is kept across StartAction calls because it is set
    /// only while null.
    /// </summary>
    EltShapeTriBase m_Triangle = null;
    
    float m_StartEndWaitTime = 0;    
    /// <summary>
    /// EndWait lasts just over one second.
    /// </summary>
    float m_EndWaitDuration = 1.0f;
    
    public TutoDbleClickOnTriEquil()
    {
    }
    
    protected override bool FindTargetForAction()
    {
        if (false == base.FindTargetForAction())
            return false;

         if (LvInst.GetGraphMgr().GetLEltFromType<EltAngleBase>().Count > 4)
             return false; // second tuto done
        
        // check elt triangle
        if (null == m_Triangle)
            return false;
        
        return true;
    }
    
    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        
        List<EltShapeTriBase> lEltTriBase = LvInst.GetGraphMgr().GetLEltFromType<EltShapeTriBase>();
        for (int i = 0; i < lEltTriBase.Count; ++i)
        {
            EltShapeTriBase tri = lEltTriBase[i];
            if (null != tri)
            {
                if (null == m_Triangle)
                    m_Triangle = tri;
                break;
            }
        }
    }
    
    Vector2 GetTrianglePos()
    {
        return GUIUtil.AdaptRealToStd(m_Triangle.GetMidPos());
    }
    
    void StartMoveToTriangle()
    {
        m_State = State.MoveToTriangle;
        m_TutoMoveHand = new TutoMoveHandAnim();        
        // Start and end are the same point, so the hand settles over the triangle's midpoint.
        SetMoveToCardParams(ref m_TutoMoveHand, GetTrianglePos(), GetTrianglePos(), 0.333f);
        m_TutoMoveHand.StartAction();
    }
    
    void StartDbleClickTriangle()
    {
        m_State = State.DoubleClick;
        m_TutoClickHand = new TutoClickHandAnim();
        SetDoubleTapParams(ref m_TutoClickHand, GetTrianglePos());
        m_TutoClickHand.StartAction();
        
        // Selecting the triangle first means the injected double click applies to it as the
        // current context.
        if (false == m_CanBeInterrupted)
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Triangle });
    }
    
    void DoDoubleClicInput()
    {
        // Builds a ClicDown at the triangle's midpoint in real coordinates, with m_MousePos
        // derived for the screen. ComputeDoubleClic then receives it.
        MouseUtil.Evt doubleClicdEvt = new MouseUtil.Evt();
        doubleClicdEvt.m_Type = MouseUtil.Type.ClicDown;
        doubleClicdEvt.m_DragStartTime = Time.time;
        
        doubleClicdEvt.m_RealPos = m_Triangle.GetMidPos();
        doubleClicdEvt.m_MousePos = GUIUtil.AdaptRealToScreen(doubleClicdEvt.m_RealPos);
        doubleClicdEvt.m_StartRealPos = doubleClicdEvt.m_RealPos; // control to computeDoubleClic() in inpuMgr

        LvInst.m_Inst.m_CbMgr.m_InputMgr.ComputeDoubleClic(doubleClicdEvt);
    }
    
    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false); 
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetTrianglePos();
        m_TutoFadeHand.StartAction();        
    }
    
    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true); 
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetTrianglePos();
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
            List<EltAngleBase> lEltAngle = LvInst.GetGraphMgr().GetLEltFromType<EltAngleBase>();
            // Only the two last angles in the list are removed. With four angles, indices 3 and 2
            // go and indices 0 and 1 stay.
            if (lEltAngle.Count > 3) // abscissa and triequil creates 4 angles
            {
                EltAngleBase ang1 = lEltAngle[lEltAngle.Count - 1];
                EltAngleBase ang2 = lEltAngle[lEltAngle.Count - 2];
                
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(ang1, false);
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(ang2, false);
            }
        }
        
         base.SetInGameMode();
         m_State = State.InGame;
    }
    
    protected override void AbortAll()
    {
        // Intro has started nothing, so AbortAll returns early.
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
        
        // Animation states hand over when their hand's Update_LL returns false. The hand is ended
        // and cleared, and the next step starts.
        switch (m_State)
        {
            case State.Intro:
                // Waits for m_DelayIntro and ComputeCanDoAction before the first fade.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartFadeIn();
                }
            break;
            
            case State.FadeIn:            
                if (false == m_TutoFadeHand.Update_LL())
                {
                     m_TutoFadeHand.EndAction(); m_TutoFadeHand = null;
                     StartMoveToTriangle();
                }                
            break;
            
            case State.MoveToTriangle:            
                if (false == m_TutoMoveHand.Update_LL())
                {
                     m_TutoMoveHand.EndAction(); m_TutoMoveHand = null;
                     StartDbleClickTriangle();
                }            
            break;
            
            
            case State.DoubleClick:
            {
                if (false == m_TutoClickHand.Update_LL())
                {
                    // The input is injected only in scripted mode, at the moment the drawn tap
                    // finishes.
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
                // Resetting m_StartTime makes the demo reconsidered every m_DelayBeforeNextAction
                // seconds.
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
        
        // Intro, EndWait and InGame draw only the base.
        switch (m_State)
        {
            case State.MoveToTriangle:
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
