/*
 * Creates a BookMgr the first time Inst is read and caches it in m_Inst.
 */
using UnityEngine;

public class BookMgr
{
    BookMgr m_Inst = null;
    BookMgr()
    {

    }
    public BookMgr Inst
    {
        get
        {
            if(m_Inst == null)
            {
                m_Inst = new BookMgr();
            }
            return m_Inst;
        }
    }
}
