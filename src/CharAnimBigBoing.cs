/*
 * Bounces the character and its eyes up to 1.3 and back over one second, recentring the pupil each
 * frame. OnBoingFinished goes to the behavior once the time is up, and End resets both scales to
 * one.
 */
using UnityEngine;

public class CharAnimBigBoing : CharAnimBase
{
	float m_StartAnimTime;
	float m_AnimDuration = 1.0f;
	float m_MaxScale = 1.3f;
	float m_MinScale = 1.0f;
		
	public CharAnimBigBoing()
	{
	}

	public override void Start() 
	{
		base.Start();
		m_StartAnimTime = Time.time;
	}

	public override void Update()
	{
		if(m_IsFinished)
		{
			return;
		}

		float diff = Time.time - m_StartAnimTime;
		// The event is resent on every Update past the duration until End sets m_IsFinished.
		if(diff >= m_AnimDuration)
		{
			m_EltChar.GetBehavior().SendEvent (new BehaviorEvent(BehaviorEvent.Name.OnBoingFinished), null);
		}

		// Each half reuses the same 0.5 s bounce, with time restarting at the midpoint. The second
		// half subtracts the eased amount from m_MaxScale to come back down.
		float xStretch = diff;
		if( diff >= m_AnimDuration/2.0f )
		{
			xStretch = diff - m_AnimDuration/2.0f;
		}

		float maxXStretch = m_MaxScale - m_MinScale;
		float valx = InterpolateFct.Interpol( InterpolateFct.Equations.BounceEaseOut, xStretch, 0.0f, maxXStretch, m_AnimDuration/2.0f);
		float valy = m_MinScale + valx;
		if( diff >= m_AnimDuration/2.0f )
		{
			valy = m_MaxScale - valx;
		}

		m_EltChar.SetGlobalScale( new Vector2( valy, valy ) );
		m_EltChar.SetEyeScale( new Vector2( valy, valy ) );
		m_EltChar.SetPupilPos( Vector2.zero );
	}

	public override void End()
	{
		base.End();
		m_EltChar.SetGlobalScale( Vector2.one );
		m_EltChar.SetEyeScale( Vector2.one );
	}
}
