/*
 * A one-shot action that changes a shared Counter: on its first update it adds one, subtracts one
 * or assigns a fixed value, then returns false so the base class ends it.
 */
using System;

/// <summary>
/// Action for counter
/// </summary>
public class ActionCounter : ActionBase
{
    /// <summary>
    /// A class, so actions given the same instance all change one shared value.
    /// </summary>
    public class Counter
    {
        public int m_Value;
    }

    public int m_ValueToSet;
    public Counter m_Counter;
    public bool m_DoRelative = true;
    public bool m_DoIncrease = true;

    public ActionCounter(bool _DoIncrease, Counter _Counter)
    {
        m_DoRelative = true;
        m_DoIncrease = _DoIncrease;
        m_Counter = _Counter;
    }

    public ActionCounter(int _ValueToSet, Counter _Counter)
    {
        m_DoRelative = false;
        m_ValueToSet = _ValueToSet;
        m_Counter = _Counter;
    }

    public override bool Update_LL()
    {
        if (m_DoRelative)
        {
            if (m_DoIncrease)
                m_Counter.m_Value++;
            else
                m_Counter.m_Value--;
        }
        else
        {
            m_Counter.m_Value = m_ValueToSet;
        }

        return false;
    }
}
