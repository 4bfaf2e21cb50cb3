/*
 * Base class for actions run by a manager: the public Update and FixedUpdate wrappers call the
 * overridable Update_LL or FixedUpdate_LL, and call EndAction when that reports false or ToTheEnd
 * was requested.
 */
using System.Collections.Generic;

public class ActionBase
{
    public ActionMgr m_Root;

    protected float m_UpdateTime;
    protected float m_FixedUpdateTime;
    protected bool m_ToTheEnd;

    public ActionBase()
    {

    }

    public virtual void StartAction()
    {
        m_ToTheEnd = false;
    }

    public virtual bool Update_LL()
    {
        return true;
    }

    public bool Update()
    {
        // Skips repeat calls within one Time.time value and reports the action as still running; a
        // pending ToTheEnd is not skipped.
        if ( !m_ToTheEnd && UnityEngine.Time.time == m_UpdateTime)
            return true;

        m_UpdateTime = UnityEngine.Time.time;

        bool doAction = !m_ToTheEnd;
        if (doAction)
        {
            doAction = Update_LL();
        }

        if ( !doAction )
        {
            EndAction();
        }

        return doAction;
    }

    public bool FixedUpdate()
    {
        if (!m_ToTheEnd && UnityEngine.Time.fixedTime == m_FixedUpdateTime)
            return true;

        m_FixedUpdateTime = UnityEngine.Time.fixedTime;

        bool doAction = !m_ToTheEnd;
        if (doAction)
        {
            doAction = FixedUpdate_LL();
        }

        if (!doAction)
        {
            EndAction();
        }

        return doAction;
    }

    public virtual bool FixedUpdate_LL()
    {
        return true;
    }

    public virtual bool OnGUI()
    {
        return true;
    }

    public virtual void EndAction()
    {

    }

    /// <summary>
    /// Ends the action now but only queues its removal with the manager.
    /// </summary>
    public virtual void Abort()
    {
        EndAction();
        if (m_Root!=null)
            m_Root.Remove(this);
    }

    public virtual void ToTheEnd()
    {
        // The next wrapper call then ends the action without calling the _LL method.
        m_ToTheEnd = true;
    }
}
