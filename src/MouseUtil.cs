/*
 * Turns raw mouse and touch input into one gesture event per frame and drives camera pan and zoom
 * through the static GUIUtil.m_ZoomPos and GUIUtil.m_ZoomFactor. Each Update refreshes
 * m_MouseMulti on touch devices, then UpdateMouse refreshes m_CurrentEvt's position and dispatches
 * on its m_State to one Update* handler, which sets the new m_Type and next m_State and raises
 * m_DoEmit. The drag handler feeds per-frame displacement into an acceleration history that
 * decides when the swipe callback fires. At the end of each frame m_CurrentEvt is cloned into
 * m_LastEvent, which Translate and ComputeAcceleration use as the previous-frame position.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseUtil : MonoBehaviour
{
	/// <summary>
	/// One gesture snapshot: screen position (y flipped against Screen.height), real position from
	/// GUIUtil.AdaptScreenToReal, the positions where the gesture began, and the times used for
	/// long-hold, swipe and drag timing.
	/// </summary>
	public class Evt
	{
		public State m_State;

		public Type m_Type;

		public Vector2 m_MousePos;

		public Vector2 m_MouseStartPos;

		public Vector2 m_RealPos;

		public Vector2 m_StartRealPos;

		public float m_Time;

		public float m_RecordTime;

		public float m_DragStartTime;

		public float m_DragEndTime;

		public int m_FingerID;

		public bool m_IsCancelled;

		/// <summary>
		/// Builds a new instance so the per-frame snapshot in m_LastEvent keeps its values when
		/// m_CurrentEvt changes later; m_DragStartTime and m_DragEndTime are not among the copied
		/// fields.
		/// </summary>
		public Evt Clone()
		{
			return new Evt
			{
				m_State = m_State,
				m_Type = m_Type,
				m_MousePos = m_MousePos,
				m_MouseStartPos = m_MouseStartPos,
				m_RealPos = m_RealPos,
				m_StartRealPos = m_StartRealPos,
				m_Time = m_Time,
				m_RecordTime = m_RecordTime,
				m_FingerID = m_FingerID,
				m_IsCancelled = m_IsCancelled
			};
		}

		public override string ToString()
		{
			return "Evt: " + m_Time + " " + m_FingerID + " " + m_State + " " + m_Type + " " + m_MousePos;
		}

		/// <summary>
		/// Returns -1 for any type but DragEnd; for a drag started at time 2.0 and released at 2.5
		/// it returns 0.5.
		/// </summary>
		public float GetDragTime()
		{
			float result = -1f;
			if (m_Type == Type.DragEnd)
			{
				result = m_DragEndTime - m_DragStartTime;
			}
			return result;
		}
	}

	public enum State
	{
		Waiting = 0,
		AfterClic = 1,
		AfterFirstUp = 2,
		Draging = 3,
		DuringLongClic = 4,
		SpecialMove = 5
	}

	public enum Type
	{
		ClicDown = 0,
		ClicUp = 1,
		LongHold = 2,
		LongClic = 3,
		DragStart = 4,
		DragMove = 5,
		DragEnd = 6,
		SpecialMove = 7
	}

	public enum SwipeType
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Diagonal = 3
	}

	public enum SwipeDirection
	{
		None = 0,
		Up = 1,
		Down = 2,
		Right = 3,
		Left = 4,
		UpLeft = 5,
		UpRight = 6,
		DownLeft = 7,
		DownRight = 8
	}

	public delegate void SwipeFunc();

	public static bool m_ConserveGUIRatio = true;

	public MouseMultiTouch m_MouseMulti;

	public Texture2D m_TouchPosTex;

	private static MouseUtil m_Inst;

	public static float m_SwipeMaxDuration = 0.2f;

	public static float m_SwipeMaxDuration_Soft = 1f;

	public static float SwipeDist = 150f;

	public Evt m_CurrentEvt = new Evt();

	private Evt m_LastEvent;

	public bool m_DoEmit;

	/// <summary>
	/// Replaced in AdaptToScreen by 45 times the screen width factor, as is m_ThresholdMovement by
	/// 10 times it.
	/// </summary>
	private float m_ThresholdDistDoubleClic = 30f;

	private float m_DelayBefore2Clic = 0.5f;

	private float m_ThresholdMovement;

	private float m_DelayBeforeLongHold = 0.2f;

	public static SwipeType m_SwipeType;

	public static SwipeDirection m_SwipeDirection;

	public Texture2D m_DbRectTxt;

	private float m_ZoomMax = 5f;

	private float m_ZoomMin = 0.2f;

	private float m_ZoomStart;

	private float m_WheelSensitivity = 0.2f;

	public static float m_ZoomFactorInitial;

	public static Vector2 m_ZoomPosInitial;

	public static bool m_ZoomControl;

	public static bool m_MoveControl;

	private static bool m_ZoomPosChanged;

	private static bool m_ZoomFactorChanged;

	public static int m_SpecialMoveMouseInput = 2;

	public static int m_SpecialMoveNbrTouch = 2;

	/// <summary>
	/// Per-frame drag displacements since the drag started or last paused; ComputeAccAverage
	/// averages their magnitudes.
	/// </summary>
	private List<Vector2> m_LAcc = new List<Vector2>();

	private Vector2 m_Acceleration = Vector2.zero;

	private float m_AccAverage;

	/// <summary>
	/// Counts drag frames whose displacement jumped well above the running average; Update fires
	/// m_OnSwipe from it.
	/// </summary>
	private int m_AccFrameCount;

	private bool m_IsDragPause;

	private int m_DragPauseFrameCount;

	private float m_LastCliclDownTimer;

	private bool m_IsADoubleClic;

	private Vector2 m_ScreenLastPosClicDown = Vector2.zero;

	/// <summary>
	/// Path length of the current drag in screen pixels, summed segment by segment in
	/// UpdateDraging.
	/// </summary>
	public float m_DragDist;

	private bool m_CancelCurrentDrag;

	public event SwipeFunc m_OnSwipe;

	public static MouseUtil Inst => m_Inst;

	/// <summary>
	/// Touch devices use multi-touch mode, which changes where positions come from and enables the
	/// two-finger pan and zoom.
	/// </summary>
	private void Awake()
	{
		m_MouseMulti = new MouseMultiTouch();
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			MouseFinger.m_IsMultiTouch = true;
			MouseFingerAdv.m_EventRectForced = false;
		}
		else
		{
			MouseFinger.m_IsMultiTouch = false;
			MouseFingerAdv.m_EventRectForced = false;
		}
		AdaptToScreen();
		// GetComponent returns a MouseUtil on this GameObject; Inst serves it to callers without a
		// reference.
		m_Inst = base.gameObject.GetComponent<MouseUtil>();
	}

	/// <summary>
	/// With a width factor of 2 the movement threshold becomes 20 pixels and the double-click
	/// distance 90; the values are computed once, so call this again when the factor changes.
	/// </summary>
	public void AdaptToScreen()
	{
		m_ThresholdMovement = 10f * GUIUtil.AdaptScreenWidthFactor();
		m_ThresholdDistDoubleClic = 45f * GUIUtil.AdaptScreenWidthFactor();
	}

	/// <summary>
	/// Straight-line distance from the press point, not path length; a finger moving 6 right and 8
	/// down has moved 10, which is not more than a threshold of exactly 10.
	/// </summary>
	private bool HasMovedEnough(Evt _Evt)
	{
		Vector2 moved = default(Vector2);
		moved.x = _Evt.m_MousePos.x - _Evt.m_MouseStartPos.x;
		moved.y = _Evt.m_MousePos.y - _Evt.m_MouseStartPos.y;
		return moved.magnitude > m_ThresholdMovement;
	}

	/// <summary>
	/// Classifies the direction from start to end into the static m_SwipeType and m_SwipeDirection
	/// on every call, whatever the result, then returns whether the gesture is within 1 second and
	/// 150 real units.
	/// </summary>
	public static bool HasSwipeTiming(Evt _Evt)
	{
		float elapsed = Time.time - _Evt.m_Time;
		Vector2 endPos = _Evt.m_RealPos;
		Vector2 dir = _Evt.m_StartRealPos - endPos;
		dir = dir.normalized;
		// Vector2.Angle gives an unsigned angle of 0 to 180, so 55 to 125 degrees counts as
		// vertical and under 35 or over 145 as horizontal; a move from (0,0) to (10,100) gives
		// about 95.7 degrees, vertical, and Down because y grew.
		float angle = Vector2.Angle(dir, new Vector2(1f, 0f));
		float tolerance = 35f;
		if (Mathf.Abs(angle - 90f) < tolerance || Mathf.Abs(angle - -90f) < tolerance)
		{
			m_SwipeType = SwipeType.Vertical;
			if (_Evt.m_StartRealPos.y < _Evt.m_RealPos.y)
			{
				m_SwipeDirection = SwipeDirection.Down;
			}
			else
			{
				m_SwipeDirection = SwipeDirection.Up;
			}
		}
		else if (Mathf.Abs(angle - 180f) < tolerance || Mathf.Abs(angle) < tolerance || Mathf.Abs(angle + 180f) < tolerance || Mathf.Abs(angle - 360f) < tolerance)
		{
			m_SwipeType = SwipeType.Horizontal;
			if (_Evt.m_StartRealPos.x < _Evt.m_RealPos.x)
			{
				m_SwipeDirection = SwipeDirection.Right;
			}
			else
			{
				m_SwipeDirection = SwipeDirection.Left;
			}
		}
		else
		{
			m_SwipeType = SwipeType.Diagonal;
			bool isUp = true;
			bool isLeft = true;
			if (_Evt.m_StartRealPos.y < _Evt.m_RealPos.y)
			{
				isUp = false;
			}
			if (_Evt.m_StartRealPos.x < _Evt.m_RealPos.x)
			{
				isLeft = false;
			}
			if (isUp && isLeft)
			{
				m_SwipeDirection = SwipeDirection.UpLeft;
			}
			else if (isUp && !isLeft)
			{
				m_SwipeDirection = SwipeDirection.UpRight;
			}
			else if (!isUp && isLeft)
			{
				m_SwipeDirection = SwipeDirection.DownLeft;
			}
			else if (!isUp && !isLeft)
			{
				m_SwipeDirection = SwipeDirection.DownRight;
			}
		}
		// Distance uses real positions, so SwipeDist is measured in the same units as
		// GUIUtil.AdaptScreenToReal output.
		Vector2 travel = new Vector2(_Evt.m_RealPos.x - _Evt.m_StartRealPos.x, _Evt.m_RealPos.y - _Evt.m_StartRealPos.y);
		float dist = travel.magnitude;
		return elapsed <= m_SwipeMaxDuration_Soft && dist <= SwipeDist;
	}

	public bool IsADoubleClic()
	{
		return m_IsADoubleClic;
	}

	/// <summary>
	/// Compares against the previous tap's stored press position and time, so UpdateAfterClic must
	/// call it before overwriting them.
	/// </summary>
	private bool IsADoubleClic_LL(Evt _Evt)
	{
		if (_Evt.m_Type == Type.ClicUp || _Evt.m_Type == Type.DragEnd)
		{
			// A double click needs the press to land within the distance threshold of the previous
			// tap's press point, inside m_DelayBefore2Clic seconds.
			if (Vector2.Distance(_Evt.m_MouseStartPos, m_ScreenLastPosClicDown) < m_ThresholdDistDoubleClic && Time.time - m_LastCliclDownTimer < m_DelayBefore2Clic)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the per-gesture flags every idle frame so a new press starts from a zero acceleration
	/// history and no pending drag cancel.
	/// </summary>
	private void UpdateWaiting(Evt _Evt)
	{
		m_CancelCurrentDrag = false;
		m_AccFrameCount = 0;
		m_AccAverage = 0f;
		m_LAcc.Clear();
		m_IsADoubleClic = false;
		// WaitSpecialMove runs first so two touches, the right mouse button or an arrow key take
		// priority over starting a click.
		if (!WaitSpecialMove(_Evt) && MouseFingerAdv.InputButtonDown())
		{
			// With touch input the position is read here; on desktop UpdateMouse already refreshed
			// it earlier in the same frame.
			if (MouseFinger.m_IsMultiTouch)
			{
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				_Evt.m_MousePos.y = Screen.height - _Evt.m_MousePos.y;
				_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			}
			_Evt.m_MouseStartPos = _Evt.m_MousePos;
			_Evt.m_StartRealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			_Evt.m_Time = Time.time;
			_Evt.m_State = State.AfterClic;
			_Evt.m_Type = Type.ClicDown;
			m_DoEmit = true;
		}
	}

	/// <summary>
	/// While pressed, movement past the threshold is checked before the long-hold timer, so moving
	/// during a long hold still becomes a drag.
	/// </summary>
	private void UpdateAfterClic(Evt _Evt)
	{
		if (!WaitSpecialMove(_Evt))
		{
			if (MouseFingerAdv.InputButtonUp())
			{
				// A LongHold turns into LongClic on release, and no double-click bookkeeping is
				// done for it.
				if (_Evt.m_Type == Type.LongHold)
				{
					_Evt.m_Type = Type.LongClic;
					m_DoEmit = true;
					_Evt.m_State = State.Waiting;
				}
				else if (HasMovedEnough(_Evt))
				{
					m_DoEmit = true;
					_Evt.m_MousePos = MouseFingerAdv.InputPos();
					_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
					_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
					_Evt.m_Type = Type.ClicUp;
					_Evt.m_DragStartTime = Time.time;
					_Evt.m_DragEndTime = Time.time;
					m_IsDragPause = false;
					m_AccAverage = 0f;
					_Evt.m_State = State.Waiting;
				}
				else
				{
					// A plain tap: the double-click test reads the old press data, then this tap
					// becomes the reference for the next one.
					_Evt.m_Time = Time.time;
					_Evt.m_State = State.Waiting;
					_Evt.m_Type = Type.ClicUp;
					m_IsADoubleClic = IsADoubleClic_LL(_Evt);
					m_ScreenLastPosClicDown = _Evt.m_MouseStartPos;
					m_LastCliclDownTimer = Time.time;
					m_DoEmit = true;
				}
			}
			else
			{
				float elapsed = Time.time - _Evt.m_Time;
				if (HasMovedEnough(_Evt))
				{
					m_LAcc.Clear();
					m_IsDragPause = false;
					m_DragDist = 0f;
					_Evt.m_Type = Type.DragStart;
					_Evt.m_DragStartTime = Time.time;
					_Evt.m_State = State.Draging;
					m_DoEmit = true;
				}
				else if (elapsed > m_DelayBeforeLongHold)
				{
					_Evt.m_Type = Type.LongHold;
					_Evt.m_State = State.AfterClic;
					m_DoEmit = true;
				}
			}
		}
	}

	/// <summary>
	/// Only acts while a drag is moving; UpdateDraging reads the flag to end the drag on its next
	/// frame, and UpdateWaiting clears it.
	/// </summary>
	public void CancelDrag()
	{
		if (m_CurrentEvt != null && m_CurrentEvt.m_Type == Type.DragMove)
		{
			m_CancelCurrentDrag = true;
		}
	}

	/// <summary>
	/// Emits every frame while dragging: DragMove while held, DragEnd on the frame of release or
	/// cancel.
	/// </summary>
	private void UpdateDraging(Evt _Evt)
	{
		m_DoEmit = true;
		Vector2 newPos = MouseFingerAdv.InputPos();
		newPos.y = Screen.height - MouseFingerAdv.InputPos().y;
		// On the first drag frame UpdateMouse has already moved m_MousePos to the new point, so
		// the start-to-here distance is added and the next line adds 0; later frames add each
		// segment. From (0,0) to (12,0) then (12,5) gives 12, then 17.
		if (m_DragDist == 0f)
		{
			m_DragDist += Vector2.Distance(_Evt.m_MouseStartPos, newPos);
		}
		m_DragDist += Vector2.Distance(_Evt.m_MousePos, newPos);
		// Updated only after the distance sum, because the sum needs the previous position that
		// UpdateMouse leaves alone during DragMove.
		_Evt.m_MousePos = MouseFingerAdv.InputPos();
		_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
		_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
		_Evt.m_Type = Type.DragMove;
		// Acceleration must come before the average, so the comparison in ComputeAcceleration uses
		// the average of earlier frames only.
		ComputeAcceleration();
		ComputeAccAverage();
		TrackDragPause();
		if (MouseFingerAdv.InputButtonUp() || m_CancelCurrentDrag)
		{
			_Evt.m_Type = Type.DragEnd;
			_Evt.m_DragEndTime = Time.time;
			m_AccAverage = 0f;
			m_IsDragPause = false;
			_Evt.m_State = State.Waiting;
			m_Acceleration = Vector2.zero;
		}
	}

	/// <summary>
	/// Release ends as LongClic; movement past the threshold starts a drag with the same reset as
	/// UpdateAfterClic.
	/// </summary>
	private void UpdateLongClic(Evt _Evt)
	{
		if (MouseFingerAdv.InputButtonUp())
		{
			_Evt.m_Type = Type.LongClic;
			m_DoEmit = true;
			_Evt.m_State = State.Waiting;
		}
		else if (HasMovedEnough(_Evt))
		{
			m_DragDist = 0f;
			_Evt.m_Type = Type.DragStart;
			_Evt.m_DragStartTime = Time.time;
			m_IsDragPause = false;
			m_LAcc.Clear();
			_Evt.m_State = State.Draging;
			m_DoEmit = true;
		}
	}

	/// <summary>
	/// Enters SpecialMove when exactly m_SpecialMoveNbrTouch fingers touch, or on desktop the right
	/// button is held, or any arrow key is down; it records the start position, captures the zoom
	/// base and runs the first UpdateSpecialMove in the same frame.
	/// </summary>
	private bool WaitSpecialMove(Evt _Evt)
	{
		if (MouseFinger.m_IsMultiTouch && m_MouseMulti.m_NbrTouch == m_SpecialMoveNbrTouch)
		{
			_Evt.m_State = State.SpecialMove;
			_Evt.m_Type = Type.SpecialMove;
			m_DoEmit = true;
			if (MouseFinger.m_IsMultiTouch && m_MouseMulti != null)
			{
				_Evt.m_MousePos = m_MouseMulti.GetMousePos();
				_Evt.m_RealPos = m_MouseMulti.GetRealPos();
			}
			else
			{
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
				_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			}
			_Evt.m_MouseStartPos = _Evt.m_MousePos;
			_Evt.m_StartRealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			// Stores the zoom factor that pinch ratios multiply and resets m_LastEvent to the
			// current position so the first Translate moves by zero.
			ZoomStart();
			_Evt.m_Time = Time.time;
			UpdateSpecialMove(_Evt);
			return true;
		}
		if ((!MouseFinger.m_IsMultiTouch && Input.GetMouseButton(1)) || IsMoveControlKeyPressed())
		{
			_Evt.m_State = State.SpecialMove;
			_Evt.m_Type = Type.SpecialMove;
			m_DoEmit = true;
			if (MouseFinger.m_IsMultiTouch && m_MouseMulti != null)
			{
				_Evt.m_MousePos = m_MouseMulti.GetMousePos();
				_Evt.m_RealPos = m_MouseMulti.GetRealPos();
			}
			else
			{
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
				_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			}
			_Evt.m_MouseStartPos = _Evt.m_MousePos;
			_Evt.m_StartRealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			ZoomStart();
			_Evt.m_Time = Time.time;
			UpdateSpecialMove(_Evt);
			return true;
		}
		return false;
	}

	private bool IsMoveControlKeyPressed()
	{
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps panning and zooming while the entering input stays held; when it ends the event
	/// returns to Waiting and emits once.
	/// </summary>
	private void UpdateSpecialMove(Evt _Evt)
	{
		if ((MouseFinger.m_IsMultiTouch && m_MouseMulti.m_NbrTouch == m_SpecialMoveNbrTouch) || (!MouseFinger.m_IsMultiTouch && Input.GetMouseButton(1)))
		{
			if (MouseFinger.m_IsMultiTouch && m_MouseMulti != null)
			{
				_Evt.m_MousePos = m_MouseMulti.GetMousePos();
				_Evt.m_RealPos = m_MouseMulti.GetRealPos();
			}
			else
			{
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
				_Evt.m_RealPos = GUIUtil.AdaptScreenToReal(_Evt.m_MousePos);
			}
			UpdateZoom();
		}
		else if (IsMoveControlKeyPressed() && m_MoveControl)
		{
			// Arrow keys pan at 350 units per second; at a frame time of 0.02 s that is 7 units,
			// and Left raises x so the view moves opposite to the arrow.
			float panSpeed = 350f;
			if (Input.GetKey(KeyCode.LeftArrow))
			{
				GUIUtil.m_ZoomPos.x += Time.deltaTime * panSpeed;
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				GUIUtil.m_ZoomPos.x -= Time.deltaTime * panSpeed;
			}
			if (Input.GetKey(KeyCode.UpArrow))
			{
				GUIUtil.m_ZoomPos.y += Time.deltaTime * panSpeed;
			}
			if (Input.GetKey(KeyCode.DownArrow))
			{
				GUIUtil.m_ZoomPos.y -= Time.deltaTime * panSpeed;
			}
			m_ZoomPosChanged = true;
			LimitZoomPos();
			GUIUtil.m_ZoomFactor = Zoom();
		}
		else
		{
			// An arrow key with m_MoveControl off lands here, so SpecialMove is entered and left
			// in the same frame.
			m_DoEmit = true;
			_Evt.m_State = State.Waiting;
			ZoomEnd();
		}
	}

	/// <summary>
	/// The change flags are cleared first so ZoomFactorHasChanged and ZoomPosHasChanged report only
	/// this frame's changes.
	/// </summary>
	private void UpdateMouse()
	{
		m_ZoomPosChanged = false;
		m_ZoomFactorChanged = false;
		// On desktop the wheel and page keys zoom every frame whatever the gesture state.
		if (!MouseFinger.m_IsMultiTouch)
		{
			GUIUtil.m_ZoomFactor = Zoom();
		}
		if (!MouseFinger.m_IsMultiTouch || (MouseFingerAdv.m_MasterFinger != -1 && MouseFingerAdv.CheckStillTouching(MouseFingerAdv.m_MasterFinger)))
		{
			// The position refresh is skipped during DragMove so UpdateDraging still sees the
			// previous frame's point for its distance sum.
			if (m_CurrentEvt.m_Type != Type.DragMove)
			{
				m_DoEmit = false;
				m_CurrentEvt.m_MousePos = MouseFingerAdv.InputPos();
				m_CurrentEvt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
				m_CurrentEvt.m_RealPos = GUIUtil.AdaptScreenToReal(m_CurrentEvt.m_MousePos);
				m_CurrentEvt.m_RecordTime = Time.time;
			}
		}
		else if (MouseFinger.m_IsMultiTouch)
		{
			m_DoEmit = false;
		}
		switch (m_CurrentEvt.m_State)
		{
		case State.Waiting:
			if (MouseFinger.m_IsMultiTouch)
			{
				MouseFingerAdv.m_MasterFinger = -1;
			}
			UpdateWaiting(m_CurrentEvt);
			break;
		case State.AfterClic:
			UpdateAfterClic(m_CurrentEvt);
			break;
		case State.Draging:
			UpdateDraging(m_CurrentEvt);
			break;
		case State.DuringLongClic:
			UpdateLongClic(m_CurrentEvt);
			break;
		case State.SpecialMove:
			UpdateSpecialMove(m_CurrentEvt);
			break;
		}
	}

	/// <summary>
	/// Order matters: touches update first, then the state machine, then the swipe check, then the
	/// snapshot for next frame's deltas.
	/// </summary>
	private void Update()
	{
		if (MouseFinger.m_IsMultiTouch)
		{
			m_MouseMulti.Update();
		}
		UpdateMouse();
		// Fires each frame the jump count is at least 2, or at least 1 on the DragEnd frame; the
		// next Waiting frame zeroes the count.
		if (m_AccFrameCount >= 2 || (m_AccFrameCount >= 1 && m_CurrentEvt.m_Type == Type.DragEnd))
		{
			if (m_OnSwipe != null)
			{
				m_OnSwipe();
			}
		}
		// This clone is the previous-frame position read by Translate and ComputeAcceleration.
		m_LastEvent = m_CurrentEvt.Clone();
		RegisterTouch(m_LastEvent, m_CurrentEvt);
	}

	private void RegisterTouch(Evt LastEvent, Evt evt)
	{
	}

	/// <summary>
	/// Debug overlay of the event state, drag distance, zoom position and touch data, with a
	/// 60-pixel red square at the pointer.
	/// </summary>
	public void Draw()
	{
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 20f, 300f, 30f)), "CurrentEvt DoEmit: " + m_DoEmit);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 50f, 300f, 30f)), "CurrentEvt State: " + m_CurrentEvt.m_State);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 80f, 300f, 30f)), "CurrentEvt Type: " + m_CurrentEvt.m_Type + " DBC :" + m_IsADoubleClic);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 110f, 300f, 30f)), "CurrentEvt MousePos: " + m_CurrentEvt.m_MousePos);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 140f, 300f, 30f)), "DragDist: " + m_DragDist);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(20f, 170f, 300f, 30f)), "ZoomPos: " + GUIUtil.m_ZoomPos);
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(0f, 200f, 500f, 500f)), m_MouseMulti.ToString());
		GUIUtil.GUIDrawRect(new Rect(m_CurrentEvt.m_MousePos.x - 30f, m_CurrentEvt.m_MousePos.y - 30f, 60f, 60f), Color.red);
		m_MouseMulti.Draw();
	}

	private void ZoomStart()
	{
		m_ZoomStart = GUIUtil.m_ZoomFactor;
		m_LastEvent = m_CurrentEvt.Clone();
	}

	private void ZoomEnd()
	{
	}

	private void UpdateZoom()
	{
		Translate();
		GUIUtil.m_ZoomFactor = Zoom();
	}

	/// <summary>
	/// Clamps the pan around m_ZoomPosInitial by 512 units over the smaller of the initial and
	/// current zoom; at an initial zoom of 1, zoom 2 allows 512 and zoom 0.5 allows 1024.
	/// </summary>
	private void LimitZoomPos()
	{
		float halfWidth = Mathf.Max(512f / m_ZoomFactorInitial, 512f / GUIUtil.m_ZoomFactor);
		float maxX = m_ZoomPosInitial.x + halfWidth;
		float minX = m_ZoomPosInitial.x - halfWidth;
		GUIUtil.m_ZoomPos.x = Mathf.Min(maxX, Mathf.Max(minX, GUIUtil.m_ZoomPos.x));
		// The vertical range follows the aspect ratio; a 1920 by 1080 screen gives 512 * 1080 /
		// 1920 = 288.
		float baseHalfHeight = 512f * Screen.height / Screen.width;
		float halfHeight = Mathf.Max(baseHalfHeight / m_ZoomFactorInitial, baseHalfHeight / GUIUtil.m_ZoomFactor);
		float maxY = m_ZoomPosInitial.y + halfHeight;
		float minY = m_ZoomPosInitial.y - halfHeight;
		GUIUtil.m_ZoomPos.y = Mathf.Min(maxY, Mathf.Max(minY, GUIUtil.m_ZoomPos.y));
	}

	private void Translate()
	{
		if (m_MoveControl)
		{
			// Previous minus current position, so content follows the finger while the view
			// position moves the other way.
			Vector2 delta = m_LastEvent.m_MousePos - m_CurrentEvt.m_MousePos;
			if (delta.magnitude != 0f)
			{
				m_ZoomPosChanged = true;
			}
			// Dividing by the zoom factor keeps panning matched to the finger: a 100-pixel drag at
			// zoom 2 moves the view by 50 before the AdaptScreenToIpad scaling.
			GUIUtil.m_ZoomPos += GUIUtil.AdaptScreenToIpad(delta * (1f / GUIUtil.m_ZoomFactor));
			LimitZoomPos();
		}
	}

	/// <summary>
	/// Returns the new zoom factor without storing it; callers assign it to GUIUtil.m_ZoomFactor,
	/// and this method corrects m_ZoomPos itself.
	/// </summary>
	private float Zoom()
	{
		if (m_ZoomControl)
		{
			float factor = 0f;
			Vector2 oldOffset = Vector2.zero;
			Vector2 newOffset = Vector2.zero;
			bool isKeyZoom = false;
			if (MouseFinger.m_IsMultiTouch && m_MouseMulti != null)
			{
				bool isTouchMissing = false;
				if (m_MouseMulti.m_LTouch.Count <= 1)
				{
					BugFix.ReportOnce("ZoomNRE m_MouseMulti.m_LTouch.Count issue", "m_MouseMulti.m_LTouch has less than 2 elements");
					isTouchMissing = true;
				}
				if (m_MouseMulti.m_LTouch[0] == null)
				{
					BugFix.ReportOnce("ZoomNRE m_MouseMulti.m_LTouch[0] null", "m_MouseMulti.m_LTouch[0] is null");
					isTouchMissing = true;
				}
				if (m_MouseMulti.m_LTouch[1] == null)
				{
					BugFix.ReportOnce("ZoomNRE m_MouseMulti.m_LTouch[1] null", "m_MouseMulti.m_LTouch[1] is null");
					isTouchMissing = true;
				}
				if (m_MouseMulti.m_LTouch[0].m_CurrentEvt == null)
				{
					BugFix.ReportOnce("ZoomNRE m_MouseMulti.m_LTouch[0].m_CurrentEvt null", "m_MouseMulti.m_LTouch[0].m_CurrentEvt is null");
					isTouchMissing = true;
				}
				if (m_MouseMulti.m_LTouch[1].m_CurrentEvt == null)
				{
					BugFix.ReportOnce("ZoomNRE m_MouseMulti.m_LTouch[1].m_CurrentEvt null", "m_MouseMulti.m_LTouch[1].m_CurrentEvt is null");
					isTouchMissing = true;
				}
				if (!isTouchMissing)
				{
					// Pinch ratio is current finger spacing over starting spacing; from 200 to 300
					// pixels apart with a base of 1.0 gives 1.5.
					float pinchRatio = (m_MouseMulti.m_LTouch[0].m_CurrentEvt.m_MousePos - m_MouseMulti.m_LTouch[1].m_CurrentEvt.m_MousePos).magnitude / (m_MouseMulti.m_LTouch[0].m_CurrentEvt.m_MouseStartPos - m_MouseMulti.m_LTouch[1].m_CurrentEvt.m_MouseStartPos).magnitude;
					factor = m_ZoomStart * pinchRatio;
				}
			}
			else if (!MouseFinger.m_IsMultiTouch)
			{
				// Wheel input scales by 0.2, and holding PageUp or PageDown changes the factor by
				// 1 per second.
				factor = GUIUtil.m_ZoomFactor + Input.GetAxis("Mouse ScrollWheel") * m_WheelSensitivity;
				if (Input.GetKey(KeyCode.PageUp))
				{
					factor += Time.deltaTime;
					isKeyZoom = true;
				}
				else if (Input.GetKey(KeyCode.PageDown))
				{
					factor -= Time.deltaTime;
					isKeyZoom = true;
				}
			}
			// Clamped to 0.2 to 5 times m_ZoomFactorInitial.
			factor = Mathf.Min(factor, m_ZoomFactorInitial * m_ZoomMax);
			factor = Mathf.Max(factor, m_ZoomFactorInitial * m_ZoomMin);
			if (factor != GUIUtil.m_ZoomFactor)
			{
				m_ZoomFactorChanged = true;
				// The real point under the pivot is measured before and after the change, and the
				// position moves by the difference so that point stays fixed on screen; key zoom
				// pivots on the screen centre.
				Vector2 pivot = isKeyZoom ? new Vector2(Screen.width / 2f, Screen.height / 2f) : m_CurrentEvt.m_MousePos;
				oldOffset = GUIUtil.AdaptScreenToReal_LL(pivot, new Vector2(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor), GUIUtil.m_ZoomPos, new Vector2(Screen.width / 2f, Screen.height / 2f)) - GUIUtil.m_ZoomPos;
				newOffset = GUIUtil.AdaptScreenToReal_LL(pivot, new Vector2(factor, factor), GUIUtil.m_ZoomPos, new Vector2(Screen.width / 2f, Screen.height / 2f)) - GUIUtil.m_ZoomPos;
				GUIUtil.m_ZoomPos += oldOffset - newOffset;
				LimitZoomPos();
			}
			return factor;
		}
		return GUIUtil.m_ZoomFactor;
	}

	/// <summary>
	/// True only during the frame in which Zoom changed the factor, since UpdateMouse clears it
	/// each frame.
	/// </summary>
	public static bool ZoomFactorHasChanged()
	{
		return m_ZoomFactorChanged;
	}

	public static bool ZoomPosHasChanged()
	{
		return m_ZoomPosChanged;
	}

	/// <summary>
	/// Step is this frame's displacement in GUIUtil.AdaptRealToStd units times deltaTime * 100;
	/// moving 20 units at 0.016 s gives 32.
	/// </summary>
	private void ComputeAcceleration()
	{
		Vector2 step = (GUIUtil.AdaptRealToStd(m_CurrentEvt.m_RealPos) - GUIUtil.AdaptRealToStd(m_LastEvent.m_RealPos)) * (Time.deltaTime * 100f);
		m_LAcc.Add(step);
		// A step at least 6 times the earlier average counts as a jump; as UpdateWaiting zeroes
		// the average, the first drag frame always counts.
		if (step.magnitude >= m_AccAverage * 6f)
		{
			// The count resets only after two jumps and once a step falls below the average
			// divided by 2.5.
			m_AccFrameCount++;
		}
		else if (m_AccFrameCount > 1 && step.magnitude < m_AccAverage / 2.5f)
		{
			m_AccFrameCount = 0;
		}
		m_Acceleration = step;
	}

	public void AddSwipeFunc(SwipeFunc _func)
	{
		this.m_OnSwipe += _func;
	}

	/// <summary>
	/// Removes every subscriber, not only those added through AddSwipeFunc.
	/// </summary>
	public void ClearSwipeFunc()
	{
		this.m_OnSwipe = null;
	}

	/// <summary>
	/// Two consecutive frames with a step of 3 or less mark a pause and clear the history and jump
	/// count, so a swipe must be fast again after stopping.
	/// </summary>
	private void TrackDragPause()
	{
		if (m_Acceleration.magnitude <= 3f)
		{
			m_DragPauseFrameCount++;
			if (m_DragPauseFrameCount > 1)
			{
				m_AccFrameCount = 0;
				m_IsDragPause = true;
				m_LAcc.Clear();
			}
		}
		else
		{
			m_DragPauseFrameCount = 0;
			m_IsDragPause = false;
		}
	}

	public bool IsDragPause()
	{
		return m_IsDragPause;
	}

	/// <summary>
	/// Mean step magnitude, 0 when empty; steps of 4 and 8 give 6.
	/// </summary>
	private void ComputeAccAverage()
	{
		m_AccAverage = 0f;
		if (m_LAcc.Count > 0)
		{
			for (int i = 0; i < m_LAcc.Count; i++)
			{
				m_AccAverage += m_LAcc[i].magnitude;
			}
			m_AccAverage /= m_LAcc.Count;
		}
		else
		{
			m_AccAverage = 0f;
		}
	}

	public float GetAccAverage()
	{
		return m_AccAverage;
	}

	/// <summary>
	/// Distance from the gesture start to the current point in real units; the other getters give
	/// the same in screen or AdaptScreenToIpad units, or per axis.
	/// </summary>
	public float GetRealMagnitude()
	{
		return Vector2.Distance(m_CurrentEvt.m_RealPos, m_CurrentEvt.m_StartRealPos);
	}

	public float GetScreenMagnitude()
	{
		return Vector2.Distance(m_CurrentEvt.m_MousePos, m_CurrentEvt.m_MouseStartPos);
	}

	public float GetStandardMagnitude()
	{
		return Vector2.Distance(GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MousePos), GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MouseStartPos));
	}

	public float GetRealXMagnitude()
	{
		return Mathf.Abs(m_CurrentEvt.m_RealPos.x - m_CurrentEvt.m_StartRealPos.x);
	}

	public float GetScreenXMagnitude()
	{
		return Mathf.Abs(m_CurrentEvt.m_MousePos.x - m_CurrentEvt.m_MouseStartPos.x);
	}

	public float GetStandardXMagnitude()
	{
		return Mathf.Abs(GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MousePos).x - GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MouseStartPos).x);
	}

	public float GetRealYMagnitude()
	{
		return Mathf.Abs(m_CurrentEvt.m_RealPos.y - m_CurrentEvt.m_StartRealPos.y);
	}

	public float GetScreenYMagnitude()
	{
		return Mathf.Abs(m_CurrentEvt.m_MousePos.y - m_CurrentEvt.m_MouseStartPos.y);
	}

	public float GetStandardYMagnitude()
	{
		return Mathf.Abs(GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MousePos).y - GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MouseStartPos).y);
	}
}
