/*
 * Keeps a static debug overlay for Unity's immediate-mode GUI. Input code passes mouse events to
 * RegisterTouch and touch counts to RegisterIPhoneTouch, and both are kept in bounded queues. A
 * four-tap corner gesture or the D key cycles the display mode, and FORCE_DEBUG can pin a mode.
 * OnGUI reads this shared state each frame and draws more or fewer labels depending on the mode.
 */
using UnityEngine;
#pragma warning disable 162
public class DebugMgr
{
	/// <summary>
	/// Max is not a display mode. ToggleDebug uses it as the cycle length, so any new mode must go
	/// before it.
	/// </summary>
	public enum ShowDebugStatus
	{
		Nothing,
		All,
		LevelOnly,
		Max
	};

	private DebugMgr() { }

	/// <summary>
	/// Any value other than Nothing overrides the toggled mode in GetShowDebug.
	/// </summary>
	static ShowDebugStatus FORCE_DEBUG = ShowDebugStatus.Nothing;

	static float DebugTriggerWithinSeconds = 10f;
	static float CornerSize = 30f;
	/// <summary>
	/// Static initializers run once, so both 30-unit corner squares are placed using the screen
	/// size from when the class was first used.
	/// </summary>
	static Rect BottomLeft = new Rect(0, Screen.height - CornerSize, CornerSize, CornerSize);
	static Rect BottomRight = new Rect(Screen.width - CornerSize, Screen.height - CornerSize, CornerSize, CornerSize);

	public static ShowDebugStatus m_ShowDebug = ShowDebugStatus.Nothing;

	static Vector2 m_LastCardPos = Vector2.zero;
	static string m_LastExceptionAsString;

	static SimpleQueue m_LastMouseEvents = new SimpleQueue();
	/// <summary>
	/// Holds at most the four newest AfterFirstUp events, which is exactly what CheckToggleDebug
	/// needs.
	/// </summary>
	static SimpleQueue m_LastMouseAfterFirstUpEvents = new SimpleQueue();
	static int m_MaxMouseEvents = 20;

	static SimpleQueue m_LastTouchCounts = new SimpleQueue();
	static int m_MaxTouchCounts = 40;

	static string m_BlockedInputID;
	#region "Notifiers"
	public static void NotifyLastExceptionAsString(string _LastExceptionAsString)
	{
		if (_LastExceptionAsString != null)
		{
			m_LastExceptionAsString = _LastExceptionAsString;
		}
	}

	public static void RegisterTouch(MouseUtil.Evt _Evt)
	{
		if (PrefMgr.m_ProdVersion == true)
		{
			return;
		}
		MouseUtil.Evt evtClone = _Evt.Clone();
		QueueWithMax(m_LastMouseEvents, evtClone, m_MaxMouseEvents);
		RecordClick(evtClone);


		// check if the player has clicked CheckSequeence
		if (CheckToggleDebug())
		{
			ToggleDebug();
			// Emptying the tap queue after a toggle stops the same four taps from matching again
			// on the next event.
			m_LastMouseAfterFirstUpEvents.Clear();
		}

	}

	private static void RecordClick(MouseUtil.Evt _Evt)
	{
		if (_Evt.m_State == MouseUtil.State.AfterFirstUp)
		{
			QueueWithMax(m_LastMouseAfterFirstUpEvents, _Evt, 4);
		}
	}

	#endregion

	public static bool CheckToggleDebug()
	{
		var MouseEvents = m_LastMouseAfterFirstUpEvents.ToArray();
		if (MouseEvents.Length < 4)
		{
			return false;
		}

		bool result = true;
		// Reads from newest to oldest: the newest tap must be in BottomRight, then BottomLeft,
		// BottomRight, BottomLeft. In time order the taps go left, right, left, right, and each
		// must be under DebugTriggerWithinSeconds old by Time.time. For example, taps at t=1,2,3,4
		// checked at t=4 pass, but checked at t=11.5 the first is 10.5 s old and fails.
		int index = MouseEvents.Length;
		result = result && IsWithinAreaAndLessOldThan((MouseUtil.Evt)MouseEvents[--index], BottomRight, DebugTriggerWithinSeconds);
		result = result && IsWithinAreaAndLessOldThan((MouseUtil.Evt)MouseEvents[--index], BottomLeft, DebugTriggerWithinSeconds);
		result = result && IsWithinAreaAndLessOldThan((MouseUtil.Evt)MouseEvents[--index], BottomRight, DebugTriggerWithinSeconds);
		result = result && IsWithinAreaAndLessOldThan((MouseUtil.Evt)MouseEvents[--index], BottomLeft, DebugTriggerWithinSeconds);
		return result;
	}

	public static void ToggleDebug()
	{
		// Steps Nothing→All→LevelOnly→Nothing. From LevelOnly (2), (2+1)%3 gives 0.
		m_ShowDebug = (ShowDebugStatus)(((int)m_ShowDebug + 1) % (int)ShowDebugStatus.Max);
	}

