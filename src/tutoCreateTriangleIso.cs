/*
 * Runs a repeating tutorial in which a pointing hand fades in, taps the triangle's head, taps the
 * first length, taps the second length, fades out and then waits. Each frame, Update_LL moves the
 * state machine forward once the current hand animation's Update_LL returns false. OnGUI draws
 * whichever animation the current state owns. StartAction must run first, because it picks the
 * points, lengths and head triangle that every position getter reads. When m_CanBeInterrupted is
 * false, the tutorial performs the selections itself and SetInGameMode turns the resulting
 * isosceles triangle back into a plain starter triangle. When it is true, the tutorial stops as
 * soon as the player can morph the head or has made it isosceles.
 */
using UnityEngine;
using System.Collections.Generic;

class TutoCreateTriangleIso : TutoControl
{
    /// <summary>
    /// Steps in playing order. Update_LL moves from each step to the next, except that FadeIn skips
    /// MoveToHead and ClickHead when the head is already selected. InGame loops back to FadeIn.
    /// </summary>
    enum State
    {
        Intro,
        FadeIn,
        MoveToHead,
        ClickHead,
        MoveToLength1,
        MoveToLength2,
        ClickLength1,
        ClickLength2,
        FadeOut,
        EndWait,
        InGame,
    }
    
    State m_State = State.Intro;
    
    /// <summary>
    /// EndWait leaves once Time.time - m_StartEndWaitTime exceeds 2 seconds.
    /// </summary>
    float m_StartEndWaitTime = 0;
    float m_EndWaitDuration = 2.0f;
    
    /// <summary>
    /// The first EltShapeTriBase found by StartAction. SetInGameMode replaces it with a rebuilt
    /// triangle so the demo can run again.
    /// </summary>
    EltShapeTriBase m_Head = null;
    
    /// <summary>
    /// The first three EltPoint elements in graph order. FindTargetForAction needs all three to be
    /// non-null.
    /// </summary>
    EltPoint m_P1 = null;
    EltPoint m_P2 = null;
    EltPoint m_P3 = null;
    
    /// <summary>
    /// m_L1 is the first non-null length. m_L2 is the last one, so with three lengths m_L2 is the
    /// third. With a single length, m_L2 stays null.
    /// </summary>
    EltLength m_L1 = null;
    EltLength m_L2 = null;
    
    ActionHighLightElt2 m_ActHiglight = null;
    ActionContext m_ActContext = null;
    
    public TutoCreateTriangleIso()
    {
        // The gap, in seconds, between repeats of the demo while in InGame.
        m_DelayBeforeNextAction = 3.0f;
    }
    
    protected override bool FindTargetForAction()
    {
        if (false == base.FindTargetForAction())
            return false;
        
        // check elt points
        if (null == m_P1 || null == m_P2 || null == m_P3)
            return false;
        
        // In scripted mode the target always counts as found. In interruptible mode it counts only
        // while the graph has no EltShapeTriIso, meaning the player has not yet built one.
        return false == m_CanBeInterrupted || 0 == LvInst.GetGraphMgr().GetLEltFromType<EltShapeTriIso>().Count;
    }
    
    Vector2 GetLengthPos1()
    {
        // Each getter converts from real to standard GUI coordinates at call time, so hand
        // positions follow the elements if they move.
        return GUIUtil.AdaptRealToStd(m_L1.GetMidPos());
    }
    
    Vector2 GetHeadPos()
    {
        return GUIUtil.AdaptRealToStd(m_Head.m_Middle);
    }
    
