/*
 * Caches the screen-space rect GUIUtil.AdaptToScreenR computes from a stored origin rect;
 * ClearCache marks it stale so the next GetScreenRect recomputes it from that origin.
 */
using UnityEngine;

public class ScreenRect  {

    Rect m_OriginRect;
    Rect m_ScreenRect;
    bool m_ScreenRectComputed = false;

    public ScreenRect() { }

    public ScreenRect(Rect _R)
    {
        SetRect(_R);
    }

    public void SetRect(Rect _R)
    {
        m_OriginRect = _R;
        m_ScreenRect = GUIUtil.AdaptToScreenR(m_OriginRect , false);
        m_ScreenRectComputed = true;
    }

    public Rect GetScreenRect()
    {
        if (!m_ScreenRectComputed) SetRect(m_OriginRect);
        return m_ScreenRect;
    }

    public void ClearCache()
    {
        m_ScreenRectComputed = false;
    }
}
