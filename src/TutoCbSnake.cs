/*
 * Two tutorial controllers animate a hand over element lengths in the level graph: one taps two of
 * them in turn, the other taps three, and the second runs only while the graph has no triangles.
 * StartAction picks the targets from the first non-null entries of the level's element-length
 * list. Update_LL then steps a state machine one animation at a time: fade in on the first target,
 * move to and tap each target in order, fade out on the last, then wait in InGame. Each finished
 * animation is ended and nulled before the next one starts, and OnGUI draws only the animation
 * that matches the current state.
 */
using UnityEngine;

class TutoCbSnake : TutoControl {
	
	/// <summary>
	/// States are listed in the order the sequence visits them; InGame is the idle state that waits
	/// before retrying.
	/// </summary>
	private enum State
	{
		Intro, FadeIn, MoveToSnake1, Click1, MoveToSnake2, Click2, FadeOut, InGame
	}

	private State m_State;
	/// <summary>
	/// Set once by StartAction and never cleared, so every replay of the sequence reuses the same
	/// two elements.
	/// </summary>
	private EltLength m_Len1 = null;
	private EltLength m_Len2 = null;

	/// <summary>
	/// Returns true only when goals are visible and StartAction found two targets; with fewer than
	/// two non-null lengths in the list this stays false.
	/// </summary>
	protected override bool FindTargetForAction() {

		if(!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible()) {
			return false;
		}

		if(m_Len1 == null || m_Len2 == null) {
			return false;
		}

		return true;
	}

	public override void StartAction() {

		base.StartAction();

		m_State = State.Intro;

		// Nulls are skipped and the first two entries fill the slots in list order, e.g. [null, A,
		// B, C] gives m_Len1 = A and m_Len2 = B. A second call changes nothing, because both slots
		// are already filled.
		for(int i=0; i<LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength.Count; ++i)
		{
			EltLength len = LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength[i];

			if(len == null) continue;
		
			if(m_Len1 == null)
			{
				m_Len1 = len;				
			} 
			else if(m_Len2 == null)
			{
				m_Len2 = len;
				break;
			}
		}
	}

	/// <summary>
	/// The midpoint is converted to standard GUI coordinates on each call rather than cached.
	/// </summary>
	private Vector2 GetSnakePos1() {
		return GUIUtil.AdaptRealToStd(m_Len1.GetMidPos());
	}

	private Vector2 GetSnakePos2() {
		return GUIUtil.AdaptRealToStd(m_Len2.GetMidPos());
	}

	private void StartMoveToSnake1() {

		m_State = State.MoveToSnake1;

		m_TutoMoveHand = new TutoMoveHandAnim();

		// Start and end are the same point, so the hand appears on the first target without
		// travelling to it.
		SetMoveToCardParams(ref m_TutoMoveHand, GetSnakePos1(), GetSnakePos1(), 0.333f);

		m_TutoMoveHand.StartAction();
	}

	private void StartClickPoint1() {

		m_State = State.Click1;

		m_TutoClickHand = new TutoClickHandAnim();

		SetSimpleTapParams(ref m_TutoClickHand, GetSnakePos1());
		
		m_TutoClickHand.StartAction();
	}

	private void StartMoveToSnake2() {

		m_State = State.MoveToSnake2;

		m_TutoMoveHand = new TutoMoveHandAnim();

		// This move runs from the first target to the second, matching where the previous tap left
		// the hand.
		SetMoveToCardParams(ref m_TutoMoveHand, GetSnakePos1(), GetSnakePos2(), 0.333f);

		m_TutoMoveHand.StartAction();
	}	

	private void StartClickPoint2() {

		m_State = State.Click2;

		m_TutoClickHand = new TutoClickHandAnim();

		SetSimpleTapParams(ref m_TutoClickHand, GetSnakePos2());
		
		m_TutoClickHand.StartAction();
	}

