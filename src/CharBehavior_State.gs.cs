/*
 * Base for one behavior state. It owns an optional main animation, driven through Init, Start,
 * Update and End, plus two tables keyed by event name: one of callbacks and one of target states.
 * CheckEvent runs a matching callback before any matching transition, so the callback still sees
 * this state as current; the transition then ends it through CharBehavior.GoToState. Each table
 * keeps the first entry added for an event and ignores later ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharBehavior_State {
	public delegate void			StateCallback(ArrayList _Params);

	protected CharBehavior			m_Behavior;
	protected CharAnimBase			m_MainAnim;
	/// <summary>
	/// Parameters from the latest Start, which subclasses such as the jump-to-position state read.
	/// </summary>
	protected ArrayList				m_Params;
	
	public Dictionary<BehaviorEvent.Name, CharBehavior.StateName>	m_DTransition;
	public Dictionary<BehaviorEvent.Name, StateCallback>			m_DEventCallback;

	public CharBehavior_State() {
		m_DTransition	= new Dictionary<BehaviorEvent.Name, CharBehavior.StateName>();
		m_DEventCallback = new Dictionary<BehaviorEvent.Name, StateCallback>();
	}

	public virtual void		Init(CharBehavior _Behavior) {
		m_Behavior = _Behavior;
		
		if(m_MainAnim != null) {
			m_MainAnim.Init(m_Behavior);
		}
	}
	
	public virtual void		Start(ArrayList _Params)	{
		m_Params = _Params;
		if(m_MainAnim != null) {
			m_MainAnim.Start ();
		}
	}
	
	public virtual void		Update() {
		if(m_MainAnim != null) {
			m_MainAnim.Update();
		}
	}
	
	public virtual void		End() {
		if(m_MainAnim != null)  {
			m_MainAnim.End();
		}
	}
	
	public void		AddEventCallback(BehaviorEvent.Name _Name, StateCallback _Callback) {
		if(!m_DEventCallback.ContainsKey(_Name)) {
			m_DEventCallback.Add(_Name, _Callback);
		}
	}
	
	public void		AddTransition(BehaviorEvent.Name _Name, CharBehavior.StateName _StateName)	{
		if(!m_DTransition.ContainsKey(_Name)) {
			m_DTransition.Add(_Name, _StateName);
		}
	}
	
	public void		CheckEvent(BehaviorEvent _Event, ArrayList _Params = null) {
		CheckCallback(_Event, _Params);
		CheckTransition(_Event, _Params);
	}
	
	public void		CheckCallback(BehaviorEvent _Event, ArrayList _Params = null) {
		if(m_DEventCallback.ContainsKey(_Event.GetName())) {
			m_DEventCallback[_Event.GetName()](_Params);
		}
	}
	
	public void		CheckTransition(BehaviorEvent _Event, ArrayList _Params = null) {
		if(m_DTransition.ContainsKey(_Event.GetName())) {
			m_Behavior.GoToState(m_DTransition[_Event.GetName()], _Params);
		}
	}
}
