/*
 * Draws a piece of text with IMGUI for a fixed time, optionally typed out letter by letter, while
 * moving and fading between timed keyframes. Create always builds two PosTarget keyframes, at time
 * 0 and at the duration, and the constructors then adjust the end point or the alphas. Update_LL
 * interpolates the position and alpha from the elapsed time, and OnGUI draws the current state
 * inside a box centered on the position. Both passes end once m_HowLong has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionShowText : ActionBase
{
    /// <summary>
    /// When m_UseTextMgr is set, this is looked up through TextMgr.Get at draw time rather than
    /// shown as is.
    /// </summary>
    public string m_Text;
    public bool m_UseTextMgr = true;
    public Vector2 m_Pos;
    /// <summary>
    /// Color.clear means no tint of its own: the current GUI.color is used instead, with only the
    /// alpha replaced.
    /// </summary>
    public Color m_TextColor;
    public float m_Alpha;
    public float m_HowLong;

    public float m_StartTime;

    private float m_Width = 500;
    private float m_Height = 300;
    /// <summary>
    /// Used as the angle passed to GUIUtility.RotateAroundPivot; 0 skips the rotation.
    /// </summary>
    public float m_TexteAlpha;

    /// <summary>
    /// Keyframes ordered by time. The first is at time 0 and the last at m_HowLong, and
    /// ComputeInter needs at least two.
    /// </summary>
    public List<PosTarget> m_LPosTarget = new List<PosTarget>();

    public bool m_LetterByLetter = true;
    public float m_NbLetterPerSec = 30f;
    public int m_SkinSize;
    public string m_StyleName = "Basic";
    public TextAnchor m_Anchor = TextAnchor.MiddleCenter;

    public ActionShowText(Vector2 _Pos, int _SkinSize, string _Text, float _HowLong, string _StyleName = "Basic")
    {
        Create(_Pos, _SkinSize, _Text, _HowLong, Color.clear);
        m_StyleName = _StyleName;
    }

    public ActionShowText(Vector2 _Pos, int _SkinSize, string _Text, float _HowLong, Color _TextColor, bool _LetterByLetter = true, string _StyleName = "Basic")
    {
        Create(_Pos, _SkinSize, _Text, _HowLong, _TextColor);
        m_LetterByLetter = _LetterByLetter;
        m_StyleName = _StyleName;
    }
    public ActionShowText(Vector2 _StartPos, Vector2 _EndPos, int _SkinSize, string _Text, float _HowLong, string _StyleName = "Basic")
    {
        Create(_StartPos, _SkinSize, _Text, _HowLong, Color.clear);

        PosTarget pt = new PosTarget(_EndPos, _HowLong, 1f);

        // Replaces the end keyframe that Create built, so the text slides from _StartPos to
        // _EndPos over _HowLong.
        m_LPosTarget[1] = pt;
        m_StyleName = _StyleName;
    }
    public ActionShowText(Vector2 _Pos, int _SkinSize, float _StartAlpha, float _EndAlpha, string _Text, float _HowLong, string _StyleName = "Basic")
    {
        Create(_Pos, _SkinSize, _Text, _HowLong, Color.clear);
        // m_Alpha is set as well so that the first frame, before any update, already uses the
        // start alpha.
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        m_Alpha = _StartAlpha;
        m_LPosTarget[1].m_Alpha = _EndAlpha;
        m_StyleName = _StyleName;
    }

    public ActionShowText(Rect _Rect, int _SkinSize, string _Text, float _HowLong, Color _TextColor, bool _LetterByLetter = true, string _StyleName = "Basic")
    {
        // OnGUI centers the box on m_Pos, so the rect's x and y become the box center, not its
        // corner.
        Vector2 _Pos = new Vector2(_Rect.x, _Rect.y);
        // The size is set before Create, which leaves m_Width and m_Height alone.
        m_Width = _Rect.width;
        m_Height = _Rect.height;
        Create(_Pos, _SkinSize, _Text, _HowLong, _TextColor);
        m_LetterByLetter = _LetterByLetter;
        m_StyleName = _StyleName;
    }

    private void Create(Vector2 _Pos, int _SkinSize, string _Text, float _HowLong, Color _TextColor)
    {
        m_Pos = _Pos;
        m_Alpha = 1f;
        m_Text = _Text;
        m_HowLong = _HowLong;
        m_TextColor = _TextColor;
        m_SkinSize = _SkinSize;

        m_LPosTarget.Clear();
        PosTarget pt = new PosTarget(_Pos, 0f, 1f);
        m_LPosTarget.Add(pt);
        pt = new PosTarget(_Pos, _HowLong, 1f);
        m_LPosTarget.Add(pt);
    }

    public void SetStartingPos(Vector2 _P)
    {
        PosTarget pt = new PosTarget(_P, 0f, 1f);
        m_LPosTarget[0] = pt;
        m_Pos = _P;
    }

    public void ComputeInter(ref int _iSeg, ref float _InterT, float _T)
    {
        // calcule segment et parametre
        float now = _T - m_StartTime;

        _iSeg = 0;
        // Only keyframes 1 to Count-2 are tested, so with the two keyframes from Create the
        // segment is always 0.
        for (int i = 1; i < m_LPosTarget.Count - 1; ++i)
        {
            if (m_LPosTarget[i].m_Time < now)
            {
                _iSeg = i;
            }
        }

        // Example: keyframes at 0 and 2 seconds with 0.5 seconds elapsed give 0.25, before
        // MathUtil.AsPercent is applied.
        _InterT = (now - m_LPosTarget[_iSeg].m_Time) / (m_LPosTarget[(_iSeg + 1)].m_Time - m_LPosTarget[_iSeg].m_Time);
        _InterT = MathUtil.AsPercent(_InterT);
    }

    public void ComputePos(float _T)
    {
        int _iSeg = 0;
        float _InterT = 0;

        ComputeInter(ref _iSeg, ref _InterT, _T);

        // calcule position

        m_Pos = m_LPosTarget[_iSeg].m_P * (1f - _InterT) + m_LPosTarget[(_iSeg + 1)].m_P * _InterT;
        // Alpha is interpolated with the same parameter as the position. With start alpha 0, end
        // alpha 1 and a parameter of 0.25, this gives 0.25.
        m_Alpha = m_LPosTarget[_iSeg].m_Alpha * (1f - _InterT) + m_LPosTarget[(_iSeg + 1)].m_Alpha * _InterT;
    }


    //****************************************
    //****************************************
    public override void StartAction()
    {
        m_StartTime = Time.time;

    }

    public override bool Update_LL()
    {
        // m_Pos and m_Alpha are refreshed only here, so OnGUI draws whatever the last Update_LL
        // computed.
        if ((Time.time - m_StartTime) >= m_HowLong)
            return false;

        ComputePos(Time.time);
        return true;
    }

    public override bool OnGUI()
    {
        if ((Time.time - m_StartTime) >= m_HowLong)
            return false;

        Rect R = new Rect();

        // The box is centered on m_Pos. Example: with the default 500x300 size and m_Pos (600,
        // 400), the rect starts at (350, 250).
        R.x = m_Pos.x - m_Width / 2f;
        R.y = m_Pos.y - m_Height / 2f;
        R.width = m_Width;
        R.height = m_Height;

        Color _pColor = GUI.color;
        if (m_TextColor != Color.clear)
        {
            _pColor = m_TextColor;
        }
        _pColor.a = m_Alpha;

        string _text = m_Text;
        if (m_UseTextMgr)
        {
            _text = TextMgr.Get(m_Text);
        }

        int _iNbLetter = 0;
        if( m_LetterByLetter )
        {
            // la longueur actuelle
            _iNbLetter = (int)(m_NbLetterPerSec * (Time.time - m_StartTime));

            if (_iNbLetter >= 0 && _iNbLetter < _text.Length)
            {
                _text = _text.Substring(0, _iNbLetter);
            }
        }

        Rect _rScreen = GUIUtil.AdaptToScreenR(R, false);
        Vector2 _v2Center = new Vector2(_rScreen.x, _rScreen.y);

        // RotateAroundPivot changes the GUI matrix, so the rotation is undone after the label with
        // the same angle negated.
        if (m_TexteAlpha != 0)
            GUIUtility.RotateAroundPivot(m_TexteAlpha, _v2Center);

        FontMgr.SetStyle(m_StyleName);
        FontMgr.GUILabel(_rScreen, _text, _pColor, m_SkinSize, m_Anchor, false, true);

        if (m_TexteAlpha != 0)
            GUIUtility.RotateAroundPivot(-m_TexteAlpha, _v2Center);

        // Resets the font style so that later GUI drawing does not keep m_StyleName.
        FontMgr.SetBasicStyle();



        return true;
    }
}
