/*
 * Holds a character's named states and the one currently running, and forwards per-frame Update
 * calls and sent events only to that state. AddState registers each name once and initialises the
 * state with this behavior. GoToState ends the old state before starting the new one with optional
 * parameters. Stop ends every registered state and empties the table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharBehavior {
	public enum	StateName {
		Idle =		0,
		Sleeping,
		Interact,
		DanceMac,
		JumpToPos,
		JumpWin
		};
	
	private CharBehavior_State			m_CurrentState;
	private EltCharacterBase			m_Character;
	
	private Dictionary<StateName, CharBehavior_State>	m_StateDictionary = new Dictionary<StateName, CharBehavior_State>();
	
	public CharBehavior(EltCharacterBase _Char) {
		m_Character = _Char;
	}
	
	public void ClearAll() {
		m_StateDictionary.Clear();
	}
	
	public CharBehavior_State GetCurrentState() {
		return (m_CurrentState);
	}
	
	public void Update() {
		if(m_CurrentState != null)	{
			m_CurrentState.Update();
		}
	}
	
	public void Start() {
	
	}
	
	public void Stop() {
		foreach(KeyValuePair<StateName, CharBehavior_State> crtKeyValue in m_StateDictionary)
		{
			crtKeyValue.Value.End();
		}
		
		m_StateDictionary.Clear();
	}
	
	public EltCharacterBase GetCharacter() {
		return m_Character;
	}
	
	public bool AddState(StateName _StateName, CharBehavior_State _State) {
		if(m_StateDictionary.ContainsKey(_StateName)) {
			Debug.LogWarning("State " + _StateName + " already exists!");
			return false;
		}
		
		_State.Init(this);
		m_StateDictionary.Add(_StateName, _State);
		return true;
	}
	
	/// <summary>
	/// Events sent while no state is current are dropped. The state may call GoToState from here,
	/// which replaces m_CurrentState during this call.
	/// </summary>
	public void SendEvent(BehaviorEvent _Event, ArrayList _Params = null) {
		if(m_CurrentState != null) {
			m_CurrentState.CheckEvent(_Event, _Params);
		}
	}
	
	/// <summary>
	/// An unknown name logs a warning and leaves the current state running. Asking for the current
	/// state's own name ends and restarts it.
	/// </summary>
	public bool GoToState(StateName _StateName, ArrayList _Params = null) {
		if(m_StateDictionary.ContainsKey(_StateName)) {
			if(m_CurrentState != null) {
				m_CurrentState.End();
			}
			
			m_CurrentState = m_StateDictionary[_StateName];
			m_CurrentState.Start(_Params);
			
			return true;
		}
		
		Debug.LogWarning("State " + _StateName.ToString() + " doesn't exist");
		
		return false;
	}
}
