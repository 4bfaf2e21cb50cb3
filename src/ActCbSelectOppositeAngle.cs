/*
 * Plays the feedback for choosing an opposite angle. Two light streaks start on the angle's sides
 * and slide through the vertex to the opposite side, growing longer and thinner, while the angle
 * is stretched along its bisector. StartAction records the start time and queues move, scale,
 * colour and alpha interpolations on the level's action manager, all writing into shared fields.
 * It also plays a hit or miss sound. OnGUI reads those fields each frame to draw both streaks. A
 * miss travels less far, turns the streaks red and holds them longer.
 */
using System;
using UnityEngine;

public class ActCbSelectOppositeAngle : ActionBase
{
    private Texture2D m_Gfx_LineLight;

    private EltAngleBase m_AngleFrom;
    protected float m_StartTime;

    private bool m_Success;

    /// <summary>
    /// At 0 the streaks stay white; at 1 green and blue are removed, leaving red.
    /// </summary>
    private float ColorValue;
    private float AlphaValue;
    /// <summary>
    /// Starting offset of each streak from the vertex along its side.
    /// </summary>
    private float Distance;

    /// <summary>
    /// Alpha series; when it finishes, Update_LL ends the action.
    /// </summary>
    private ActionSerie m_LongestSerie;

    private bool m_Canceled;

    public bool m_DoAction = true;

    /// <summary>
    /// Travel of the streaks toward and past the vertex; it is also added to their width.
    /// </summary>
    private float m_Coeff = 1;

    public ActCbSelectOppositeAngle(EltAngleBase _AngleFrom, bool success)
    {
        m_Success = success;
        m_AngleFrom = _AngleFrom;

        m_Gfx_LineLight = Resources.Load<Texture2D>("Images/Fx/lumiere");
    }

    public override void StartAction()
    {
        base.StartAction();

        m_StartTime = Time.time;
        SetupMove();
        SetupScale();
        SetupColor();
        SetupAlpha();
        String Sound = "Std/Sound/Tack";
        if (!m_Success)
        {
            Sound = "Sounds/Gameplay/Morphing-Miss";
        }
        GOMusicMgr.PlayClip2D(Sound, 1, false);
    }

    public void SetupMove()
    {
        ActionSerie ActS = new ActionSerie();
        // On success m_Coeff eases from 1 to 300 in 0.7 s, so the offset Distance - m_Coeff goes
        // from 99 to -200 and ends 200 past the vertex. A miss stops at 170, which is 70 past.
        float Target = 3;
        Distance = 100;
        if (!m_Success)
        {
            Target = 1.7f;
        }
        ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.CubicEaseOut, 1f, Distance * Target, 0.7f);
        ActIF.m_UpdateValue += () =>
        {
            m_Coeff = ActIF.GetValue();
        };
        ActS.AddAction(ActIF);

