/*
 * Moves the pupils from centre to the target m_Pos and back in a four-step cycle: an eased move
 * out, three seconds held at the target, an eased move back, then a rest in the centre. Subclasses
 * set m_Pos in Start after calling the base. The first return to centre, after one full look,
 * sends OnEyeMoveDone. End recentres the pupils.
 */
using UnityEngine;

public class CharAnimLookPos : CharAnimBase {
	
	private enum MvtState {
		Center = 0,
		CenterToPos,
		Pos,
		UpToCenter,
		NbStates
	}
	
	private MvtState m_CrtState;
	private float m_EyeIdleDuration = 3f;
	private float m_EyeMovingDuration = 0.5f;
	
	private float m_StartAnimTime;
	private float m_AnimDuration;
	/// <summary>
	/// Target pupil offset, -1 to 1 per axis in the subclasses, scaled by the eased factor during
	/// moves; SetPos can also set it.
	/// </summary>
	protected Vector2 m_Pos = Vector2.zero;
	private int m_NbMoveToCenter;
	
	public CharAnimLookPos() : base() {
	
	}
	
	public void SetPos(Vector2 _Pos) {
		m_Pos = _Pos;
	}
	
	public override void Start() {
		base.Start();
		m_StartAnimTime = Time.time;
		// The first Center lasts the long idle duration. After the cycle wraps, Center gets only
		// the short one, because only Pos is given m_EyeIdleDuration.
		m_AnimDuration = m_EyeIdleDuration;
		
		m_CrtState = MvtState.Center;
		m_NbMoveToCenter = 0;
	}
	
	public override void End() {
		base.End();
		m_EltChar.SetPupilPos(Vector2.zero);
	}
	
	public override void Update() {
		if(m_IsFinished) {
			return;
		}
		
		float crtTime = Time.time - m_StartAnimTime;
		if(crtTime >= m_AnimDuration) {
			m_StartAnimTime = Time.time;
			crtTime = 0f;
			
			int nextState = (int)m_CrtState + 1;
			if((int)nextState == (int)MvtState.NbStates) {
				nextState = 0;
			}
			m_CrtState = (MvtState) nextState;
			
			if(m_CrtState == MvtState.Pos) {
				m_AnimDuration = m_EyeIdleDuration;
			}else{
				m_AnimDuration = m_EyeMovingDuration;
			}
			
			if(m_CrtState == MvtState.Center) {
				m_NbMoveToCenter++;
			}
			
			if(m_NbMoveToCenter == 1) {
				m_EltChar.GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnEyeMoveDone));
			}
		}
		
		float deltaTime = crtTime;
		float moveDt = 0f;
		if(m_CrtState != MvtState.Center && m_CrtState != MvtState.Pos) {
			moveDt = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseOut, deltaTime, 0f, 1f, m_AnimDuration);
		}
		
		switch(m_CrtState) {
		case MvtState.Center: {
			m_EltChar.SetPupilPos(Vector2.zero);
			break;
		}
		case MvtState.CenterToPos: {
			// Scaling the whole vector keeps diagonal looks on a straight line; for example, (1,
			// -1) at moveDt 0.5 gives (0.5, -0.5).
			m_EltChar.SetPupilPos(m_Pos * moveDt);
			break;
		}
		case MvtState.Pos: {
			m_EltChar.SetPupilPos(m_Pos);
			break;
		}
		case MvtState.UpToCenter: {
			m_EltChar.SetPupilPos(m_Pos * (1f - moveDt));
			break;
		}
		default: {
			break;
		}
		}
	}
}
