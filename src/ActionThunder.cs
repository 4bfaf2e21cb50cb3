/*
 * Draws an animated lightning beam from one point toward another, with a halo sprite at each end.
 * Init copies two materials and cuts the beam texture into eight frame rects. StartAction starts
 * the clock and plays a throttled sound, Update_LL advances the frame and ends the action after an
 * optional duration, and OnGUI draws the beam and halos. When fade-out is set, EndAction hands the
 * beam to a new silent ActionThunder, whose alphas two interpolators drive to zero, and adds that
 * group to the level's action manager.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Xml.Serialization;

public class ActionThunder : ActionBase
{
    #region Member

    private Texture2D           m_ThunderTex                    = null;
    private Texture2D           m_ThunderBallTex                = null;

    private Material            m_SnapOriginTexMat              = null;
    private Material            m_BeamTexMat                    = null;
    private List<Rect>          m_LTexAnimRect                  = null;

    /// <summary>
    /// Static, so the 0.2 s gap between sounds holds across all instances. A second beam started
    /// 0.1 s after one that played stays silent.
    /// </summary>
    private static float        m_LastSoundTime                 = 0;

    private bool                m_Init                          = false;
    private bool                m_DoAction                      = false;
    /// <summary>
    /// When true, the far end travels from m_Pnt1 to m_Pnt2 during the first half of m_Duration
    /// instead of starting at m_Pnt2.
    /// </summary>
    public  bool                m_Progressed                    = false;

    private Vector2             m_Pnt1                          = Vector2.zero;
    private Vector2             m_Pnt2                          = Vector2.zero;

    /// <summary>
    /// A value of -1 means no time limit; the action then runs until Abort.
    /// </summary>
    private float               m_Duration                      = -1.0f;
    private float               m_StartTime                     = 0;

    /// <summary>
    /// Base beam width; the drawn width is this value times length/128, capped at 70.
    /// </summary>
    private int                 m_BeamTexFixedWidth             = 50;
    private int                 m_NbCol                         = 4;
    private int                 m_NbRow                         = 2;
    private int                 m_NbTexAnimElt                  = 8;
    private float               m_SnapOriginSize                = 50.0f;
    private int                 m_CurTexAnimIndex               = 0;
    private float               m_LastTexAnimDate               = 0.0f;
    private float               m_TexAnimFrameDuration          = 0.07f;

    private bool                m_FadeIn                        = false;
    private bool                m_FadeOut                       = false;
    private float               m_FadeInDuration                = 0.5f;
    private float               m_FadeOutDuration               = 0.5f;
    /// <summary>
    /// Current alphas. The tint setters reapply them, so a new tint keeps the fade level.
    /// </summary>
    private float               m_BeamAlpha                     = 1.0f;
    private float               m_SnapAlpha                     = 1.0f;
    private bool                m_FadeOutDone                   = false;
    private Color               m_BeamTintColor                 = Color.white;
    private Color               m_SnapTintColor                 = Color.white;

    public bool                 m_PlaySound                     = true;

    #endregion M/S

    #region Init

    public ActionThunder(Vector2 _pnt1, Vector2 _pnt2, float _duration = -1.0f)
    {
        // m_Init starts false on every new instance, so each construction runs Init and gets its
        // own materials.
        if (m_Init == false)
        {
            Init();
        }

        m_Duration                                              = _duration;
        m_Pnt1                                                  = _pnt1;
        m_Pnt2                                                  = _pnt2;
    }

    void Init()
    {

        // Object.Instantiate copies the loaded materials, so the alpha and color changes made by
        // the setters affect only this beam and not the shared assets.
        m_SnapOriginTexMat                                      = Object.Instantiate(Resources.Load("FxSnap/halo1")) as Material;
        m_BeamTexMat                                            = Object.Instantiate(Resources.Load("FxSnap/lightning5")) as Material;
        m_ThunderTex                                            = m_BeamTexMat.mainTexture as Texture2D;
        m_ThunderBallTex                                        = m_SnapOriginTexMat.mainTexture as Texture2D;

        // Build TexAnimRect

        float Width                                             = 1f / m_NbCol;
        float Height                                            = 1f / m_NbRow;

        m_LTexAnimRect                                          = new List<Rect>();
        m_LTexAnimRect.Clear();

        // Every frame uses x = i * 0.25 with width 0.25 and height 0.5. Frames 0 to 3 sit at y 0
        // and frames 4 to 7 at y 0.5, so frame 5 is (1.25, 0.5).
        for (int i = 0; i < m_NbTexAnimElt; i++)
        {
            int line                                            = 0;

            if (i >= m_NbCol)
            {
                line                                            = 1;
            }
            m_LTexAnimRect.Add(new Rect((i) * Width, (line) * Height, Width, Height));
        }
       
        m_Init                                                  = true;

        // Without forcing, these apply white with the current alphas of 1 to both materials.
        SetBeamTintColor(Color.white);
        SetSnapTintColor(Color.white);
    }

    #endregion Init

    #region One Shot Action

    public override void StartAction()
    {
        // Starting the frame clock now makes the first frame show for a full 0.07 s.
        m_LastTexAnimDate = Time.time;
        m_DoAction = true;
        m_StartTime = Time.time;

        //playsound
        if (m_PlaySound && Time.time - m_LastSoundTime > 0.2f)
        {
            // Plays only if sound is enabled and more than 0.2 s have passed since any beam last
            // played it.
            GOMusicMgr.PlayClip2D("Sounds/Gameplay/Zap", 0.5f, false);
            m_LastSoundTime = Time.time;
        }
    }

    #endregion One Shot Action

    #region GameLoop

    public override bool Update_LL()
    {
        // With a duration of 1, the action ends on the first Update_LL more than 1 s after
        // StartAction.
        if (m_Duration != -1.0f && ((Time.time - m_StartTime) > m_Duration))
        {
                m_DoAction = false;
        }

        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        //Anim

        if ((Time.time - m_LastTexAnimDate) > m_TexAnimFrameDuration)
        {
            // At most one frame step per call, wrapping from 7 back to 0.
            m_LastTexAnimDate = Time.time;
            m_CurTexAnimIndex += 1;
            if (m_CurTexAnimIndex == m_NbTexAnimElt)
                m_CurTexAnimIndex = 0;
        }

        return true;
    }

    public bool GetDoAction()
    {
        return m_DoAction;
    }

    public override void EndAction()
    {
        FadeOut();
    }

    #endregion GameLoop

    #region FadeOut

    private void FadeOut()
    {
        // Runs once: m_FadeOutDone stops a second EndAction call from spawning another fade.
        if ( m_FadeOut && !m_FadeOutDone)
        {
            ActionParallel ActP         = new ActionParallel();

            // The replacement beam copies the points, tints and alphas and lives for the fade
            // duration. Its own m_FadeOut stays false, so its end does not chain a further fade.
            ActionThunder ActTh         = new ActionThunder(m_Pnt1, m_Pnt2, m_FadeOutDuration);
            ActTh.SetBeamTintColor(m_BeamTintColor);
            ActTh.SetSnapTintColor(m_SnapTintColor);

            ActTh.SetBeamAlpha(m_BeamAlpha);
            ActTh.SetSnapAlpha(m_SnapAlpha);

            ActTh.m_PlaySound           = false;

            // Both alphas ease from their current values to 0 over the replacement beam's
            // duration, and each update pushes the new value into that beam.
            ActionInterpolate ActInt    = new ActionInterpolate(InterpolateFct.Equations.BounceEaseInOut, m_BeamAlpha, 0, m_FadeOutDuration, null);
            ActInt.m_UpdateValue        += () => { ActTh.SetBeamAlpha( ActInt.GetValue()); };

            ActionInterpolate ActInt1   = new ActionInterpolate(InterpolateFct.Equations.BounceEaseInOut, m_SnapAlpha, 0, m_FadeOutDuration, null);
            ActInt1.m_UpdateValue       += () => { ActTh.SetSnapAlpha(ActInt1.GetValue()); };

            ActP.AddAction(ActTh);
            ActP.AddAction(ActInt);
            ActP.AddAction(ActInt1);

            // Giving the group to the level's action manager lets it run after this action has
            // ended.
            LvInst.m_Inst.m_ActMgr.Add(ActP);

            m_FadeOutDone               = true;
        }
    }

    #endregion FadeOut

    #region OnGui

    public override bool OnGUI()
    {
        DrawThunder();
        return true;
    }

    void DrawThunder()
    {
        if (m_Pnt1 == m_Pnt2)
        {
            return;
        }

        if (m_BeamTexMat == null || m_SnapOriginTexMat == null)
        {
            return;
        }

        // Elapsed time over half the duration. With a 1 s duration, 0.25 s gives a Prog of 0.5,
        // which puts the end point halfway between the two points.
        float Prog                  = (Time.time - this.m_StartTime) * 2 / m_Duration;
        Vector2 Pt1                 = m_Pnt2;
        
        // A duration of -1 gives a negative Prog, so the duration check keeps the end point at
        // m_Pnt2.
        if (m_Progressed == true && m_Duration > 0 && Prog < 1)
        {
            Pt1 = m_Pnt1 + (m_Pnt2 - m_Pnt1) * Prog;
        }

        Vector2 PenteP1             = Pt1 - m_Pnt1;
        
        // The rect's height is the beam length, and its width scales with that length. A length of
        // 128 gives a width of 50, while 256 would give 100 and is capped at 70.
        Rect Rect1                  = new Rect(m_Pnt1.x, m_Pnt1.y, 
                                               Mathf.Min(m_BeamTexFixedWidth * (PenteP1.magnitude / 128), 70.0f), PenteP1.magnitude);

        Rect RectOnTexture          = m_LTexAnimRect[m_CurTexAnimIndex];

        // Rot 1
        float Angle                 = Mathf.Rad2Deg * Mathf.Atan2(PenteP1.y, PenteP1.x) - 90;
        
        // Offset à cause de la division entre Angle et Zoom ====
        Vector2 VDirection          = new Vector2();
        // The rect runs along its height, so Angle subtracts 90 degrees to turn the rect's y axis
        // onto the beam direction. VDirection is where the rect's x axis points after that turn.
        VDirection.x                = Mathf.Cos(Mathf.Deg2Rad * Angle);
        VDirection.y                = Mathf.Sin(Mathf.Deg2Rad * Angle);

        // Moving the corner back half the width along that axis centers the beam on the line. From
        // (0,0) toward (100,0), the width is about 39 and Angle is -90, so the corner moves to y
        // 19.5 and the strip spans y -19.5 to 19.5.
        Rect1.x                     -= VDirection.x * (Rect1.width / 2);
        Rect1.y                     -= VDirection.y * (Rect1.width / 2);


        Rect RealRect1              = GUIUtil.AdaptRealToScreen(Rect1);

        Vector2 Pt1a                = new Vector2(RealRect1.x, RealRect1.y);

        // The rotation pivots on the rect's corner, which the shift above placed so that the
        // turned strip starts at m_Pnt1. The opposite rotation afterwards removes the turn.
        GUIUtility.RotateAroundPivot(Angle, Pt1a);
        
        Graphics.DrawTexture(RealRect1, 
                                m_ThunderTex, 
                                RectOnTexture, 
                                0, 0, 0, 0, 
                                m_BeamTexMat);

        GUIUtility.RotateAroundPivot(-Angle, Pt1a);

        // Halo size grows with the beam: a length of 64 gives 50 by 50, centered on each end.
        float ZoomBal               = m_SnapOriginSize * (PenteP1.magnitude / 64);
        Rect Rect2                  = new Rect(m_Pnt1.x - ZoomBal / 2, m_Pnt1.y - ZoomBal / 2, ZoomBal, ZoomBal);
        Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(Rect2), m_ThunderBallTex, m_SnapOriginTexMat);

        Rect2                       = new Rect(Pt1.x - ZoomBal / 2, Pt1.y - ZoomBal / 2, ZoomBal, ZoomBal);
        Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(Rect2), m_ThunderBallTex, m_SnapOriginTexMat);
    }

    #endregion OnGui

    #region Clean and Setter and Getter

    public override void Abort()
    {
        m_DoAction = false;
        base.Abort();
    }

    public void SetBeamAlpha(float _value)
    {
        // The alpha is stored only while the material exists; the beam shader takes it through
        // _Alpha.
        if (m_BeamTexMat != null)
        {
            m_BeamAlpha = _value;
            m_BeamTexMat.SetFloat("_Alpha", _value);
        }
    }

    public void SetSnapAlpha(float _value)
    {
        // The halo alpha lives in the alpha channel of the material's _TintColor.
        if (m_SnapOriginTexMat != null)
        {
            m_SnapAlpha = _value;
            Color TintColor = m_SnapOriginTexMat.GetColor("_TintColor");
            TintColor.a = _value;

            m_SnapOriginTexMat.SetColor("_TintColor", TintColor);
        }
    }

    public void SetBeamTintColor(Color _value, bool _forceNewAlpha = false)
    {
        if (m_BeamTexMat != null)
        {
            Color OldColor  = m_BeamTexMat.GetColor("_Color");
            Color NewColor  = _value;

            // By default, the stored m_BeamAlpha replaces the new color's alpha, so a tint change
            // does not undo a fade. With _forceNewAlpha, the color's own alpha becomes the new
            // m_BeamAlpha.
            if (!_forceNewAlpha)
            {
                float Alpha     = OldColor.a;
                NewColor.a      = m_BeamAlpha;
            }
            else
            {
                m_BeamAlpha     = NewColor.a;
            }

            m_BeamTintColor = NewColor;

            m_BeamTexMat.SetColor("_Color", m_BeamTintColor);
        }
    }

    public void SetSnapTintColor(Color _value, bool _forceNewAlpha = false)
    {
        if (m_SnapOriginTexMat != null)
        {
            Color OldColor = m_SnapOriginTexMat.GetColor("_TintColor");
            Color NewColor = _value;

            // Same rule as for the beam: m_SnapAlpha is kept unless forced, in which case the
            // color's alpha sets it.
            if (!_forceNewAlpha)
            {
                float Alpha = OldColor.a;
                NewColor.a = m_SnapAlpha;
            }
            else
            {
                m_SnapAlpha = NewColor.a;
            }

            m_SnapTintColor = NewColor;

            m_SnapOriginTexMat.SetColor("_TintColor", m_SnapTintColor);
        }
    }

    public void SetPnt1(Vector2 _pnt)
    {
        m_Pnt1 = _pnt;
    }

    public void SetPnt2(Vector2 _pnt)
    {
        m_Pnt2 = _pnt;
    }

    public void SetFadeIn(bool _value, float _duration = 0.5f)
    {
        m_FadeIn = _value;
        m_FadeInDuration = _duration;
    }

    public void SetFadeOut(bool _value, float _duration = 0.5f)
    {
        // FadeOut reads these when the action ends.
        m_FadeOut = _value;
        m_FadeOutDuration = _duration;
    }

    public static Color GetColorRGBFromHSV(HSV _hsv, float _value = 1.0f)
    {
        
        // Builds an adjusted HSV with value 0. The hue moves 32 down for a negative s and 32 up
        // otherwise, then s becomes (s + 100) * 3. For example, s = 20 gives the hue plus 32 and s
        // = 360, which is then converted with _value.
        HSV debug                   = new HSV(_hsv.h, _hsv.s, 0.0f);

        if (debug.s < 0)
        {
            debug.h -= 32.0f;
        }
        else
        {
            debug.h += 32.0f;
        }
        

        debug.s += 100.0f;
        debug.s *= 3;

        return debug.ComputeRGB(_value);
    }

    #endregion Clean and Setter and Getter
}
