/*
 * Draws a texture with IMGUI while interpolating its position, scale and alpha between timed
 * keyframes. Each texture can also move on a circular arc or bounce back and forth. Create builds
 * a start and an end PosTarget and a blend material for the texture. Update_LL checks the end of
 * the motion, optionally swaps the keyframes for ping-pong, and calls ComputePos. OnGUI then
 * builds the screen rect, applies the tint and rotation, and draws through Graphics.DrawTexture
 * with the material.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionShowTexture : ActionBase
{
    public Texture2D m_Tex;
    /// <summary>
    /// A normalized source rect passed to Graphics.DrawTexture; the default covers the whole
    /// texture.
    /// </summary>
    public Rect m_ImgSrcRect = new Rect(0f, 0f, 1f, 1f);
    public Vector2 m_Pos;
    /// <summary>
    /// Scale factors applied to the texture's pixel size: (2, 1) draws a 256x128 texture as
    /// 512x128.
    /// </summary>
    public Vector2 m_Zoom;
    public Color m_TextColor;
    public float m_Alpha;
    public float m_StartTime;
    public float m_MvtDuration;
    /// <summary>
    /// Set equal to m_MvtDuration by Create. Update_LL ends the motion, or restarts it in ping-pong
    /// mode, when this much time has passed.
    /// </summary>
    public float m_TotalDuration;
    public bool m_IsPingPong;
    /// <summary>
    /// Overwritten from the current keyframe on every ComputePos, so this initial value applies
    /// only before the first update.
    /// </summary>
    public bool m_RotOnCenter = true;
    public bool m_DoAdaptToScreen = true;
    public InterpolateFct.Equations m_InterpolEq;
    public float m_RotAngle;
    public bool m_DoPosCenteredZoom;

    public bool m_IsCircleMotion;
    public float m_CircleRadius;
    public float m_StartAngle;

    /// <summary>
    /// ComputeRot sweeps 2 * m_CircleAngle radians over the motion, so the default of PI gives one
    /// full turn.
    /// </summary>
    public float m_CircleAngle = Mathf.PI;
    private Vector2 m_CenterPos = Vector2.zero;

    public List<PosTarget> m_LPosTarget = new List<PosTarget>();

    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, Color.clear);
    }

    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, _TextColor);
    }

    public ActionShowTexture(Rect _Where, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        Vector2 _Pos = new Vector2(_Where.x, _Where.y);
        // The zoom is the rect size divided by the texture size, so the texture fills _Where
        // exactly.
        Vector2 _Zoom = new Vector2(_Where.width / _Tex.width, _Where.height / _Tex.height);
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, _TextColor);
    }

    public ActionShowTexture(Rect _WhereStart, Rect _WhereEnd, Texture2D _Tex, float _MvtDuration, Color _TextColor = default(Color))
    {
        Vector2 _PosStart = new Vector2(_WhereStart.x, _WhereStart.y);
        Vector2 _ZoomStart = new Vector2(_WhereStart.width / _Tex.width, _WhereStart.height / _Tex.height);
 
        Create(_PosStart, _PosStart, _ZoomStart, _Tex, _MvtDuration, _TextColor);

        // Create gave both keyframes the start values; this moves the end keyframe to the end
        // rect's corner and scale.
        m_LPosTarget[m_LPosTarget.Count - 1].m_P = new Vector2(_WhereEnd.x, _WhereEnd.y);
        m_LPosTarget[m_LPosTarget.Count - 1].m_Zoom = new Vector2(_WhereEnd.width / _Tex.width, _WhereEnd.height / _Tex.height);
    }


    public ActionShowTexture(Vector2 _StartPos, Vector2 _EndPos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, bool _IsPingPong = false)
    {
        Create(_StartPos, _EndPos, _Zoom, _Tex, _MvtDuration, Color.clear);
        m_IsPingPong = _IsPingPong;
    }

    public ActionShowTexture(Vector2 _StartPos, Vector2 _EndPos, Vector2 _CenterPos, float _Radius, float _Angle, float _StartAngle, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, bool _IsPingPong = false)
    {
        // A radius of 0 keeps straight-line motion. Otherwise ComputePos takes the position from
        // the circle and ignores the start and end points.
        if (_Radius != 0)
        {
            m_IsCircleMotion = true;
            m_CircleRadius = _Radius;
            m_CircleAngle = _Angle;
            m_StartAngle = _StartAngle;
            m_CenterPos = _CenterPos;
        }

        Create(_StartPos, _EndPos, _Zoom, _Tex, _MvtDuration, Color.clear);
        m_IsPingPong = _IsPingPong;
    }


    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom, float _StartAlpha, float _EndAlpha, Texture2D _Tex, float _MvtDuration, bool _IsPingPong = false)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, Color.clear);
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        // m_Alpha is set as well so that drawing before the first update already uses the start
        // alpha.
        m_Alpha = _StartAlpha;
        m_LPosTarget[m_LPosTarget.Count - 1].m_Alpha = _EndAlpha;
        m_IsPingPong = _IsPingPong;
    }

    public void SetAlphaValues(float _StartAlpha, float _EndAlpha)
    {
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        m_LPosTarget[m_LPosTarget.Count - 1].m_Alpha = _EndAlpha;
    }

    /// avec def pour start , end ( typiquement pos/start)
    protected void Create(Vector2 _Pos, Vector2 _EndPos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        m_Pos = _Pos;
        m_Zoom = _Zoom;
        m_Alpha = 1f;
        m_Tex = _Tex;
        m_TextColor = _TextColor;
        m_MvtDuration = _MvtDuration;

        // Il y a 2 PosTarget obligatoirement , 
        // le premier Ã  t = O => start ( 0 /pos)
        // et le dernier en duration

        m_LPosTarget.Clear();
        // Both keyframes start with the same zoom and alpha 1, and the end keyframe sits at the
        // movement duration.
        PosTarget pt = new PosTarget(_Pos, m_Zoom, 0f, m_Alpha );
        m_LPosTarget.Add(pt);

        m_TotalDuration = 0f;
        m_TotalDuration += _MvtDuration;

        pt = new PosTarget(_EndPos, m_Zoom, m_TotalDuration, m_Alpha);
        m_LPosTarget.Add(pt);

        LoadTexture();
    }
    Material m_TexMat;
    void LoadTexture()
    {
        // The material carries the texture and receives the tint color in OnGUI before each draw.
        m_TexMat = new Material(Shader.Find("Anims/Shader/ActionShowTextureBlend"));
        m_TexMat.mainTexture = m_Tex;
    }

    public void SetStartingPos(Vector2 _P)
    {
        // The new start keyframe comes from the short constructor, so it gets zoom (1, 1), alpha 1
        // and no rotation, not the previous start values.
        PosTarget pt = new PosTarget(_P, 0f, 1f);
        m_LPosTarget[0] = pt;
        m_Pos = _P;
    }

    public void ComputeInter(ref int _iSeg, ref float _InterT, float _T)
    {
        // The elapsed time is remapped through InterpolateFct.Interpol with m_InterpolEq over the
        // total duration before the segment is looked up.
        float now = InterpolateFct.Interpol(m_InterpolEq, _T - m_StartTime, 0f, m_TotalDuration, m_TotalDuration); ///ms

        _iSeg = 0;
        // Only the inner keyframes are tested; with the two keyframes from Create, segment 0 is
        // always chosen.
        for (int i = 1; i < m_LPosTarget.Count - 1; ++i)
        {
            if (m_LPosTarget[i].m_Time < now)
            {
                _iSeg = i;
            }
        }

        _InterT = (now - m_LPosTarget[_iSeg].m_Time) / (m_LPosTarget[(_iSeg + 1)].m_Time - m_LPosTarget[_iSeg].m_Time);
        _InterT = MathUtil.AsPercent(_InterT);
    }

    public void ComputePos(float _T)
    {

        int _iSeg = 0;
        float _InterT = 0;

        ComputeInter(ref _iSeg, ref _InterT, _T);

        if (m_IsCircleMotion)
        {
            // Circle motion uses the raw elapsed time, not the remapped time used for alpha and
            // zoom.
            ComputeRot(_T);
        }
        else
        {
            m_Pos = m_LPosTarget[_iSeg].m_P * (1f - _InterT) + m_LPosTarget[(_iSeg + 1)].m_P * _InterT;
        }
        m_Alpha = m_LPosTarget[_iSeg].m_Alpha * (1f - _InterT) + m_LPosTarget[(_iSeg + 1)].m_Alpha * _InterT;
        m_Zoom = m_LPosTarget[_iSeg].m_Zoom * (1f - _InterT) + m_LPosTarget[(_iSeg + 1)].m_Zoom * _InterT;
        // Rotation is not interpolated: the angle and pivot choice come from the segment's
        // starting keyframe.
        m_RotAngle = m_LPosTarget[_iSeg].m_RotAngle;
        m_RotOnCenter = m_LPosTarget[_iSeg].m_RotOnCenter;
    }

    public void ComputeRot(float _T)
    {
        float now = _T - m_StartTime;

        float p = Mathf.Min(1.0f, now / m_MvtDuration);
        // Example: with m_CircleAngle PI, a start angle of 0 and half the duration elapsed, the
        // angle is PI, which places the texture at (center.x - radius, center.y).
        float angle = p * 2 * m_CircleAngle + m_StartAngle;

        m_Pos.x = m_CenterPos.x + Mathf.Cos(angle) * m_CircleRadius;
        // Sine is subtracted, so increasing angles move in the opposite vertical direction from
        // increasing y.
        m_Pos.y = m_CenterPos.y - Mathf.Sin(angle) * m_CircleRadius;
    }

    //****************************************
    //****************************************

    public override void StartAction()
    {
        m_StartTime = Time.time;
    }

    public override void EndAction()
    {
        // Clearing the texture makes both Update_LL and OnGUI return false from then on.
        m_Tex = null;
    }

    public override bool Update_LL()
    {
        if (m_Tex == null)
            return false;

        if ((Time.time - m_StartTime) >= m_TotalDuration)
        {
            // Ping-pong never ends by itself: it restarts the clock and swaps the first and last
            // keyframes so that the next pass runs backwards.
            if (m_IsPingPong)
            {
                m_StartTime = Time.time;
                int _i = m_LPosTarget.Count - 1;
                PosTarget _Swap = m_LPosTarget[0];
                m_LPosTarget[0] = m_LPosTarget[_i];
                m_LPosTarget[_i] = _Swap;

                // The swapped keyframe objects keep their old times, so the times are reset to 0
                // and to the movement duration.
                m_LPosTarget[0].m_Time = 0f;
                m_LPosTarget[_i].m_Time = m_MvtDuration;

                // The fields are snapped to the new start so this frame begins at the reversed
                // origin.
                m_Pos = m_LPosTarget[0].m_P;
                m_Alpha = m_LPosTarget[0].m_Alpha;
                m_Zoom = m_LPosTarget[0].m_Zoom;
            }
            else
            {
                return false;
            }
        }

        ComputePos(Time.time);



        return true;
    }


    public override bool OnGUI()
    {
        if (m_Tex == null)
            return false;

        Rect R = new Rect();
		 

        // Centered mode puts the middle of the scaled texture on m_Pos; otherwise m_Pos is its
        // top-left corner.
        if (m_DoPosCenteredZoom)
        {
            R.width = m_Tex.width * m_Zoom.x;
            R.height = m_Tex.height * m_Zoom.y;

            R.x = m_Pos.x-R.width/2;
            R.y = m_Pos.y-R.height/2;
        }
        else
        {
            R.x = m_Pos.x;
            R.y = m_Pos.y;
            R.width = m_Tex.width * m_Zoom.x;
            R.height = m_Tex.height * m_Zoom.y;
        }

        if (m_DoAdaptToScreen)
        {
            R = GUIUtil.AdaptToScreenR(R, false);
        }

        // The current GUI.color is saved here and restored after drawing, so the alpha tint does
        // not leak into other GUI calls.
        Color _pColor = GUI.color;
        Color _pCurColor = GUI.color;
        if (m_TextColor != Color.clear)
        {
            _pCurColor = m_TextColor;
        }
        _pCurColor.a = m_Alpha;
        GUI.color = _pCurColor;
        m_TexMat.SetColor("_Color", _pCurColor);

        Vector2 _v2Center = new Vector2(R.x,R.y);
        // The pivot is the rect's top-left corner unless m_RotOnCenter is set, in which case it is
        // the rect's center.
        if (m_RotOnCenter)
            _v2Center = R.center;

        if (m_RotAngle != 0)
            GUIUtility.RotateAroundPivot(m_RotAngle, _v2Center);
        Graphics.DrawTexture(R, m_Tex, m_ImgSrcRect, 0, 0, 0, 0, m_TexMat);
        // The rotation is undone with the negated angle because RotateAroundPivot changes the
        // shared GUI matrix.
        if (m_RotAngle != 0)
            GUIUtility.RotateAroundPivot(-m_RotAngle, _v2Center);



        GUI.color = _pColor;

        return true;
    }
}
