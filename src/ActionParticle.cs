/*
 * Turns on a particle emitter at a chosen point and turns it off again after a fixed time. The
 * constructor converts the given center into the emitter's local coordinates. StartAction places
 * and enables the emitter, and Update_LL ends the action through EndAction once the time has run
 * out.
 */
using UnityEngine;

/*  - Les pieces de Mario
 */

public class ActionParticle : ActionBase
{
    private GameObject m_Emitter;
    private float m_HowLong;
    private float m_StartTime = 0f;
    private Vector3 m_Center;

    public ActionParticle( GameObject _Emitter, float _HowLong, Vector2 _Center )
    {
        m_Emitter = _Emitter;
        m_HowLong = _HowLong;
        // Example: _Center (512, 384) maps to (0, 0). Moving x right by 1024 adds 11.4 times the
        // screen's width/height ratio, and moving y down by 768 subtracts 11.4, because y is
        // flipped.
        m_Center.x = ( _Center.x - 512f ) * 11.4f / 1024f * Screen.width / Screen.height;
        m_Center.y = -( _Center.y - 384f ) * 11.4f / 768f;
        m_Center.z = 0f;
    }

    public override void StartAction()
    {
        m_StartTime = Time.time;

        m_Emitter.transform.localPosition = m_Center;
        m_Emitter.GetComponent<ParticleEmitter>().emit = true;
    }

    public override bool Update_LL()
    {
        // The check is strict, so the action lasts a little longer than m_HowLong. EndAction is
        // called here before returning false.
        if (Time.time > m_StartTime + m_HowLong)
        {
            EndAction();
            return false;
        }

        return true;
    }

    public override void EndAction()
    {
        m_Emitter.GetComponent<ParticleEmitter>().emit = false;
    }
}
