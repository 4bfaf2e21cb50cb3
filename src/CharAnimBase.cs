/*
 * Base for the character animations. Init binds the behavior and its character, which subclasses
 * use from Start on. Start clears m_IsFinished and End sets it, and subclass Update methods check
 * it to stop.
 */
using UnityEngine;

public class CharAnimBase {

	protected CharBehavior m_Behavior = null;
	protected EltCharacterBase m_EltChar = null;
	protected bool m_IsFinished = false;
	protected bool m_IsInitialized = false;

	public CharAnimBase() {
	}

	public virtual void Init( CharBehavior _Behavior ) {
		this.m_Behavior = _Behavior;
		this.m_EltChar = m_Behavior.GetCharacter();
		this.m_IsInitialized = true;
	}

	public virtual void Start()
	{
		m_IsFinished = false;
	}

	public virtual void End()
	{
		m_IsFinished = true;
	}

	public virtual void Update()
	{

	}
}
