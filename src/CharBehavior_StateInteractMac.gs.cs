/*
 * Has no animation of its own and waits for OnInteractDone to return to Idle.
 */
using UnityEngine;

public class CharBehavior_StateInteractMac : CharBehavior_State {
	public CharBehavior_StateInteractMac() : base() {
		m_MainAnim = null;
		AddTransition(BehaviorEvent.Name.OnInteractDone, CharBehavior.StateName.Idle);
	}
}
