/*
 * Defines a keyframe for the show-text and show-texture actions, holding a position, alpha, scale
 * and rotation at a time relative to the start of the action. The short constructor sets zoom to
 * (1, 1) with no rotation. The fields are public and are edited in place by those actions, for
 * example when alphas are set or ping-pong resets the times.
 */
using UnityEngine;

public class PosTarget
{
    public Vector2 m_P; // Position
    public float m_Alpha; // Alpha
    /// <summary>
    /// Seconds from the start of the owning action. The interpolation code expects keyframes in
    /// increasing time order.
    /// </summary>
    public float m_Time;
    public Vector2 m_Zoom;
    public float m_RotAngle;
    public bool m_RotOnCenter;

    public PosTarget(Vector2 _P,  float _Time, float _Alpha = 1f)
    {
        m_P = _P;
        m_Time = _Time;
        m_Alpha = _Alpha;
        m_Zoom = Vector2.one;
    }

    public PosTarget(Vector2 _P, Vector2 _Zoom, float _Time, float _Alpha = 1f, float _RotAngle = 0f,bool _RotOnCenter = false)
    {
        m_P = _P;
        m_Time = _Time;
        m_RotAngle = _RotAngle;
        m_RotOnCenter = _RotOnCenter;
        m_Alpha = _Alpha;
        m_Zoom = _Zoom;
    }

}
