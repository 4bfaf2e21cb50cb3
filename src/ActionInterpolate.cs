/*
 * Eases a float from a start value to an end value over a duration measured with Time.time. It
 * stores the current value for GetValue and fires m_UpdateValue after each change.
 */
using UnityEngine;
/// <summary>
/// Interpole une valeur dans le temps
/// </summary>
public class ActionInterpolate : ActionBase
{
    public delegate void Fct();

	private float m_Result;
	private float m_Duration;
	private float m_StartTime;
	private float m_StartValue;
	private float m_EndValue;
	private InterpolateFct.Equations m_InterpolType;

	public event Fct m_UpdateValue;

    public ActionInterpolate(InterpolateFct.Equations _fct, float _startV, float _endV, float _duration, Fct _func = null)
	{
        m_StartValue = _startV;
        m_EndValue = _endV;
        m_Duration = _duration;
        m_InterpolType = _fct;

        m_UpdateValue = _func;
    }

    public override void StartAction()
	{
		m_StartTime = Time.time;
	}

    public override bool Update_LL()
	{
		float duration = Time.time - m_StartTime;
		// After the duration, EndAction snaps the result to the end value; a zero duration ends at
		// the first update.
		if ( duration >=m_Duration )
		{
			EndAction();
			return false;
		}

		// The easing runs on the change, end minus start, from origin 0; the start value is then
		// added back.
		m_Result = m_StartValue + InterpolateFct.Interpol(m_InterpolType,duration,0,m_EndValue-m_StartValue,m_Duration);
		if (m_UpdateValue!=null)
			m_UpdateValue();
		return true;
	}

	public float GetValue()
	{
		return m_Result;
	}

    public override void EndAction()
    {
        m_Result = m_EndValue;
        if (m_UpdateValue != null)
            m_UpdateValue();
    }
}
