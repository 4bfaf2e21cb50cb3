/*
 * Describes a GUI rectangle by a normalized center position, a size, a pixel inset and a scale,
 * and derives two rects from them: one in the reference space given by GUIUtil.IpadScreen and one
 * passed through GUIUtil.AdaptToScreenR. Every setter recomputes both, and the OriginRect and
 * ScreenRect getters recompute again before returning.
 */
using UnityEngine;

public class GUIRect
{
    Rect m_OriginRect;  
    Rect m_ScreenRect;  
    Vector2 m_Pos = Vector2.zero;
    Vector2 m_PixelInset = Vector2.zero;
    Vector2 m_Size = Vector2.zero;
    Vector2 m_Scale = Vector2.one;

    /// <summary>
    /// _position are in 0-1 normalized ref 1024*640(This matches iPad resolution)
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_size"></param>
    /// <param name="_pixelinset"></param>
    /// <param name="_scale"></param>
    public GUIRect(Vector2 _position, Vector2 _size, Vector2 _pixelinset, Vector2 _scale)
    {
        m_Pos = _position;
        m_PixelInset = _pixelinset;
        m_Size = _size;
        m_Scale = _scale;

        ComputeRect();
    }

    /// <summary>
    /// _position are in 0-1 normalized ref 1024*640(This matches iPad resolution)
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_size"></param>
    /// <param name="_pixelinset"></param>
    public GUIRect(Vector2 _position, Vector2 _size, Vector2 _pixelinset)
    {
        m_Pos = _position;
        m_PixelInset = _pixelinset;
        m_Size = _size;
        m_Scale = Vector2.one;

        ComputeRect();
    }

    /// <summary>
    /// _position are in 0-1 normalized ref 1024*640(This matches iPad resolution)
    /// </summary>
    /// <param name="_position"></param>
    /// <param name="_size"></param>
    public GUIRect(Vector2 _position, Vector2 _size)
    {
        m_Pos = _position;
        m_PixelInset = Vector2.zero;
        m_Size = _size;
        m_Scale = Vector2.one;

        ComputeRect();
    }

    /// <summary>
    /// _position are in 0-1 normalized ref 1024*640(This matches iPad resolution)
    /// </summary>
    /// <param name="_rct"></param>
    public GUIRect(Rect _rct)
    {
        // Only the position is converted from pixels to a screen fraction; the size is taken from
        // the rect unchanged.
        m_Pos = ScreenMgr.m_Inst.PixelToPctgScreen(GeometryUtil.GetPosFromRect(_rct));
        m_PixelInset = Vector2.zero;
        m_Size = GeometryUtil.GetSizeFromRect(_rct);
        m_Scale = Vector2.one;

        ComputeRect();
    }

    public Vector2 Pos
    {
        get { return m_Pos; }
        set
        {
            m_Pos = value;
            ComputeRect();
        }
    }
    
    public Vector2 PixelInset
    {
        get { return m_PixelInset; }
        set
        {
            m_PixelInset = value;
            ComputeRect();
        }
    }

    public Vector2 Size
    {
        get { return m_Size; }
        set
        {
            m_Size = value;
            ComputeRect();
        }
    }

    public Vector2 Scale
    {
        get { return m_Scale; }
        set
        {
            m_Scale = value;
            ComputeRect();
        }
    }

    public Rect OriginRect
    {
        get 
        {
            ComputeRect();
            return m_OriginRect; 
        }
    }

    public Rect ScreenRect
    {
        get
        {
            ComputeRect();
            return m_ScreenRect;
        }
    }

    /// <summary>
    /// Reads the stored screen rect without recomputing, so it reflects the last constructor,
    /// setter or getter call.
    /// </summary>
    public bool ContainsScreenPnt(Vector2 _P)
    {
        return m_ScreenRect.Contains(_P);
    }

    private void ComputeRect()
    {
        ComputeOriginRect();
        ComputeScreenRect();
    }

    private void ComputeOriginRect()
    {
        // The position marks the rect's center: with IpadScreen.x at 1024, Pos.x 0.5, Size.x 100,
        // Scale.x 2 and no inset, x is 512 - 100 = 412 and the width is 200.
        m_OriginRect.x = GUIUtil.IpadScreen.x * m_Pos.x - (m_Size.x * m_Scale.x) / 2.0f + m_PixelInset.x;
        m_OriginRect.y = GUIUtil.IpadScreen.y * m_Pos.y - (m_Size.y * m_Scale.y) / 2.0f + m_PixelInset.y;
        m_OriginRect.width = m_Size.x * m_Scale.x;
        m_OriginRect.height = m_Size.y * m_Scale.y;
    }

    private void ComputeScreenRect()
    {
        // Builds the same reference-space rect as ComputeOriginRect, then passes it through
        // GUIUtil.AdaptToScreenR; only this result is used by ContainsScreenPnt.
        m_ScreenRect.x = GUIUtil.IpadScreen.x * m_Pos.x - (m_Size.x * m_Scale.x) / 2.0f + m_PixelInset.x;
        m_ScreenRect.y = GUIUtil.IpadScreen.y * m_Pos.y - (m_Size.y * m_Scale.y) / 2.0f + m_PixelInset.y;
        m_ScreenRect.width = m_Size.x * m_Scale.x;
        m_ScreenRect.height = m_Size.y * m_Scale.y;
        m_ScreenRect = GUIUtil.AdaptToScreenR(m_ScreenRect, false);
    }
}
