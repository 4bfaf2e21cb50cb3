/*
 * Keeps the character hopping in place in a loop. Each start schedules the vertical jump through
 * the level's action manager after a random delay under 0.01 s. Each landing ends the jump,
 * restarts breathing and sends OnStartJumpWin, which this state handles by scheduling the next
 * hop. The jump runs alongside the main animation and is updated only from this state's Update.
 */
using UnityEngine;
using System.Collections;

public class CharBehavior_StateJumpWin : CharBehavior_State {
	private CharAnimJumpVertical m_JumpAnim;
	private float m_MinDelay = 0.0f;
	private float m_MaxDelay = 0.01f;

	public CharBehavior_StateJumpWin() : base() {
		m_MainAnim = new CharAnimBreath();
		m_JumpAnim = new CharAnimJumpVertical();
	}
	
	public override void Init(CharBehavior _Behavior) {
		base.Init(_Behavior);
		// The jump animation is held here rather than as the main animation, so it needs its own
		// Init.
		m_JumpAnim.Init(_Behavior);
		
		AddEventCallback(BehaviorEvent.Name.OnJumpMoveDone, OnJumpMoveDone);
		AddEventCallback(BehaviorEvent.Name.OnStartJumpWin, OnStartJumpWin);
	}
	
	public override void Start(ArrayList _Params) {
		base.Start(_Params);
		
		OnStartJumpWin(_Params);
	}
	
	public override void Update() {
		base.Update();
		
		m_JumpAnim.Update();
	}
	
	private void OnStartJumpWin(ArrayList _Params) {
		float rndDelay = Random.Range(m_MinDelay, m_MaxDelay);
		
		ActionSerie AS = new ActionSerie();
		ActionWait AWait = new ActionWait(rndDelay);
		ActionDelegate AD = new ActionDelegate();
		AD.StartActionEvent += delegate(){
			m_JumpAnim.Start();
		};
		
		AS.AddAction(AWait);
		AS.AddAction(AD);
		LvInst.m_Inst.m_ActMgr.Add(AS);
	}
	
	private void OnJumpMoveDone(ArrayList _Params) {
		m_JumpAnim.End();
		m_MainAnim.Start();
		
		m_Behavior.SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnStartJumpWin));
	}
}