    Vector2 GetLengthPos2()
    {
        return GUIUtil.AdaptRealToStd(m_L2.GetMidPos());
    }
    
    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        
        // Scans graph elements in index order and stops after the third point. Fewer than three
        // points leaves the later fields null, and FindTargetForAction then returns false.
        for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount();++i)
        {
            EltPoint pnt = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
            if (null != pnt)
            {
                if (null == m_P1)
                    m_P1 = pnt;
                else if (null == m_P2)
                    m_P2 = pnt;
                else if (null == m_P3)
                {
                    m_P3 = pnt;
                    break;
                }                
            }
        }
        
        // This loop has no break, so every later length overwrites m_L2.
        for (int i = 0 ; i < LvInst.GetEltLengthMgr().m_LEltLength.Count;++i)
        {
            EltLength length = LvInst.GetEltLengthMgr().m_LEltLength[i];
            if (null != length)
            {
                if (null == m_L1)
                    m_L1 = length;
                else 
                    m_L2 = length;           
            }
        }
        
        List<EltShapeTriBase> lEltTriBase = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriBase>();
        // Precondition: the graph must hold at least one EltShapeTriBase, or indexing element 0
        // throws ArgumentOutOfRangeException.
        m_Head = lEltTriBase[0];
    }
    
    bool IsTriangleSelected()
    {
        // Always false in scripted mode, which therefore always plays the head steps.
        if (false == m_CanBeInterrupted)
            return false;
        
        return EltBase.EltListComparaison(false,CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { m_Head });
    }
    
    void StartMoveToHead()
    {
        m_State = State.MoveToHead;
        if (null == m_TutoMoveHand)
            m_TutoMoveHand = new TutoMoveHandAnim();
        
        // Start and end are the same point, so the hand settles on the head rather than travelling
        // there.
        SetMoveToCardParams(ref m_TutoMoveHand, GetHeadPos(), GetHeadPos(),0.2f);
        m_TutoMoveHand.StartAction();
    }
    
    void StartClickHead()
    {
        m_State = State.ClickHead;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetHeadPos());
        m_TutoClickHand.StartAction();

        // In scripted mode the tutorial makes the head the current context itself, standing in for
        // the player's tap.
        if (false == m_CanBeInterrupted)
        	CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_Head });
    }
    
    void StartMoveToLength1()
    {
        m_State = State.MoveToLength1;
        if (null == m_TutoMoveHand)
            m_TutoMoveHand = new TutoMoveHandAnim();
        
        // When the head is already selected, FadeIn left the hand at length 1, so the move starts
        // there too.
        Vector2 startPos = IsTriangleSelected() ? GetLengthPos1():GetHeadPos();
        SetMoveToCardParams(ref m_TutoMoveHand, startPos, GetLengthPos1(), 0.333f);
        m_TutoMoveHand.StartAction();
    }
    
    void StartClickLength1()
    {
        m_State = State.ClickLength1;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetLengthPos1());
        m_TutoClickHand.StartAction();
        
        // Scripted mode feeds m_L1 through AddInputEvent as if the player had tapped it.
        // StartClickLength2 does the same for m_L2.
        if (false == m_CanBeInterrupted)
            AddInputEvent(m_L1);
    }
    
    void StartMoveToLength2()
    {        
        m_State = State.MoveToLength2;
        if (null == m_TutoMoveHand)
            m_TutoMoveHand = new TutoMoveHandAnim();
        
        SetMoveToCardParams(ref m_TutoMoveHand, GetLengthPos1(), GetLengthPos2(), 0.2f);
        m_TutoMoveHand.StartAction();
    }
    
    void StartClickLength2()
    {
        m_State = State.ClickLength2;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetLengthPos2());
        m_TutoClickHand.StartAction();
        
        if(false == m_CanBeInterrupted)
            AddInputEvent(m_L2);
    }
    
    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        // This matches the choice in the FadeIn branch of Update_LL, so the fade ends where the
        // next move starts.
        m_TutoFadeHand.m_StartPos = IsTriangleSelected() ? GetLengthPos1() : GetHeadPos();
        m_TutoFadeHand.StartAction();
    }
    
    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetLengthPos2();
        m_TutoFadeHand.StartAction();
    }
    
    void StartEndWait()
    {
        m_State = State.EndWait;
        m_StartEndWaitTime = Time.time;
    }
    
    protected override void SetInGameMode()
    {
        // Scripted mode undoes its own demo. It removes the first isosceles triangle, re-adds an
        // EltShapeTriBase on the same three points in Starter state, and points m_Head at it so
        // the next loop has a plain triangle to work on.
        if (false == m_CanBeInterrupted)
        {
            List<EltShapeTriIso> lEltTriIso = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltShapeTriIso>();
            if (lEltTriIso.Count > 0)
            {
                EltShapeTriIso elt = lEltTriIso[0];
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(elt, false);
                
                EltShapeTriBase tri = new EltShapeTriBase(elt.m_LPnt[0], elt.m_LPnt[1], elt.m_LPnt[2], EltBase.State.Starter);
                LvInst.m_Inst.m_ELtGraphMgr.AddElt(tri, 0, null, true, true);
                
                m_Head = tri;
            }
            
            // Called only in scripted mode, after the rebuild.
            AbortThunderLengthAction();
        }
        
        base.SetInGameMode();
        m_State = State.InGame;
    }
    
    protected override void AbortAll()
    {
        // Nothing has started during Intro, so there is nothing to abort and the state is left as
        // it is.
        if (State.Intro == m_State)
            return;
        
        base.AbortAll();
        
        m_State = State.InGame;
        
        // Turns drawing of the head and its character back on.
        if (null != m_Head)
        {
            m_Head.m_DrawElt = true;
            m_Head.m_DrawCharacter = true;
        }
    }
    
    // propagate message
    public override bool Update_LL()
    {
        if (false == base.Update_LL())
            return false;
                
        // abort actions
        if (m_CanBeInterrupted && (null != m_Head) && (null != CbDefBk.CreateNewMorphAction(m_Head)))
        {
        	return false;
        }
    
        // The exact type check ends the tutorial once the head itself is an EltShapeTriIso.
        if (m_CanBeInterrupted && m_Head.GetType() == typeof(EltShapeTriIso))
            return false;        
        
        // In each animation state, a false return from the current hand's Update_LL means it has
        // finished. The hand is then ended and cleared, and the next step starts.
        switch (m_State)
        {
            case State.Intro:
                // Plays only after m_DelayIntro has passed since m_StartTime and
                // ComputeCanDoAction agrees. Otherwise it checks again on later frames.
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
                
                    // If the isoceles triangle is already selected, we must use point "Length1", and not "Head"
                    if (IsTriangleSelected())
                        StartMoveToLength1();
                    else
                        StartMoveToHead();
                }
            break;
            case State.MoveToHead:                
                if (false == m_TutoMoveHand.Update_LL())
                {
                     m_TutoMoveHand.EndAction(); m_TutoMoveHand = null;
                     StartClickHead();
                }
            break;
            case State.ClickHead:
                if (false == m_TutoClickHand.Update_LL())
                {
                     m_TutoClickHand.EndAction(); m_TutoClickHand = null;
                     StartMoveToLength1();
                }
            break;
            case State.MoveToLength1:
                if (false == m_TutoMoveHand.Update_LL())
                {
                     m_TutoMoveHand.EndAction(); m_TutoMoveHand = null;
                     StartClickLength1();
                }
            break;
            case State.ClickLength1:
                if (false == m_TutoClickHand.Update_LL())
                {
                     m_TutoClickHand.EndAction(); m_TutoClickHand = null;
                     StartMoveToLength2();
                }
            break;
            case State.MoveToLength2:
                if (false == m_TutoMoveHand.Update_LL())
                {
                     m_TutoMoveHand.EndAction(); m_TutoMoveHand = null;
                     StartClickLength2();
                }
            break;
            case State.ClickLength2:
                if (false == m_TutoClickHand.Update_LL())
                {
                     m_TutoClickHand.EndAction(); m_TutoClickHand = null;
                     StartFadeOut();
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
                // Resets m_StartTime on each check, so the demo is considered every 3 seconds and
                // replays only when ComputeCanDoAction allows it.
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
        
        // Intro, EndWait and InGame have no hand animation, so only the base drawing happens in
        // those states.
        switch (m_State)
        {
            case State.MoveToHead:
                m_TutoMoveHand.OnGUI();
            break;
            
            case State.ClickHead:
                m_TutoClickHand.OnGUI();
            break;
            
            case State.MoveToLength1:
                m_TutoMoveHand.OnGUI();
            break;
                        
            case State.MoveToLength2:
                m_TutoMoveHand.OnGUI();
            break;
            
            case State.ClickLength1:
                m_TutoClickHand.OnGUI();
            break;
    
            case State.ClickLength2:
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