        LvInst.m_Inst.m_ActMgr.Add(ActS);
    }

    public void SetupScale()
    {
        // Stretches the angle along its bisector from 1 to 3 over 5 s. This runs on the action
        // manager independently of Update_LL.
        ActionInterpolate ActIF2 = new ActionInterpolate(InterpolateFct.Equations.BounceEaseIn, 1f, 3f, 5f);
        ActIF2.m_UpdateValue += () =>
        {
            float Value = ActIF2.GetValue();
            m_AngleFrom.SetLocalScale(new Vector3(Value, 1, 1), m_AngleFrom.GetBissecDir());
        };
        LvInst.m_Inst.m_ActMgr.Add(ActIF2);
    }

    public void SetupColor()
    {
        float EndValue = 0;
        if (!m_Success)
        {
            EndValue = 1;
        }
        // On success the end value is 0, so the colour stays white; a miss reaches 1 in 0.4 s,
        // turning the streaks red.
        ActionInterpolate ActIF3 = new ActionInterpolate(InterpolateFct.Equations.CubicEaseIn, 0f, EndValue, 0.4f);
        ActIF3.m_UpdateValue += () =>
        {
            ColorValue = ActIF3.GetValue();
        };
        LvInst.m_Inst.m_ActMgr.Add(ActIF3);
    }

    public void SetupAlpha()
    {
        // Fade in over 0.1 s, hold, then fade out over 0.3 s: 0.7 s in all on success, 1.2 s on a
        // miss with its 0.8 s hold.
        float StayTime = 0.3f;
        m_LongestSerie = new ActionSerie();
        ActionInterpolate ActIF4 = new ActionInterpolate(InterpolateFct.Equations.CubicEaseIn, 0f, 1f, 0.1f);
        ActIF4.m_UpdateValue += () =>
        {
            AlphaValue = ActIF4.GetValue();
        };
        m_LongestSerie.AddAction(ActIF4);

        if (!m_Success)
        {
            StayTime = 0.8f;
        }
        ActionInterpolate ActIF5 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 1f, StayTime);
        ActIF5.m_UpdateValue += () =>
        {
            AlphaValue = ActIF5.GetValue();
        };
        m_LongestSerie.AddAction(ActIF5);

        ActionInterpolate ActIF6 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 0f, 0.3f);
        ActIF6.m_UpdateValue += () =>
        {
            AlphaValue = ActIF6.GetValue();
        };
        m_LongestSerie.AddAction(ActIF6);

        LvInst.m_Inst.m_ActMgr.Add(m_LongestSerie);
    }

    public override bool OnGUI()
    {
        base.OnGUI();

        Vector2 Start = m_AngleFrom.m_Pnt;
        // Side directions in degrees (57.29578 converts radians), used to rotate each streak
        // texture along its side.
        float Angle1 = Mathf.Atan2(m_AngleFrom.m_Seg1.y, m_AngleFrom.m_Seg1.x) * 57.29578f;
        float Angle2 = Mathf.Atan2(m_AngleFrom.m_Seg2.y, m_AngleFrom.m_Seg2.x) * 57.29578f;

        DrawLine(Start + m_AngleFrom.m_Seg1.normalized * (Distance - m_Coeff), Angle1);
        DrawLine(Start + m_AngleFrom.m_Seg2.normalized * (Distance - m_Coeff), Angle2);
        return true;
    }

    private void DrawLine(Vector2 _Position, float _Angle)
    {
        float WeightFactor = 1;
        if (!m_Success)
        {
            WeightFactor = 1.5f;
        }

        _Position = GUIUtil.AdaptRealToScreen(_Position);

        // Width grows with m_Coeff. Height loses m_Coeff/10 on success or m_Coeff × 0.15 on a
        // miss, floored at 1 before zoom; for example m_Coeff = 300 removes 30 from the texture
        // height.
        Vector2 Size = new Vector2((m_Gfx_LineLight.width + m_Coeff) * GUIUtil.m_ZoomFactor, Mathf.Max(m_Gfx_LineLight.height - m_Coeff / (10 / WeightFactor), 1) * GUIUtil.m_ZoomFactor);
        Rect Pos = new Rect(_Position.x - Size.x / 2, _Position.y - Size.y / 2, Size.x, Size.y);

        // RotateAroundPivot changes GUI.matrix, so it is saved and restored to keep later GUI
        // drawing unrotated; GUI.color is reset to opaque white for the same reason.
        Matrix4x4 SaveMat = GUI.matrix;

        GUIUtility.RotateAroundPivot(_Angle, _Position);
        GUI.color = new Color(1, 1 - ColorValue, 1 - ColorValue, AlphaValue);
        GUI.DrawTexture(Pos, m_Gfx_LineLight);
        GUI.matrix = SaveMat;

        GUI.color = new Color(1, 1, 1, 1);
    }

    public void SetStartTime(float _time)
    {
        m_StartTime = _time;
    }

    public float GetStartTime()
    {
        return m_StartTime;
    }

    public void Cancel()
    {
        // The next Update_LL then returns false without calling EndAction.
        m_Canceled = true;
    }

    public override bool Update_LL()
    {
        if (m_Canceled)
        {
            return false;
        }

        m_DoAction = m_LongestSerie.Update_LL();

        // Outside the production build, a click more than 0.05 s after the start ends the action
        // early.
        if (!PrefMgr.m_ProdVersion && Time.time > (m_StartTime + 0.05f) && Input.GetButtonDown("Fire1"))
        {
            EndAction();
            return false;
        }

        if (!m_DoAction)
        {
            EndAction();
            return false;
        }

        return true;
    }
}
