/*
 * Does the same bounce as CharAnimBigBoing but smaller and quicker: up to 1.1 and back over 0.666
 * s, with each half easing over 0.333 s. End is inherited, so the scales are left where the last
 * frame put them.
 */
using UnityEngine;

public class CharAnimBoing : CharAnimBase
{
	float m_StartAnimTime;
	float m_AnimDuration = 0.666f;
	float m_MaxScale = 1.1f;
	float m_MinScale = 1.0f;
		
	public CharAnimBoing()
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
		if(diff >= m_AnimDuration)
		{
			m_EltChar.GetBehavior().SendEvent (new BehaviorEvent(BehaviorEvent.Name.OnBoingFinished), null);
		}

		float xStretch = diff;

		if( diff >= m_AnimDuration/2.0f )
		{
			xStretch = diff - m_AnimDuration/2.0f;
		}

		float maxXStretch = m_MaxScale - m_MinScale;


		float valx = InterpolateFct.Interpol( InterpolateFct.Equations.BounceEaseOut, xStretch, 0.0f, maxXStretch, m_AnimDuration/2.0f);
		float val = m_MinScale + valx;
		if( diff >= m_AnimDuration/2.0f )
		{
			val = m_MaxScale - valx;
		}

		m_EltChar.SetGlobalScale( new Vector2( val, val ) );
		m_EltChar.SetEyeScale( new Vector2( val, val ) );
		m_EltChar.SetPupilPos( Vector2.zero );
	}
}