	#region "confirmation of mouse event"
	internal static bool IsLessOldThan(MouseUtil.Evt _Evt, float _seconds)
	{
		// The comparison is strict, so an event exactly _seconds old no longer counts.
		return Time.time - _Evt.m_Time < _seconds;
	}

	internal static bool Within(MouseUtil.Evt _Evt, Rect _Rect)
	{
		return _Rect.Contains(new Vector3(_Evt.m_MousePos.x, _Evt.m_MousePos.y, 0));
	}

	internal static bool IsWithinAreaAndLessOldThan(MouseUtil.Evt _Evt, Rect _Area, float _Seconds)
	{
		return Within(_Evt, _Area) && IsLessOldThan(_Evt, _Seconds);
	}
	#endregion

	#region "IPhone"
	public static void RegisterIPhoneTouch(int count)
	{
		QueueWithMax(m_LastTouchCounts, count, m_MaxTouchCounts);
	}

	#endregion

	private static void QueueWithMax(SimpleQueue _Queue, object elt, int max)
	{
		// Adding first and then dropping one keeps at most max entries, always the newest. With
		// max 20, the 21st event pushes out the oldest.
		_Queue.Enqueue(elt);
		if (_Queue.Count > max)
		{
			_Queue.Dequeue();
		}
	}


	public static void NotifyBlockInput(bool _BlockedInput, string _ID)
	{
		if (_BlockedInput == true)
		{
			m_BlockedInputID = _ID;
		}
		else
		{
			m_BlockedInputID = string.Empty;
		}
	}





	#region "OnGUI"
	static void HandleKeyPresses()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			ToggleDebug();
		}
		if (Input.GetKeyDown(KeyCode.L))
		{
			PrefMgr.NextLanguage();
		}
	}

	private static ShowDebugStatus GetShowDebug()
	{
		if (FORCE_DEBUG != ShowDebugStatus.Nothing)
		{
			return FORCE_DEBUG;
		}
		return m_ShowDebug;
	}

	public static void OnGUI()
	{
		// Keyboard shortcuts work only outside production, but a mode that is already set still
		// draws there.
		if (PrefMgr.m_ProdVersion == false)
		{
			HandleKeyPresses();
		}
		if (GetShowDebug() == ShowDebugStatus.Nothing)
		{
			return;
		}

		// Card position shows in both All and LevelOnly. A zero vector means there is nothing to
		// show.
		if (m_LastCardPos != Vector2.zero)
		{
			FontMgr.GUILabel(new Rect(5, Screen.height - 60, 200, 25), "Card Pos = " + m_LastCardPos.ToString());
		}
		

		if (GetShowDebug() == ShowDebugStatus.LevelOnly)
		{
			return;
		}
		else
		{
			FontMgr.GUILabel(new Rect(5, Screen.height - 90, 300, 25), "BlockedInput = " + m_BlockedInputID);

			if (m_LastExceptionAsString != null)
			{
				FontMgr.GUILabel(new Rect(250, Screen.height - 300, 600, 300), "Error=" + m_LastExceptionAsString);	
			}
            
            // Rows are 12 units apart from y=20. With the 20-event cap, the last row starts at
            // y=248, above the mouse-up block at 400.
            object[] MouseEvents = m_LastMouseEvents.ToArray();
            FontMgr.GUILabel(new Rect(80, 8, 300, 20), "Last Mouse events:");
            for (int i = 0; i < MouseEvents.Length; i++)
            {
                FontMgr.GUILabel(new Rect(80, 20 + i * 12, 300, 20), MouseEvents[i].ToString());
            }

            MouseEvents = m_LastMouseAfterFirstUpEvents.ToArray();
            FontMgr.GUILabel(new Rect(80, 388, 300, 20), "Last mouse up:");
            for (int i = 0; i < MouseEvents.Length; i++)
            {
                FontMgr.GUILabel(new Rect(80, 400 + i * 12, 300, 20), MouseEvents[i].ToString());
            }

            FontMgr.GUILabel(new Rect(Screen.width / 2 + 80, 388, 300, 60), "Sound:" + GOMusicMgr.m_Instance.ToString());

			if (m_LastTouchCounts.Count > 0)
			{
				FontMgr.GUILabel(new Rect(400, Screen.height - 30, Screen.width - 210, 30), "TouchCounts=" + GetTouchCountAsString());
			}
		}

	}
	#endregion

	#region "Clear"
	public static void Clear()
	{
		m_LastTouchCounts.Clear();
		// Resets exception, card position, touch and mouse-event history. The corner-tap queue and
		// the blocked-input ID keep their values.
		m_LastExceptionAsString = null;
		m_LastCardPos = Vector2.zero;
		m_LastMouseEvents.Clear();
	}
	#endregion
	#region "Get as string"
	static string GetTouchCountAsString()
	{
		var builder = new System.Text.StringBuilder();
		object[] TouchCounts = m_LastTouchCounts.ToArray();
		foreach (var eltTouch in TouchCounts)
		{
			// Every value gets a leading space, so counts 1 and 2 give " 1 2".
			builder.Append(" ").Append(eltTouch.ToString());
		}
		return builder.ToString();
	}
	#endregion

}
