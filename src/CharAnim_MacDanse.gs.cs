/*
 * Squashes and stretches the character in a loop until it is finished. The X and Y scales swing in
 * opposite directions around 2 by an eased offset of 0 to 0.5, one way over 0.4 s and back over
 * the next 0.4 s.
 */
using UnityEngine;

public class CharAnimMacDanse : CharAnimBase {
	private float m_MaxDanceScale = 1.5f;
	private float m_GrowScale = 2f;
	private float m_AnimDuration = 0.4f;
	
	private float m_StartAnimTime;

	public CharAnimMacDanse() : base() {
	}
	
	public override void Start() {
		base.Start();
		m_StartAnimTime = Time.time;
	}
	
	public override void End() {
		base.End();
	}
	
	public override void Update ()
	{
		if(m_IsFinished)
		{
			return;
		}
		float crtTime = Time.time - m_StartAnimTime;
		
		float cycleTime = Mathf.PingPong(crtTime, m_AnimDuration);
		float scaleDelta = m_MaxDanceScale - 1f;
		float deltaScale = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, cycleTime, 0f, scaleDelta, m_AnimDuration);
		// The axes move oppositely: at full offset the scale is (2.5, 1.5), and at zero it is (2,
		// 2).
		float newScaleX = m_GrowScale + deltaScale;
		float newScaleY = m_GrowScale - deltaScale;
		
		m_EltChar.SetGlobalScale(new Vector2(newScaleX, newScaleY));
	}
}
