/*
 * Plays the grow animation and returns to Idle on OnGoIdle.
 */
using UnityEngine;

public class CharBehavior_StateTouched : CharBehavior_State {
	public CharBehavior_StateTouched() : base() {
		m_MainAnim = new CharAnimGrow();
		AddTransition(BehaviorEvent.Name.OnGoIdle, CharBehavior.StateName.Idle);
	}
}
