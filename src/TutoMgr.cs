/*
 * Runs one tutorial at a time, fetched by name from a TutoBk and executed as an action inside its
 * own ActionMgr. Frame, physics and GUI calls are forwarded to that manager.
 */
using UnityEngine;

public class TutoMgr
{
    private bool m_TutoIsOpened;
    private TutoBk m_TutoBk = new TutoBk();
    public TutoControl m_CurrentTuto;
    public ActionMgr m_ActionMgr;

    public TutoMgr()
    {
        m_ActionMgr = new ActionMgr();
    }

    public bool StartTuto(string _TutoName)
    {
        // An unknown name still clears m_CurrentTuto but leaves m_TutoIsOpened as it was.
        this.m_CurrentTuto = this.m_TutoBk.GetTuto(_TutoName);
        if (this.m_CurrentTuto == null)
        {
            return false;
        }
        this.m_TutoIsOpened = true;
        this.RestartTuto();
        return true;
    }

    public void RestartTuto()
    {
        // Needs m_CurrentTuto set, as StartTuto does, since the tutorial is added to the manager
        // again on each call.
        this.m_ActionMgr.Start();
        this.m_ActionMgr.Add(this.m_CurrentTuto);
    }

    public void EndTuto()
    {
        this.m_ActionMgr.Clear();
        this.m_CurrentTuto = null;
    }

    public void Update()
    {
        this.m_ActionMgr.Update();
    }

    public void FixedUpdate()
    {
        this.m_ActionMgr.FixedUpdate();
    }

    public bool IsRunning()
    {
        return this.m_TutoIsOpened;
    }

    public bool IsBlocking()
    {
        // EndTuto and kill null the tutorial without touching m_TutoIsOpened, so afterwards this
        // returns false while IsRunning can still return true.
        if (this.m_CurrentTuto == null)
        {
            return false;
        }
        return this.m_TutoIsOpened;
    }

    public void OnGUICurrentTuto()
    {
        if (this.m_CurrentTuto == null)
        {
            return;
        }
        this.m_CurrentTuto.OnGUI();
    }

    public void OnGUI()
    {
        if (this.m_TutoIsOpened == false)
        {
            return;
        }
        this.m_ActionMgr.OnGUI();
    }

    public void kill()
    {
        this.m_ActionMgr.Clear();
        this.m_CurrentTuto = null;
    }

}