	private void StartFadeIn() {

		m_State = State.FadeIn;

		// Fade in passes false to the constructor and fade out passes true. Both wait half a
		// second before fading.
		m_TutoFadeHand = new TutoFadePointingAnim(false);

		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

		m_TutoFadeHand.m_StartPos = GetSnakePos1();

		m_TutoFadeHand.StartAction();
	}

	private void StartFadeOut() {

		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);

		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

		m_TutoFadeHand.m_StartPos = GetSnakePos2();

		m_TutoFadeHand.StartAction();
	}

	protected override void SetInGameMode() {

		base.SetInGameMode();

		m_State = State.InGame;
	}

	/// <summary>
	/// In Intro no animation has been created yet, so nothing is ended. Otherwise every live
	/// animation is ended and the state is parked in InGame. The fields are not nulled here; the
	/// next Start call overwrites them.
	/// </summary>
	protected override void AbortAll() {

		if(m_State == State.Intro)
			return;

		base.AbortAll();

		if(m_TutoFadeHand != null)
			m_TutoFadeHand.EndAction();

		if(m_TutoMoveHand != null)
			m_TutoMoveHand.EndAction();

		if(m_TutoClickHand != null)
			m_TutoClickHand.EndAction();

		m_State = State.InGame;
	}

	public override bool Update_LL() {

		// When the base returns false, no state advances this frame and false is passed on to the
		// caller.
		if(!base.Update_LL())
			return false;

		switch(m_State) {
		
			case State.Intro:
				// Once m_DelayIntro has passed since m_StartTime, the first check decides between
				// starting the sequence and idling.
				if(Time.time > m_StartTime + m_DelayIntro) {
					
					m_CanDoAction = ComputeCanDoAction();

					if(m_CanDoAction) {
						StartFadeIn();
					}
					else {
						// If not action possible, go to InGame mode, but retry at intervals.
						m_StartTime = Time.time;
						m_State = State.InGame;
					}
				}

			break;

			case State.FadeIn:
				// Update_LL on an animation returns false once it has finished. The animation is
				// then ended and nulled before the next one starts, so AbortAll never ends a
				// finished animation a second time.
				if(!m_TutoFadeHand.Update_LL()) {

					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					StartMoveToSnake1();
				}
			break;

			case State.MoveToSnake1:
				if(!m_TutoMoveHand.Update_LL()) {

					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartClickPoint1();
				}
			break;

			case State.Click1:
				if(!m_TutoClickHand.Update_LL()) {

					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;

					StartMoveToSnake2();
				}
			break;

			case State.MoveToSnake2:
				if(!m_TutoMoveHand.Update_LL()) {

					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartClickPoint2();
				}
			break;

			case State.Click2:
				if(!m_TutoClickHand.Update_LL()) {

					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;
				
					StartFadeOut();
				}
			break;

			case State.FadeOut:
				if(!m_TutoFadeHand.Update_LL()) {

					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					// Lets the base switch to in-game mode, then this override sets the state to
					// InGame.
					SetInGameMode();
				}
			break;

			case State.InGame:

				// Each check resets m_StartTime, so with m_StartTime = 10 and a delay of 2 the
				// next check happens after time 12. The delay is forced to 2 seconds after the
				// first check, whatever its starting value.
				if (Time.time > m_StartTime + m_DelayBeforeNextAction) {
					
					m_StartTime = Time.time;
					m_CanDoAction = ComputeCanDoAction();

					m_DelayBeforeNextAction = 2.0f;

					if(m_CanDoAction) {
						StartFadeIn();
					}
				}
				
				break;
		}

		return true;
	}

	public override bool OnGUI() {

		base.OnGUI();

		// Intro and InGame have no animation, so only the base draws in those states.
		switch(m_State) {

			case State.MoveToSnake1:
			case State.MoveToSnake2:		

				m_TutoMoveHand.OnGUI();

				break;

			case State.Click1:
			case State.Click2:
	
				m_TutoClickHand.OnGUI();
	
				break;

			case State.FadeIn:
			case State.FadeOut:
	
				m_TutoFadeHand.OnGUI();
	
				break;
		}
		
		return true;
	}	
} // class TutoCbSnake

