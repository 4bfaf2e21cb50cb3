/*
 * Waits for a fixed number of seconds, measured on Time.fixedTime, and then reports done from
 * whichever of Update_LL or OnGUI checks first. ToTheEnd cuts the wait short by dropping its
 * length to zero.
 */
using UnityEngine;

public class ActionWait : ActionBase
{
    public float m_StartTime;
    public float m_WaitLength;

    public ActionWait()
    {
    }
    public ActionWait(float _Length)
    {
        m_WaitLength = _Length;
    }

    //****************************************
    //****************************************

    public override void StartAction()
    {
        m_StartTime = Time.fixedTime;
    }

    public override bool Update_LL()
    {
        // The comparison is strict. Example: starting at 2.0 with a length of 1.5, the wait is
        // still running at fixedTime 3.5 and ends on the first later step.
        if (Time.fixedTime > (m_StartTime + m_WaitLength))
        {
            return false;
        }
        return true;
    }

    public override bool OnGUI()
    {
        if (Time.fixedTime > (m_StartTime + m_WaitLength))
        {
            return false;
        }

        return true;
    }

    public override void ToTheEnd()
    {
        // The start time is kept, so the next check ends the wait as soon as fixedTime passes the
        // start.
        m_WaitLength = 0f;
    }

}
