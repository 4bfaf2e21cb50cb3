/*
 * Plays the squash-and-stretch dance and moves to the Sleeping state on OnGoIdle.
 */
using UnityEngine;

public class CharBehavior_DanceMac : CharBehavior_State {
	public CharBehavior_DanceMac() : base() {
		m_MainAnim = new CharAnimMacDanse();
		AddTransition(BehaviorEvent.Name.OnGoIdle, CharBehavior.StateName.Sleeping);
	}
}
