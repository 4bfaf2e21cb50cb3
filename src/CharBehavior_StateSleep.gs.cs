/*
 * Plays the sleeping animation. A touch wakes it to Idle and OnJumpToPos starts a jump.
 * OnFallAsleep re-enters Sleeping, which restarts its animation.
 */
using UnityEngine;

public class CharBehavior_StateSleep : CharBehavior_State {
	public CharBehavior_StateSleep() : base() {
		m_MainAnim = new CharAnimAsleep();
		AddTransition(BehaviorEvent.Name.OnTouched, CharBehavior.StateName.Idle);
		AddTransition(BehaviorEvent.Name.OnFallAsleep, CharBehavior.StateName.Sleeping);
		AddTransition(BehaviorEvent.Name.OnJumpToPos, CharBehavior.StateName.JumpToPos);
	}
}
