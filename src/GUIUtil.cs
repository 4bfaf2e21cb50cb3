using UnityEngine;

// Conversions between the three 2D spaces of the game, all with y growing downwards:
//   - "std" (also "ref" or "ipad"): the reference screen, IpadScreen wide and high (1024 wide,
//     the ScreenMgr standard size);
//   - "screen": device pixels in GUI space (Screen.width x Screen.height);
//   - "real": level space. The real point m_ZoomPos sits at the centre of the std screen and one
//     real unit is m_ZoomFactor std units: std = (real - m_ZoomPos) * m_ZoomFactor + IpadScreen / 2.
// std to screen is a plain scale, by the width factor (true) or the height factor (false).
public static class GUIUtil
{
    public enum ResizeType
    {
        None
    }

    public static float m_ZoomFactor = 1f;
    public static Vector2 m_ZoomPos = new Vector2(512f, 384f);

    public static Vector2 IpadScreen = new Vector2(1024f, 768f);

    public static Vector2 RefScreen
    {
        get { return IpadScreen; }
    }

    public static Rect VisibleScreenFullScreen
    {
        get { return new Rect(0f, 0f, Screen.width, Screen.height); }
    }

    public static void SetIpadScreen(Vector2 _size)
    {
        IpadScreen = _size;
    }

    #region factors
    public static float AdaptScreenWidthFactor()
    {
        return Screen.width / IpadScreen.x;
    }

    public static float AdaptScreenHeightFactor()
    {
        return Screen.height / IpadScreen.y;
    }

    static float AdaptFactor(bool _adaptWidth)
    {
        return _adaptWidth ? AdaptScreenWidthFactor() : AdaptScreenHeightFactor();
    }

    // The largest uniform std to screen scale that keeps the whole reference screen visible.
    public static float GetScreenRefRatio()
    {
        return Mathf.Min(AdaptScreenWidthFactor(), AdaptScreenHeightFactor());
    }

    // Screen pixels per real unit, on each axis.
    public static Vector2 GetZoomScreen()
    {
        return new Vector2(m_ZoomFactor * AdaptScreenWidthFactor(), m_ZoomFactor * AdaptScreenHeightFactor());
    }
    #endregion

    #region std <-> screen
    public static Vector2 AdaptToScreen(Vector2 _std, bool _adaptWidth = true)
    {
        return _std * AdaptFactor(_adaptWidth);
    }

    public static Rect AdaptToScreenR(Rect _std, bool _adaptWidth = true)
    {
        float f = AdaptFactor(_adaptWidth);
        return new Rect(_std.x * f, _std.y * f, _std.width * f, _std.height * f);
    }

    // Scales by GetScreenRefRatio and centres the reference screen on the device screen.
    public static Rect AdaptToScreenRKeepRatio(Rect _std)
    {
        float f = GetScreenRefRatio();
        float offsetX = (Screen.width - IpadScreen.x * f) / 2f;
        float offsetY = (Screen.height - IpadScreen.y * f) / 2f;
        return new Rect(_std.x * f + offsetX, _std.y * f + offsetY, _std.width * f, _std.height * f);
    }

    // Stays in std space: GUIRect draws std rects with the height factor, so the size is rescaled
    // for it to end up scaled by the chosen factor on screen. The position is kept.
    public static Rect ResizeRectToKeepRatio(Rect _std, bool _adaptWidth = true)
    {
        float k = AdaptFactor(_adaptWidth) / AdaptScreenHeightFactor();
        return new Rect(_std.x, _std.y, _std.width * k, _std.height * k);
    }

    public static Vector2 AdaptScreenToIpad(Vector2 _screen, bool _adaptWidth = true)
    {
        return _screen / AdaptFactor(_adaptWidth);
    }
    #endregion

    #region real <-> std / screen
    public static Vector2 AdaptRealToStd(Vector2 _real)
    {
        return (_real - m_ZoomPos) * m_ZoomFactor + IpadScreen / 2f;
    }

    public static Rect AdaptRealToStd(Rect _real)
    {
        return RealToStd(_real, m_ZoomFactor, m_ZoomPos);
    }

    public static Vector2 AdaptRealToScreen(Vector2 _real)
    {
        return AdaptToScreen(AdaptRealToStd(_real));
    }

