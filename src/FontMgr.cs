/*
 * Holds named GUIStyles in a static dictionary and draws labels through whichever one is current.
 * Awake fills the dictionary and selects the basic style, so the static helpers depend on an
 * instance having woken first; OnDestroy clears them again. GUILabel temporarily applies a color
 * and alignment, sizes the font either from a fixed table scaled by screen width or by searching
 * for the largest size that fits the rect, then restores color and alignment.
 */
using UnityEngine;
using System.Collections.Generic;


public class FontMgr : MonoBehaviour
{
    public static FontMgr m_Inst = null;

    public static Dictionary<string, GUIStyle> m_DStyles = new Dictionary<string, GUIStyle>();
    public static GUIStyle m_BasicStyle = null;
    public static GUIStyle m_CurrentStyle = null;

    public static int[] m_FixedSize = {16, 24, 48, 80};
    public enum Type
    {
        Title,
        Tuto,
    }

    void Awake()
    {
        m_Inst = this;

        //-Basic Style
        m_BasicStyle = new GUIStyle();
        m_BasicStyle.font = (Font)Resources.Load("Images/SplashScreen/slappyinline");
        m_BasicStyle.wordWrap = true;
        // Dictionary.Add throws on a duplicate key, so a second Awake only succeeds after
        // OnDestroy has cleared the shared dictionary.
        m_DStyles.Add("Basic", m_BasicStyle);

        //-Header H1 style
        GUIStyle HeaderFont = new GUIStyle();
         HeaderFont.font = (Font)Resources.Load("Images/SplashScreen/slappyinline");
        HeaderFont.wordWrap = true;
        m_DStyles.Add("Slappy", HeaderFont);

        //-Current Styles
        m_CurrentStyle = m_BasicStyle;
    }

    public static void SetStyle(string _StyleName)
    {
        // An unknown name throws KeyNotFoundException and leaves the current style unchanged.
        m_CurrentStyle = m_DStyles[_StyleName];
    }
    public static void SetBasicStyle()
    {
        SetStyle("Basic");
    }

    public static int GetFixedSize(int _id)
    {
        // Maps a one-based id onto the table with clamping: 1 gives 16, 3 gives 48, 0 or below
        // gives 16, and 4 or above gives 80.
        _id = Mathf.Max(Mathf.Min(_id - 1, m_FixedSize.Length - 1), 0);
        return m_FixedSize[_id];
    }
    public static void GUILabel(Rect _rct, string _content, int _size = 0, TextAnchor _Anchor = TextAnchor.UpperLeft, bool _IsLocalized = false, bool _UseFixedSize = true)
    {
        GUILabel(_rct, _content, Color.white, _size, _Anchor, _IsLocalized, _UseFixedSize);
    }

    public static void GUILabel(Rect _rct, string _content, Color _color, int _size = 0, TextAnchor _Anchor = TextAnchor.UpperLeft, bool _IsLocalized = false, bool _UseFixedSize = true)
    {
        //first treat the text if need localize
        if (_IsLocalized)
        {
            _content = TextMgr.Get(_content);
        }

        //store the existing color
        Color oldCol = m_CurrentStyle.normal.textColor;

        //store the existing aligns
        TextAnchor oldAnchor = m_CurrentStyle.alignment;
        
        //set the temporary color
        m_CurrentStyle.alignment = _Anchor;
        m_CurrentStyle.normal.textColor = _color;

        if (_size > 0)
        {
            int FixedSize = _size;
            if (_UseFixedSize)
            {
                FixedSize = GetFixedSize(_size);
            }
            StandardToScreen(ref m_CurrentStyle, FixedSize);
        }
        else
        {
            // A size of 0 or less selects fitting the font to the rect instead of a fixed size.
            FitFontWithRect(ref m_CurrentStyle, _rct, _content);
        }

        GUI.Label(_rct, _content, m_CurrentStyle);

        //reset what we modified
        m_CurrentStyle.normal.textColor = oldCol;
        // Only color and alignment are restored; the font size chosen above stays on the shared
        // style.
        m_CurrentStyle.alignment = oldAnchor;
    }

    public static void FitFontWithRect(ref GUIStyle _Gst,Rect _rct, string _txt, int _min = 0, int _max = 128)
    {
        _rct = GeometryUtil.ZoomRect(_rct, 0.98f);

        float Temp_x = _rct.width;
        float Temp_y = _rct.height;
        
        int _low = _min;
        int _high = _max;
        int _pivot = (int)((_low + _high) / 2);
        _Gst.fontSize = _pivot;
        
        //cast once in case it is an HTML text
        GUIContent _gCont = new GUIContent(_txt);

        // Binary search on font size: _low moves up to sizes whose wrapped height fits the rect
        // height, _high moves down to sizes that do not, until the two are within 2; with the
        // defaults 0 and 128, 64 is tried first, then 32 or 96.
        while (Mathf.Abs(_low - _high) > 2)
        {
            _pivot = (int)((_low + _high) / 2);
            _Gst.fontSize = _pivot;

            if (_Gst.CalcHeight(_gCont, Temp_x) < Temp_y)
            {
                _low = _pivot;
            }
            else
            {
                _high = _pivot;
            }
        }

        _pivot = (int)((_low + _high) / 2);
        _Gst.fontSize = _pivot;
    }

    void OnDestroy()
    {
        m_DStyles.Clear();
        m_BasicStyle = null;
        m_CurrentStyle = null;

    }

    public static void StandardToScreen(ref GUIStyle _Gst, int _StdSize)
    {
        _Gst.fontSize = Mathf.RoundToInt(_StdSize * GUIUtil.AdaptScreenWidthFactor());
    }
}
