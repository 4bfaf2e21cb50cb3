/*
 * Awake registers this component as the static instance, caps the frame rate at 30, loads the
 * Intro scene and disables the component at once. The remaining methods drive a small state
 * machine: callbacks set the state, and Update, while the component is enabled, turns
 * WaitingForGetData into a CompleteInitialization call and Initialized into another scene load.
 * OnGUI shows the current state.
 */
using System;
using UnityEngine;

public class ScInit : MonoBehaviour
{
	enum State
	{
		WaitingForCompletedLogIn,
		TriggeredGetData,
		WaitingForGetData,
		Initialized,
		LoadingNext,
		UnknownError,
	}

	private static ScInit _Instance = null;

	private State m_State = State.WaitingForCompletedLogIn;
	private Exception m_Error;

	public static ScInit GetInstance()
	{
		return _Instance;
	}

	private void Awake()
	{
		_Instance = this;
		m_Error = null;
		Application.targetFrameRate = 30;
		LoadNextScene();
	}

	private void SetState(State _State)
	{
		Debug.Log("ScInit SetState: "+ _State);
		m_State = _State;
	}

	public void Update()
	{
		if (m_State == State.WaitingForGetData)
		{
			// The state moves on before the server call, so later frames do not call
			// CompleteInitialization again while the reply is pending.
			SetState(State.TriggeredGetData);
			var Controller = GameServerController.GetInstance();
			Controller.CompleteInitialization();
		}
		if (m_State == State.Initialized)
		{
			SetState(State.LoadingNext);
			LoadNextScene();
		}
	}

	public void ReceivedCSRF()
	{
		SetState(State.WaitingForGetData);
	}

	public void SetUnknownError(Exception _Error)
	{
		m_Error = _Error;
		SetState(State.UnknownError);
	}

	public void CompletedLoggedIn()
	{
		SetState(State.WaitingForGetData);
	}

	public void ReceivedGetData()
	{
		SetState(State.Initialized);
	}

	public void LoadNextScene()
	{
		Application.LoadLevel("Intro");
		// Once disabled, Unity no longer calls Update or OnGUI on this component.
		this.enabled = false;
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(20.0f, 20.0f, 300.0f, 30.0f), "Initializing.... "+ m_State);
	}
}
