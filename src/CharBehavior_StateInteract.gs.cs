/*
 * Plays the big boing and returns to Idle on OnBoingFinished. Only that first mapping for the
 * event is kept, because AddTransition ignores later ones. OnFallAsleep leads to Sleeping.
 */
using UnityEngine;

public class CharBehavior_StateInteract : CharBehavior_State {
	public CharBehavior_StateInteract() : base() {
		m_MainAnim = new CharAnimBigBoing();
		AddTransition(BehaviorEvent.Name.OnBoingFinished, CharBehavior.StateName.Idle);
		AddTransition(BehaviorEvent.Name.OnBoingFinished, CharBehavior.StateName.JumpToPos);
		AddTransition(BehaviorEvent.Name.OnBoingFinished, CharBehavior.StateName.Sleeping);
		AddTransition(BehaviorEvent.Name.OnFallAsleep, CharBehavior.StateName.Sleeping);
	}
}
