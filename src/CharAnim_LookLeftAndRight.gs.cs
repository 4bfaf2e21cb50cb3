/*
 * Sweeps the pupils centre, right, centre, left and back in a repeating seven-step cycle. It
 * pauses three seconds in the centre, spends half a second on each eased move and holds half a
 * second at each side. Whenever a state's duration runs out, Update advances to the next state and
 * restarts its clock. When the count of returns to centre is 1, after one whole sweep, it sends
 * OnEyeMoveDone so the idle state can pick another eye animation.
 */
using UnityEngine;

public class CharAnimLookLeftAndRight : CharAnimBase {
	
	private enum MvtState {
		Center = 0,
		CenterToRight,
		Right,
		RightToCenter,
		CenterToLeft,
		Left,
		LeftToCenter,
		NbStates
	}
	
	/// <summary>
	/// This is the pause spent in Center; every other state, including the side holds, lasts
	/// m_EyeMovingDuration.
	/// </summary>
	private float m_EyeIdleDuration = 3f;
	private float m_EyeMovingDuration = 0.5f;
	
	private MvtState m_CrtState;
	private float m_StartAnimTime;
	private float m_AnimDuration;
	private bool m_IsMovingRight = true;
	/// <summary>
	/// Counts entries into Center since Start; a value of 1 marks one full sweep.
	/// </summary>
	private int m_NbMoveToCenter;
	
	public CharAnimLookLeftAndRight() : base() {
	
	}
	
	public override void Start() {
		m_StartAnimTime = Time.time;
		m_AnimDuration = m_EyeIdleDuration;
		m_IsMovingRight = true;
		m_CrtState = MvtState.Center;
		m_NbMoveToCenter = 0;
	}
	
	public override void Update() {
		float crtTime = Time.time - m_StartAnimTime;
		// At most one state step happens per frame, so a long frame gap lands in the next state
		// with its clock reset to zero instead of skipping states.
		if(crtTime >= m_AnimDuration) {
			m_StartAnimTime = Time.time;
			crtTime = 0f;
			
			m_IsMovingRight = !m_IsMovingRight;
			
			int nextState = (int)m_CrtState + 1;
			if((int)nextState == (int)MvtState.NbStates) {
				nextState = 0;
			}
			m_CrtState = (MvtState) nextState;
			
			if(m_CrtState == MvtState.Center) {
				m_AnimDuration = m_EyeIdleDuration;
				m_NbMoveToCenter++;
			}else{
				m_AnimDuration = m_EyeMovingDuration;
			}
			
			if(m_NbMoveToCenter == 1) {
				m_EltChar.GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnEyeMoveDone));
			}
		}
		
		float deltaTime = crtTime;
		float moveDt = 0f;
		// Only the three transition states ease; moveDt goes from 0 toward 1 over the state's
		// duration.
		if(m_CrtState != MvtState.Center && m_CrtState != MvtState.Right && m_CrtState != MvtState.Left) {
			moveDt = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseOut, deltaTime, 0f, 1f, m_AnimDuration);
		}
		
		// Transition states map moveDt onto the pupil's x: RightToCenter goes from 1 to 0,
		// CenterToLeft from 0 to -1 and LeftToCenter from -1 to 0.
		switch(m_CrtState) {
		case MvtState.Center: {
			m_EltChar.SetPupilPos(Vector2.zero);
			break;
		}
		case MvtState.CenterToRight: {
			m_EltChar.SetPupilPos(new Vector2(moveDt, 0f));
			break;
		}
		case MvtState.Right: {
			m_EltChar.SetPupilPos(new Vector2(1f, 0f));
			break;
		}
		case MvtState.RightToCenter: {
			m_EltChar.SetPupilPos(new Vector2(1f - moveDt, 0f));
			break;
		}
		case MvtState.CenterToLeft: {
			m_EltChar.SetPupilPos(new Vector2(-moveDt, 0f));
			break;
		}
		case MvtState.Left: {
			m_EltChar.SetPupilPos(new Vector2(-1f, 0f));
			break;
		}
		case MvtState.LeftToCenter: {
			m_EltChar.SetPupilPos(new Vector2(-1 + moveDt, 0f));
			break;
		}
		default: {
			break;
		}
		}
	}
}
