/*
 * Scales a character's body and eyes from 1 up to 1.2 over half a second with a quadratic
 * ease-out, then holds that size while keeping the pupils centred.
 */
using UnityEngine;

public class CharAnimGrow : CharAnimBase {
	private float m_StartAnimTime;
	private float m_MinScale = 1f;
	private float m_MaxScale = 1.2f;
	private float m_AnimDuration = 0.5f;

	public CharAnimGrow() : base() {
	
	}
	
	public override void Start() {
		base.Start();
		m_StartAnimTime = Time.time;
	
	}
	
	public override void Update() {
		float crtTime = Time.time - m_StartAnimTime;
		// Clamping holds the final scale once the duration has passed. For example, at 0.8 s the
		// time stays at 0.5 and the scale stays at 1.2.
		if(crtTime >= m_AnimDuration) {
			crtTime = m_AnimDuration;
		}
		
		float scaleDelta = m_MaxScale - m_MinScale;
		float animScaleDelta = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseOut, crtTime, 0f, scaleDelta, m_AnimDuration);
		float newScale = m_MinScale + animScaleDelta;
		
		m_EltChar.SetGlobalScale(new Vector2(newScale, newScale));
		m_EltChar.SetEyeScale(new Vector2(newScale, newScale));
		m_EltChar.SetPupilPos(Vector2.zero);
	}
}
