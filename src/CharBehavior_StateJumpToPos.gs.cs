/*
 * Moves the character in a 0.8 s arcing jump from its current centre to a position passed as the
 * first Start parameter. During the jump its body scale grows to a size derived from the standard
 * screen width, and a random voice clip plays at the start. Update drives the move directly rather
 * than through an animation object. Once the time is up, it snaps to the target and sends
 * OnStartJumpWin, which this state turns into a switch to JumpWin.
 */
using UnityEngine;
using System.Collections;

public class CharBehavior_StateJumpToPos : CharBehavior_State {
	private Vector2 m_StartPos = Vector2.zero;
	private Vector2 m_JumpPos = Vector2.zero;
	private Vector2 m_MovePos = Vector2.zero;
	
	private float m_StartAnimTime;
	private float m_JumpHeight = 200f;
	private float m_JumpDuration = 0.8f;
	
	private float m_JumpDistX;
	private float m_JumpDistY;
	
	private Vector2 m_StartScale = Vector2.zero;
	private Vector2 m_EndScale = Vector2.one;
	private string[] m_AVoices = new string[]{"hoho", "hololobeu", "weeee", "weeee2", "yepee", "yupe"};
	
	public CharBehavior_StateJumpToPos() : base() {
		m_MainAnim = new CharAnimBreath();
	}
	
	public override void Init(CharBehavior _Behavior) {
		base.Init(_Behavior);
		
		AddTransition(BehaviorEvent.Name.OnStartJumpWin, CharBehavior.StateName.JumpWin);
	}
	public override void Start(ArrayList _Params) {
		base.Start(_Params);
		
		m_StartPos = m_Behavior.GetCharacter().GetCenter();
		// Start needs a Vector2 at index 0 of the parameters; a missing list or another type fails
		// here.
		m_JumpPos = (Vector2)(m_Params[0]);
		
		m_StartAnimTime = Time.time;
		
		m_JumpDistX = m_JumpPos.x - m_StartPos.x;
		m_JumpDistY = m_JumpPos.y - m_StartPos.y;
		
		m_StartScale = m_Behavior.GetCharacter().GetGlobalScale();
		
		// The target body scale makes the body one fifteenth of the standard screen width; for
		// example, a 960-wide screen and a 64-wide m_RBody give 1.
		float newBodyScale = ScreenMgr.ScreenStandard.width / m_Behavior.GetCharacter().m_RBody.width / 15f;
		m_EndScale = new Vector2(newBodyScale, newBodyScale);
		
		int rndVoice = Random.Range(0, m_AVoices.Length);
		GOMusicMgr.PlayClip2D("Sounds/Voices/" + m_AVoices[rndVoice], 0.4f, false);
	}

	public override void Update() {
		base.Update();
		
		float crtTime = Time.time - m_StartAnimTime;
		if(crtTime < m_JumpDuration) {
			// Horizontal and vertical offsets share one eased pass over the full duration, so the
			// base path is a straight line to the target. The half-duration PingPong then lifts
			// the character by up to 200 at mid-jump and lowers it back.
			float crtCycleTime = Mathf.PingPong(crtTime, m_JumpDuration);
			float crtCycleTimeX = Mathf.PingPong(crtTime, m_JumpDuration);
			float crtCyccleTimeY = Mathf.PingPong(crtTime, m_JumpDuration/2f);
			
			Vector2 scaleX = Vector2.Lerp(m_StartScale, m_EndScale, (crtTime / m_JumpDuration));
			float animWidth = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, crtCycleTime, 0f, m_JumpDistX, m_JumpDuration);
			float animHeight = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, crtCycleTimeX, 0f, m_JumpDistY, m_JumpDuration);
			
			float animJumpHeight = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, crtCyccleTimeY, 0f, m_JumpHeight, m_JumpDuration/2f);
			
			Vector2 animPos = new Vector2(animWidth, animHeight - animJumpHeight + 10f);
			
			m_MovePos = m_StartPos + animPos;
			
			m_Behavior.GetCharacter().SetPosition(m_MovePos);
			m_Behavior.GetCharacter().SetBodyScale(scaleX);
		}else{
			m_Behavior.GetCharacter().SetBodyScale(m_EndScale);
			m_Behavior.GetCharacter().SetPosition(m_JumpPos);
			
			// The transition to JumpWin happens inside this call, which ends this state.
			m_Behavior.SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnStartJumpWin));
		}
	}
	
	private void OnJumpMoveDone(ArrayList _Params) {
	
	}
}
