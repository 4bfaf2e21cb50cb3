/*
 * Makes a character hop up from its centre and land slightly to one side, with height, sideways
 * drift and duration chosen at random on each Start. Update does nothing until Start has run. On
 * landing it snaps to the end point and sends OnJumpMoveDone to the behavior; in the win state
 * that ends this animation and schedules the next hop.
 */
using UnityEngine;

public class CharAnimJumpVertical : CharAnimBase {
	private float m_JumpDuration = 0.5f;
	private float m_JumpHeightMin = 5f;
	private float m_JumpHeightMax = 80f;
	private float m_JumpWidthMax = 10f;
	private float m_JumpHeight = 100f;
	private float m_JumpWidth = 100f;
	
	private float m_StartAnimTime;
	private Vector2 m_StartPos = Vector2.zero;
	private bool m_IsStarted = false;
	
	public CharAnimJumpVertical() : base() {
	
	}
	
	public override void End() {
		base.End();
		m_IsStarted = false;
	}
	
	public override void Start() {
		base.Start();
		m_StartAnimTime = Time.time;
		m_StartPos = m_Behavior.GetCharacter().GetCenter();
		
		// Picking in square-root space and then squaring skews heights toward the low end: roots
		// between about 2.24 and 8.94 give heights of 5 to 80.
		m_JumpHeight = Random.Range(Mathf.Sqrt(m_JumpHeightMin), Mathf.Sqrt(m_JumpHeightMax));
		m_JumpHeight = m_JumpHeight * m_JumpHeight;
		// Drift scales with height, so an 80-high hop can drift up to 10 either way and a 20-high
		// hop at most 2.5.
		m_JumpWidth = ((Random.Range(-m_JumpWidthMax, m_JumpWidthMax) * m_JumpHeight) / m_JumpHeightMax);
		// Duration grows with the root of the height: 80 gives about 0.6 s and 5 about 0.15 s.
		m_JumpDuration = Mathf.Sqrt(m_JumpHeight) / 15f;
		
		m_IsStarted = true;
	}
	
	public override void Update() {
		if(m_IsFinished || !m_IsInitialized || !m_IsStarted) {
			return;
		}
		
		float crtTime = Time.time - m_StartAnimTime;
		if(crtTime < m_JumpDuration) {
			// PingPong over half the duration rises and then falls, so the height peaks at
			// mid-jump and is back to zero at the end; the height is subtracted from Y.
			float crtCycleTime = Mathf.PingPong(crtTime, m_JumpDuration / 2f);
			
			InterpolateFct.Equations eqType = crtTime < m_JumpDuration ? InterpolateFct.Equations.QuadEaseOut : InterpolateFct.Equations.QuadEaseIn;
			float animJumpHeight = InterpolateFct.Interpol(eqType, crtCycleTime, 0f, m_JumpHeight, m_JumpDuration/2f);
			float animWidth = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, crtTime, 0f, m_JumpWidth, m_JumpDuration);
			Vector2 newPos = new Vector2(animWidth, -animJumpHeight);
			
			Vector2 sumPos = m_StartPos + newPos;
			m_EltChar.SetPosition(sumPos);
		}else{
			m_EltChar.SetPosition(m_StartPos + new Vector2(m_JumpWidth, 0f));
			
			m_EltChar.GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnJumpMoveDone));
		}
	}
}
