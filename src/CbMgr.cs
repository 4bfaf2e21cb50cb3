/*
 * Owns one goal, input and context manager and initialises all three from the same level
 * description. Update ticks input and then context; the goal manager is not ticked here.
 */
using UnityEngine;

public class CbMgr {
    public CbGoalMgr m_GoalMgr = new CbGoalMgr();
    public CbInputMgr m_InputMgr = new CbInputMgr();
    public CbContextMgr m_ContextMgr = new CbContextMgr();
    /// <summary>
    /// m_Inst always points at the most recently constructed manager.
    /// </summary>
    public CbMgr() { m_Inst = this; }

    public void Init(LevelPto _Pto) {
        m_GoalMgr.Init(_Pto); 
        m_InputMgr.Init(_Pto);
        m_ContextMgr.Init(_Pto);
    }

    public void Update() {
        m_InputMgr.Update();
        m_ContextMgr.Update();
    }

    public static CbMgr m_Inst = null;
}
