/*
 * Reveals a line element's skin step by step between two absolute times. It waits until Time.time
 * reaches T0, then makes the element visible. Each update it sets the skin's visible fraction
 * linearly from UV0 toward UVEnd, with the direction picked from their order, and it stops once
 * Time.time reaches TEnd.
 */
using UnityEngine;

public class ActionDrawLine2 : ActionBase {

	bool m_DoAction = false;
	public EltLineBase m_Elt = null;

	float m_T0 = 0f;
	float m_TEnd = 0f;

	float m_UV0 = 0f;
	float m_UVEnd = 0f;

	State m_State = State.Waiting;

	public ActionDrawLine2 ( EltLineBase _elt, float T0, float TEnd, float UV0, float UVEnd )
	{
		m_Elt = _elt;

		m_T0 = T0;
		m_TEnd = TEnd;

		m_UV0 = UV0;
		m_UVEnd = UVEnd;

		// Hidden from construction rather than from start, so the line stays invisible while
		// waiting for T0.
		m_Elt.m_DrawElt = false;

		m_State = State.Waiting;
	}

	public override void StartAction ()
	{
		m_DoAction = true;
	}

	public override bool Update_LL ()
	{
		if ( !m_DoAction )
		{
			EndAction();
			return false;
		}

		switch ( m_State )
		{
		case State.Waiting :
		{
			if ( Time.time >= m_T0 )
			{
				m_State = State.Drawing;
				m_Elt.m_DrawElt = true;
				// Re-entering in the Drawing state gives the first visible frame an already
				// computed fraction.
				return Update_LL();

			}
		}
			break;
		case State.Drawing :
		{
			SkinLineBase lb = m_Elt.m_SkinBase as SkinLineBase;
			// Example: T0 2, TEnd 4, UV0 0, UVEnd 1 and Time.time 3 give 0.5; the value is not
			// clamped.
			lb.m_PercentVisible = m_UV0 + (m_UVEnd - m_UV0) * (Time.time - m_T0) / (m_TEnd - m_T0);
			if ( m_UV0 < m_UVEnd )
			{
				lb.m_InvertThreshold = -1f;
			}
			else
			{
				lb.m_InvertThreshold = 1f;
			}
		}
			break;
		default:
			break;
		}


		// This also ends the action in the Waiting state if TEnd has already passed.
		m_DoAction = Time.time < m_TEnd;

		return m_DoAction;
	}

	private enum State
	{
		Waiting,
		Drawing
	}
}