/// <summary>
/// Follows the same flow as TutoCbSnake but adds a move-and-tap pair for a third target.
/// </summary>
class TutoCbSnakeToEquil : TutoControl {
	
	private enum State
	{
		Intro, FadeIn, MoveToSnake1, Click1, MoveToSnake2, Click2, MoveToSnake3, Click3, FadeOut, InGame
	}

	private State m_State;
	private EltLength m_Len1 = null;
	private EltLength m_Len2 = null;
	private EltLength m_Len3 = null;

	protected override bool FindTargetForAction() {

		if(!CbMgr.m_Inst.m_GoalMgr.AreGoalsVisible()) {
			return false;
		}

		if(m_Len1 == null || m_Len2 == null || m_Len3 == null) {
			return false;
		}

		// Also requires the graph's triangle list to be empty, so once any triangle exists the
		// hint is no longer offered.
		return LvInst.GetGraphMgr().GetLTriangle().Count == 0;
	}

	public override void StartAction() {

		base.StartAction();

		m_State = State.Intro;

		// The first three non-null entries fill the slots, e.g. [A, null, B, C, D] gives A, B and
		// C; the loop breaks only after the third is set.
		for(int i=0; i<LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength.Count; ++i)
		{
			EltLength len = LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength[i];

			if(len == null) continue;
		
			if(m_Len1 == null)
			{
				m_Len1 = len;				
			} 
			else if(m_Len2 == null)
			{
				m_Len2 = len;
			}
			else if(m_Len3 == null)
			{
				m_Len3 = len;
				break;
			}
		}
	}

	private Vector2 GetSnakePos1() {
		return GUIUtil.AdaptRealToStd(m_Len1.GetMidPos());
	}

	private Vector2 GetSnakePos2() {
		return GUIUtil.AdaptRealToStd(m_Len2.GetMidPos());
	}

	private Vector2 GetSnakePos3() {
		return GUIUtil.AdaptRealToStd(m_Len3.GetMidPos());
	}

	private void StartMoveToSnake1() {

		m_State = State.MoveToSnake1;

		m_TutoMoveHand = new TutoMoveHandAnim();

		SetMoveToCardParams(ref m_TutoMoveHand, GetSnakePos1(), GetSnakePos1(), 0.333f);

		m_TutoMoveHand.StartAction();
	}

	private void StartClickPoint1() {

		m_State = State.Click1;

		m_TutoClickHand = new TutoClickHandAnim();

		SetSimpleTapParams(ref m_TutoClickHand, GetSnakePos1());
		
		m_TutoClickHand.StartAction();
	}

	private void StartMoveToSnake2() {

		m_State = State.MoveToSnake2;

		m_TutoMoveHand = new TutoMoveHandAnim();

		SetMoveToCardParams(ref m_TutoMoveHand, GetSnakePos1(), GetSnakePos2(), 0.333f);

		m_TutoMoveHand.StartAction();
	}	

	private void StartClickPoint2() {

		m_State = State.Click2;

		m_TutoClickHand = new TutoClickHandAnim();

		SetSimpleTapParams(ref m_TutoClickHand, GetSnakePos2());
		
		m_TutoClickHand.StartAction();
	}

	private void StartMoveToSnake3() {

		m_State = State.MoveToSnake3;

		m_TutoMoveHand = new TutoMoveHandAnim();

		// The third move starts from the second target, where the previous tap left the hand.
		SetMoveToCardParams(ref m_TutoMoveHand, GetSnakePos2(), GetSnakePos3(), 0.333f);

		m_TutoMoveHand.StartAction();
	}

	private void StartClickPoint3() {

		m_State = State.Click3;

		m_TutoClickHand = new TutoClickHandAnim();

		SetSimpleTapParams(ref m_TutoClickHand, GetSnakePos3());
		
		m_TutoClickHand.StartAction();
	}