    public static Rect AdaptRealToScreen(Rect _real)
    {
        return AdaptRealToScreen(_real, m_ZoomFactor, m_ZoomPos);
    }

    public static Rect AdaptRealToScreen(Rect _real, float _zoomFactor, Vector2 _zoomPos)
    {
        return AdaptToScreenR(RealToStd(_real, _zoomFactor, _zoomPos));
    }

    static Rect RealToStd(Rect _real, float _zoomFactor, Vector2 _zoomPos)
    {
        Vector2 pos = (new Vector2(_real.x, _real.y) - _zoomPos) * _zoomFactor + IpadScreen / 2f;
        return new Rect(pos.x, pos.y, _real.width * _zoomFactor, _real.height * _zoomFactor);
    }

    // Inverse of AdaptRealToScreen with explicit parameters: _screenCenter is the screen pixel
    // where _zoomPos is shown, _zoom the zoom factor on each axis.
    public static Vector2 AdaptScreenToReal_LL(Vector2 _pos, Vector2 _zoom, Vector2 _zoomPos, Vector2 _screenCenter)
    {
        Vector2 std = AdaptScreenToIpad(_pos - _screenCenter);
        return new Vector2(std.x / _zoom.x, std.y / _zoom.y) + _zoomPos;
    }

    public static Vector2 AdaptScreenToReal(Vector2 _screen)
    {
        return AdaptScreenToReal_LL(_screen, new Vector2(m_ZoomFactor, m_ZoomFactor), m_ZoomPos, AdaptToScreen(IpadScreen / 2f));
    }

    public static Rect AdaptScreenToReal(Rect _screen)
    {
        Vector2 pos = AdaptScreenToReal(new Vector2(_screen.x, _screen.y));
        float f = AdaptFactor(true) * m_ZoomFactor;
        return new Rect(pos.x, pos.y, _screen.width / f, _screen.height / f);
    }
    #endregion

    #region 3D
    public static Vector3 V2ToV3(Vector2 _v)
    {
        return new Vector3(_v.x, _v.y, 0f);
    }

    // "Cam" space is the world space of the "Shapes" root that ShapeMgr.UpdateObjRoot places at
    // (IpadScreen / 2 - m_ZoomPos) * m_ZoomFactor with scale m_ZoomFactor, so a real point maps to
    // where a shape vertex at that point is drawn.
    public static Vector3 V2RealToV3Cam(Vector2 _real)
    {
        return V2ToV3((_real - m_ZoomPos + IpadScreen / 2f) * m_ZoomFactor);
    }

    public static Vector3 V2ScreenToV3Cam(Vector2 _screen)
    {
        return V2RealToV3Cam(AdaptScreenToReal(_screen));
    }
    #endregion

    #region drawing
    public static void GUIDrawRect(Rect _screen, Color _col)
    {
        DrawMgr.DrawRect(_screen, _col, DrawMgr.AdaptMode.No);
    }

    // Draws the localized text of _textKey on a GUITexture button. A non-zero _size (std units)
    // replaces the button's size around the same centre; _offset (std units) moves the text;
    // _fontSize goes to FontMgr.GUILabel (0 fits the text to the rect).
    public static void DrawButtonText(GameObject _button, string _textKey, Vector2 _offset, Vector2 _size, float _fontSize)
    {
        // The inset is in screen pixels with y up, around the object's viewport position.
        Rect inset = _button.GetComponent<GUITexture>().pixelInset;
        Vector3 vp = _button.transform.position;
        Rect rct = new Rect(vp.x * Screen.width + inset.x, Screen.height - (vp.y * Screen.height + inset.y + inset.height), inset.width, inset.height);
        if (_size != Vector2.zero)
        {
            Vector2 size = AdaptToScreen(_size);
            rct = GeometryUtil.SyncRectCenter(new Rect(0f, 0f, size.x, size.y), rct.center);
        }
        rct.center += AdaptToScreen(_offset);
        FontMgr.GUILabel(rct, _textKey, Mathf.RoundToInt(_fontSize), TextAnchor.MiddleCenter, true);
    }

    // No font metrics in the stand-in: half the smallest fixed font size per character, one
    // font size high.
    public static Vector2 MeasureString(string _s)
    {
        float size = FontMgr.GetFixedSize(1);
        return new Vector2(_s.Length * size / 2f, size);
    }
    #endregion
}
