/*
 * Runs breathing plus an endless series of random eye animations while idle. Each round waits 2 to
 * 3 s through the level's action manager, then picks blink or look with even odds; for look, it
 * picks one of nine look animations with even odds. When the running animation reports
 * OnEyeMoveDone, it is ended and the next round is scheduled. End stops the eye animation and
 * removes any pending series.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharBehavior_StateIdle : CharBehavior_State {
	private enum	EyeState {
		Look,
		Blink,
		NbState
		}
	
	/// <summary>
	/// Look animations, each initialised once in Init and reused every time it is chosen.
	/// </summary>
	private List<CharAnimBase>	m_LEyesAnim = new List<CharAnimBase>();
	private CharAnimBase		m_CrtEyeAnim;
	private CharAnimBlink		m_BlinkAnim;
	private ActionSerie			m_CrtAS;
	
	private float				m_WaitMinDuration = 2f;
	private float				m_WaitMaxDuration = 3f;
	
	public CharBehavior_StateIdle() : base() {
		m_MainAnim = new CharAnimBreath();
		m_LEyesAnim.Add(new CharAnimLookLeftAndRight());
		m_LEyesAnim.Add(new CharAnimLookUp());
		m_LEyesAnim.Add(new CharAnimLookDown());
		m_LEyesAnim.Add(new CharAnimLookLeft());
		m_LEyesAnim.Add(new CharAnimLookRight());
		m_LEyesAnim.Add(new CharAnimLookUpLeft());
		m_LEyesAnim.Add(new CharAnimLookUpRight());
		m_LEyesAnim.Add(new CharAnimLookDownLeft());
		m_LEyesAnim.Add(new CharAnimLookDownRight());
		
		m_BlinkAnim = new CharAnimBlink();
	}
	
	public override void Init(CharBehavior _Behavior) {
		base.Init(_Behavior);
		
		foreach(CharAnimBase crtAnim in m_LEyesAnim) {
			crtAnim.Init(_Behavior);
		}
		
		m_BlinkAnim.Init(_Behavior);
		
		AddEventCallback(BehaviorEvent.Name.OnEyeMoveDone, OnEyeMoveDone);
		
		// Each event here maps to one target state; OnEyeMoveDone is handled by its callback
		// instead, and other events are ignored.
		AddTransition(BehaviorEvent.Name.OnInteract, CharBehavior.StateName.Interact);
		AddTransition(BehaviorEvent.Name.OnFallAsleep, CharBehavior.StateName.Sleeping);
		AddTransition(BehaviorEvent.Name.OnTouched, CharBehavior.StateName.DanceMac);
		AddTransition(BehaviorEvent.Name.OnJumpToPos, CharBehavior.StateName.JumpToPos);
	}
	
	public override void Start(ArrayList _Params) {
		base.Start(_Params);
		
		StartNewEyeAnim();
	}
	
	public override void End() {
		base.End();
		
		if(m_CrtEyeAnim != null) {
			m_CrtEyeAnim.End();
			m_CrtEyeAnim = null;
		}
		if(m_CrtAS != null) {
			LvInst.m_Inst.m_ActMgr.Remove(m_CrtAS);
			m_CrtAS = null;
		}
	}
	
	public override void Update() {
		base.Update();
		
		if(m_CrtEyeAnim != null) {
			m_CrtEyeAnim.Update();
		}
	}
	
	private void OnEyeMoveDone(ArrayList _Params) {
		if(m_CrtEyeAnim != null) {
			m_CrtEyeAnim.End();
			m_CrtEyeAnim = null;
		}
		
		StartNewEyeAnim();
	}
	
	private void StartNewEyeAnim() {
		float crtWait = Random.Range(m_WaitMinDuration, m_WaitMaxDuration);
		ActionWait AWait = new ActionWait(crtWait);
		ActionDelegate AD = new ActionDelegate();
		AD.StartActionEvent += delegate(){
			// The eye animation is chosen only when the wait ends, so m_CrtEyeAnim stays null and
			// Update skips it during the wait.
			ChooseEyeBehavior();
			m_CrtEyeAnim.Start();
		};
		
		// Only the latest series is kept, so that End can remove it from the action manager.
		m_CrtAS = new ActionSerie();
		m_CrtAS.AddAction(AWait);
		m_CrtAS.AddAction(AD);
		LvInst.m_Inst.m_ActMgr.Add(m_CrtAS);
	}
	
	private void ChooseRandomEyeAnim() {
		int newEyeAnimIndex = Random.Range(0, m_LEyesAnim.Count);
		m_CrtEyeAnim = m_LEyesAnim[newEyeAnimIndex];
	}
	
	private void ChooseEyeBehavior() {
		// Integer Random.Range excludes the upper bound, so this yields 0 (Look) or 1 (Blink),
		// never NbState.
		int randomEyeState = Random.Range(0, (int)EyeState.NbState);
		switch((EyeState)(randomEyeState)) {
		case EyeState.Blink:{
			m_CrtEyeAnim = m_BlinkAnim;
			break;
		}
		case EyeState.Look:{
			ChooseRandomEyeAnim();
			break;
		}
		default:{
			break;
		}
		}
	}
}
