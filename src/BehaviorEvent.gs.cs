/*
 * Wraps one event name that behaviors send to the current state, which matches it against its
 * transitions and callbacks.
 */
using UnityEngine;

public class BehaviorEvent {
	public enum 			Name {
		OnGoIdle = 0,
		OnFallAsleep,
		OnInteract,
		OnTouched,
		OnEyeMoveDone,
		OnBoingFinished,
		OnInteractDone,
		OnJumpToPos,
		OnStartJumpWin,
		OnJumpMoveDone
		}
	
	private Name			m_Name;
	
	public BehaviorEvent(Name _Name) {
		m_Name = _Name;
	}
	
	public Name		GetName() {
		return m_Name;
	}
}
