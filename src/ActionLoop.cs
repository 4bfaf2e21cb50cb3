/*
 * Extends ActionSerie so that the action keeps running until the base series has reported
 * completion m_NbLoop times, counted in m_CurrentLoop.
 */
using UnityEngine;

public class ActionLoop : ActionSerie
{
    public int m_NbLoop = 1;
    public int m_CurrentLoop;

    public ActionLoop(int _NbLoop)
    {
        m_NbLoop = _NbLoop;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_CurrentLoop = 0;
    }

    public override bool OnGUI()
    {
        bool b = base.OnGUI();
        if (b)
            return true;

        m_CurrentLoop++;
        if (m_CurrentLoop == m_NbLoop)
            return false;

        return true;
    }
   
    public override bool Update_LL()
    {
        bool b = base.Update_LL();
        if (b)
            return true;

        // With m_NbLoop set to 3, the third false from the base returns false here and earlier
        // ones return true; OnGUI counts on the same field.
        m_CurrentLoop++;
        if (m_CurrentLoop == m_NbLoop)
            return false;

        return true;
    }
}
