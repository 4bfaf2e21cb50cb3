/*
 * Loops a breathing squash on a character enlarged to 1.3: width grows while height shrinks by the
 * same eased amount, up to 0.06.
 */
using UnityEngine;

public class CharAnimBreath : CharAnimBase
{
	float m_StartAnimTime;
	float m_AnimDuration = 0.6f;
	float m_MaxDanceScale = 1.06f;
	float m_GrowScale = 1.3f;

	public CharAnimBreath() {
	}

	public override void Start() 
	{
		base.Start();
		m_StartAnimTime = Time.time;
	}

	public override void End()
	{
		base.End();
	}

	public override void Update()
	{
		if(m_IsFinished)
		{
			return;
		}

		float diff = Time.time - m_StartAnimTime;
		// PingPong folds elapsed time into 0..0.6 s and back, so 0.9 s gives 0.3. The cycle
		// repeats every 1.2 s and never sends an end event.
		float t = Mathf.PingPong( diff, m_AnimDuration );

		float maxDanceScale = m_MaxDanceScale - 1.0f;
		float val = InterpolateFct.Interpol( InterpolateFct.Equations.QuadEaseInOut, t, 0, maxDanceScale, m_AnimDuration);
		float xVal = m_GrowScale + val;
		float yVal = m_GrowScale - val;
		m_EltChar.SetGlobalScale( new Vector2( xVal, yVal ) );
	}
}
