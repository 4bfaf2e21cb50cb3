/*
 * Vertical chapter scroller for the world-map camera. While not held, the camera eases toward the
 * current target each frame. A flag notes whether the camera is more than 0.5 away in Y and fires
 * the start and end callbacks when it changes. On release, a quick flick steps the target by one;
 * otherwise the nearest target is chosen. Input is ignored during the screen transition or a party
 * game.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterSelect : MonoBehaviour
{
	public System.Action m_ActStartScrolling;
	public System.Action m_ActEndScrolling;
	public GameObject BG;
	/// <summary>
	/// Index into LTarget, clamped every frame, so LTarget must not be empty.
	/// </summary>
	public int Target;
	/// <summary>
	/// Easing divisor: each frame the camera covers 1/ScrollSpeed of the remaining gap.
	/// </summary>
	public float ScrollSpeed = 10f;
	public List<GameObject> LTarget = new List<GameObject>();
	private bool hold = false;
	private float Timestamp_ClickDown;
	private Vector3 LastMousePosition = Vector3.zero;
	private Vector3 CurrentMousePosition = Vector3.zero;
	private Vector2 ClickDownPos;

	public bool m_IsScrolling;

	void Update()
	{
		Target = Mathf.Clamp(Target, 0, LTarget.Count - 1);
		if (!hold) {
			// With ScrollSpeed 10, a camera at y 0 and a target at y 10 moves to y 1.
			Camera.main.transform.position = ( Camera.main.transform.position * (ScrollSpeed - 1) + LTarget [Target].transform.position) / ScrollSpeed;
		}

		// While held and already scrolling, the flag and its callbacks stay frozen.
		if(!(hold && m_IsScrolling))
		{
			bool lastval = m_IsScrolling;
			m_IsScrolling = Mathf.Abs(Camera.main.transform.position.y - LTarget[Target].transform.position.y) > 0.5f;
			if(m_IsScrolling && !lastval)
			{
				if(m_ActStartScrolling != null)
				{
					m_ActStartScrolling();
				}
			}
			else if(!m_IsScrolling && lastval)
			{
				if(m_ActEndScrolling != null)
				{
					m_ActEndScrolling();
				}
			}
		}

		// Can't scroll while the transition is on
		if(((ScWorldMap) ScBase.m_ScBaseInst).m_FakeScreen.GetComponent<Collider>().enabled)
		{
			return;
		}

		if(PartyGame.isRunning)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			MDown();
		}
		if (Input.GetMouseButtonUp(0))
		{
			MUp();
		}
		if (Input.GetMouseButton(0))
		{
			MDrag();
		}

	}

	private void MDown() 
	{
		hold = true;
		Timestamp_ClickDown = Time.time;
		// With two or more touches, the first touch's position is used in place of the mouse
		// position.
		if (Input.touchCount >= 2) {
			ClickDownPos = Input.touches[0].position;
		} else {
			ClickDownPos = Input.mousePosition;
		}
	}

	public int findNearestTarget(Vector3 p)
	{
		int targ = 0;
		// LTarget[0] is read before the loop, so an empty list throws; on a tie the lower index is
		// kept.
		float dist = Vector3.Distance(p, LTarget[0].transform.position);
		for (int i = 0; i < LTarget.Count; i++)
		{
			float d = Vector3.Distance(p, LTarget[i].transform.position);
			if(d < dist)
			{
				dist = d;
				targ = i;
			}	
		}
		return targ;
	}

	private void MUp()
	{
		float elapsed = Time.time - Timestamp_ClickDown;
		
		Vector3 pos = Vector3.zero;
		if (Input.touchCount >= 2) {
			pos = Input.touches[0].position;
		} else {
			pos = Input.mousePosition;
		}
		
		Vector3 MousePosUp = Camera.main.ScreenToWorldPoint(pos);
		Vector3 MousePosDown = Camera.main.ScreenToWorldPoint(ClickDownPos);
		// A flick is a release within 0.5 seconds of the press, spanning more than 7 world units.
		// Dragging down the screen (press y above release y) moves to the next target.
		if(elapsed < 0.5f && Vector3.Distance(MousePosUp, MousePosDown) > 7) {
			if(ClickDownPos.y > pos.y) {
				Target++;
			} else {
				Target--;
			}
			ScrollSpeed = 10f;
			Target = Mathf.Clamp(Target, 0, LTarget.Count - 1);

			if (MonoSingleton<AmbianceMgr>.Instance != null)
				MonoSingleton<AmbianceMgr>.Instance.OnFloorChanged(Target);

		} else {
			// Otherwise the camera snaps to the target nearest its current position, and the
			// ambiance is notified only if that target changed.
			int previousTarget = Target;
			Target = findNearestTarget(Camera.main.transform.position);
			if (Target != previousTarget && MonoSingleton<AmbianceMgr>.Instance != null)
				MonoSingleton<AmbianceMgr>.Instance.OnFloorChanged(Target);

		}
		// Zero marks that there is no previous drag point, so the next drag starts with no delta.
		LastMousePosition = Vector3.zero;

		hold = false;
	}

	private void MDrag()
	{
		Vector3 pos = Vector3.zero;
		if (Input.touchCount >= 2) {
			pos = Input.touches[0].position;
		} else {
			pos = Input.mousePosition;
		}

		// Pointer position relative to the camera, so the camera's own movement does not feed back
		// into the delta.
		CurrentMousePosition = Camera.main.ScreenToWorldPoint(pos) - Camera.main.transform.position;

		if(LastMousePosition == Vector3.zero)
		{
			LastMousePosition = CurrentMousePosition;
		}

		Vector3 delta = (CurrentMousePosition - LastMousePosition);
		// Horizontal drag is damped to 20%, and depth is ignored.
		delta.x *= 0.2f;
		delta.z = 0;
		
		// Past the last target's height the vertical drag is slowed to 40%; below the first
		// target's height it stops.
		if(LTarget[LTarget.Count - 1].transform.position.y < (Camera.main.transform.position - delta).y)
			delta.y *= 0.4f;
		
		if(LTarget[0].transform.position.y > (Camera.main.transform.position - delta).y)
			delta.y = 0;
		
		Camera.main.transform.position -= delta;
		
		LastMousePosition = CurrentMousePosition;
	}
}
