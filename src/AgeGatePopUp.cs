/*
 * A hold-to-confirm pop-up: Open stores an action and shows the object and its children, and a
 * press starts a timer. Holding for three seconds runs the action once and closes the pop-up.
 * Releasing early, or leaving the collider mid-press, resets it.
 */
using UnityEngine;

public class AgeGatePopUp : MonoBehaviour
{
	private const float m_InputDuration = 3.0f;

	public delegate void PassThroughAction();
	private event PassThroughAction m_Action;

	public static AgeGatePopUp Instance = null;

	private float	m_StartInputTime;

	private bool m_IsOpened = false;

	public bool IsOpened { get { return m_IsOpened; } }

	private void Start()
	{
		Instance = this;
	}

	public void Open(PassThroughAction _Action)
	{
		m_Action = _Action;
		m_IsOpened = true;
	}

	public void Update ()
	{
		GetComponent<Collider>().enabled = IsOpened;
		GetComponent<Renderer>().enabled = IsOpened;
	
		var renderers = GetComponentsInChildren<Renderer>();
		foreach(var renderer in renderers)
		{
			renderer.enabled = IsOpened;
		}

		// A zero start time means no press is running; e.g. pressed at 10.0 s, the action runs on
		// the first frame after 13.0 s.
		if (m_StartInputTime != 0.0f &&
				(m_StartInputTime + m_InputDuration) < Time.time)
		{
			m_Action();
			Reset();
		}
	}

	public void Reset()
	{
		m_IsOpened = false;
		m_StartInputTime = 0.0f;
		m_Action = null;
	}

	private void OnMouseUp()
	{
		Reset();
	}

	private void OnMouseExit()
	{
		if (m_StartInputTime != 0.0f)
		{
			Reset();
		}
	}

	private void OnMouseDown()
	{
		if (m_StartInputTime == 0.0f)
		{
			m_StartInputTime = Time.time;
		}
	}
}