	private void StartFadeIn() {

		m_State = State.FadeIn;

		m_TutoFadeHand = new TutoFadePointingAnim(false);

		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

		m_TutoFadeHand.m_StartPos = GetSnakePos1();

		m_TutoFadeHand.StartAction();
	}

	private void StartFadeOut() {

		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);

		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

		// Fade out happens at the third target, the last one tapped.
		m_TutoFadeHand.m_StartPos = GetSnakePos3();

		m_TutoFadeHand.StartAction();
	}

	protected override void SetInGameMode() {

		base.SetInGameMode();

		m_State = State.InGame;
	}

	protected override void AbortAll() {

		if(m_State == State.Intro)
			return;

		base.AbortAll();

		if(m_TutoFadeHand != null)
			m_TutoFadeHand.EndAction();

		if(m_TutoMoveHand != null)
			m_TutoMoveHand.EndAction();

		if(m_TutoClickHand != null)
			m_TutoClickHand.EndAction();

		m_State = State.InGame;
	}

	public override bool Update_LL() {

		if(!base.Update_LL())
			return false;

		switch(m_State) {
		
			case State.Intro:
				if(Time.time > m_StartTime + m_DelayIntro) {
					
					m_CanDoAction = ComputeCanDoAction();

					if(m_CanDoAction) {
						StartFadeIn();
					}
					else {
						// If not action possible, go to InGame mode, but retry at intervals.
						m_StartTime = Time.time;
						m_State = State.InGame;
					}
				}

			break;

			case State.FadeIn:
				if(!m_TutoFadeHand.Update_LL()) {

					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					StartMoveToSnake1();
				}
			break;

			case State.MoveToSnake1:
				if(!m_TutoMoveHand.Update_LL()) {

					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartClickPoint1();
				}
			break;

			case State.Click1:
				if(!m_TutoClickHand.Update_LL()) {

					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;

					StartMoveToSnake2();
				}
			break;

			case State.MoveToSnake2:
				if(!m_TutoMoveHand.Update_LL()) {

					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartClickPoint2();
				}
			break;

			case State.Click2:
				if(!m_TutoClickHand.Update_LL()) {

					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;
				
					// Unlike TutoCbSnake, finishing the second tap leads on to the third move
					// instead of the fade out.
					StartMoveToSnake3();
				}
			break;

			case State.MoveToSnake3:
				if(!m_TutoMoveHand.Update_LL()) {

					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartClickPoint3();
				}
			break;

			case State.Click3:
				if(!m_TutoClickHand.Update_LL()) {

					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;

					StartFadeOut();
				}
			break;

			case State.FadeOut:
				if(!m_TutoFadeHand.Update_LL()) {

					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					SetInGameMode();
				}
			break;

			case State.InGame:

				// Idle retry works as in TutoCbSnake: a check every 2 seconds after the first,
				// restarting at fade in whenever an action is possible.
				if (Time.time > m_StartTime + m_DelayBeforeNextAction) {
					
					m_StartTime = Time.time;
					m_CanDoAction = ComputeCanDoAction();

					m_DelayBeforeNextAction = 2.0f;

					if(m_CanDoAction) {
						StartFadeIn();
					}
				}
				
				break;
		}

		return true;
	}

	public override bool OnGUI() {

		base.OnGUI();

		// Each move and click state shares one animation field, so the three move states and the
		// three click states each draw through the same reference.
		switch(m_State) {

			case State.MoveToSnake1:
			case State.MoveToSnake2:		
			case State.MoveToSnake3:

				m_TutoMoveHand.OnGUI();

				break;

			case State.Click1:
			case State.Click2:
			case State.Click3:
	
				m_TutoClickHand.OnGUI();
	
				break;

			case State.FadeIn:
			case State.FadeOut:
	
				m_TutoFadeHand.OnGUI();
	
				break;
		}
		
		return true;
	}	
} // class TutoCbSnakeToEquil
