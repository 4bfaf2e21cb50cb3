/*
 * Turns mouse and touch gestures into geometry elements (points, segments, half-lines, lines,
 * circles) and passes each one to a per-mode delegate that adds, selects or erases it. Update
 * reads the current mouse event each frame and routes it to Clic or to the drag handlers.
 * DragStart snaps a first anchor, DragMove records the path, snaps a second anchor and recomputes
 * the predicted element type and feedback colour, and DragEnd builds the element through
 * ComputeLine2 and resets the state. The anchors, the recorded path m_LPos, the temporary circle
 * and its timer are shared state that SetAnchor1, SetAnchor2 and DragEnd keep consistent. Draw
 * renders the trail cameras and places the feedback ribbon from that same state, and TrackSwipe,
 * registered as a swipe handler, can end a drag early as a half-line or a circle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputRuleMgr
{

	#region members
	/// <summary>
	/// Element kind the drag feedback currently predicts. ComputeLine2 builds the matching element
	/// and builds nothing for None; ActiveRulesContainsFeedBack matches the enum name as text
	/// against the active tool names.
	/// </summary>
	public enum ElementType
	{
		None,
		Segment,
		Half,
		Line,
		Circle
	}

	/// <summary>
	/// Picks which handler SetFuncMode installs in m_ModeFunc: AddElt, the snap manager's
	/// SelectElt, or RemoveElt.
	/// </summary>
	public enum Mode
	{
		Draw,
		Select,
		Rubber
	}

	public ElementType m_EltT;
	public Mode m_Mode;

	/// <summary>
	/// Orientation flag, set either from the sign of a signed angle or from IsForward. It is
	/// static, so every instance shares it.
	/// </summary>
	public static bool m_Forward = false;

	public Vector3 m_Pos3D = Vector3.zero;
	/// <summary>
	/// Receives every element built from a click or drag. SetFuncMode nulls it before assigning, so
	/// it holds one handler at a time.
	/// </summary>
	public event Func m_ModeFunc;
	LvInst m_LvInst;

	public SwipeTrail m_SwipeTrail;

	public MouseUtil m_Mouse;
	/// <summary>
	/// Static, so every instance shares them; the constructor reuses existing clones found by name,
	/// and Kill destroys them.
	/// </summary>
	public static Camera m_Cam, m_CamTuto;
	/// <summary>
	/// Base snap radius before zoom scaling; see GetSnapDistReal.
	/// </summary>
	float SnapPntDist = 30;
	public EltBase m_SelectedElt = null;

	public ButtonValue<Mode> m_BtMode;

	public bool m_IsActive = true;

	public bool m_IsDraging = false;

	SkinLineFeeCochette m_SkinFC;

	/// <summary>
	/// DragEnd fills this with anchor 1 and then anchor 2 before the mode delegate runs; the
	/// circle, line, half-line and segment rules in AddElt read their inputs from it, not from the
	/// element passed in.
	/// </summary>
	List<EltBase> m_LAnchorElt;

	EltPoint m_PtAnchor_1 = null;
	EltPoint m_PtAnchor_2 = null;
	/// <summary>
	/// Remembers the last point stoned as second anchor, so SetAnchor2 can clear that highlight on
	/// the next change.
	/// </summary>
	EltPoint m_PtAnchor_2Prec = null;

	/// <summary>
	/// Drag path in real coordinates. DragStart makes entry 0 the press position, which
	/// ComputeDragLine and TrackSwipe compare against anchor 1.
	/// </summary>
	List<Vector2> m_LPos = new List<Vector2>();

	bool m_EltIsValid = false;
	bool m_ForwardCircleDetected = false;

	/// <summary>
	/// Time of the last second-anchor change. Circle feedback is allowed only once m_CircleDelay
	/// seconds have passed since then.
	/// </summary>
	float m_CircleTimer = 0;
	Color m_FeedCol = Color.black;
	public float m_CircleDelay = 0.025f;

	/// <summary>
	/// Candidate circle centred on anchor 1 and passing through anchor 2. ComputeFeedBack or
	/// TrackSwipe creates it; SetAnchor2 and DragEnd drop it.
	/// </summary>
	EltCircle m_CircleTemp = null;

	EltBase m_EltFeedBack = null;

	/// <summary>
	/// Copied from GUIUtil on each active Update; scales the snap radius and the swipe and search
	/// thresholds.
	/// </summary>
	public float m_Zoom = 1;

	public delegate void Func(EltBase _elt);

	#endregion members
	#region LifeCycle

	/// <summary>
	/// Finds or creates the two trail cameras and builds the mode button. It then picks the
	/// starting mode (Select in the editor, Draw otherwise), builds the feedback ribbon, and
	/// subscribes TrackSwipe to swipes.
	/// </summary>
	public InputRuleMgr(LvInst _lvinst)
	{

		// Creation de la cam'e
		if (GameObject.Find("CamTrail(Clone)") == null)
		{
			GameObject _GameObj = Resources.Load("Prefabs/CamTrail") as GameObject;
			m_Cam = ((GameObject)GameObject.Instantiate(_GameObj, new Vector3(0, 0, -10), Quaternion.identity)).GetComponent<Camera>();
			m_Cam.gameObject.SetActive(false);
		}
		else
		{
			m_Cam = GameObject.Find("CamTrail(Clone)").GetComponent<Camera>();
		}

		if (GameObject.Find("CamTrailTuto(Clone)") == null)
		{
			GameObject _GameObj = Resources.Load("Prefabs/CamTrailTuto") as GameObject;
			m_CamTuto = ((GameObject)GameObject.Instantiate(_GameObj, new Vector3(0, 0, -10), Quaternion.identity)).GetComponent<Camera>();
			m_CamTuto.gameObject.SetActive(false);
		}
		else
		{
			m_CamTuto = GameObject.Find("CamTrailTuto(Clone)").GetComponent<Camera>();
		}


		m_LvInst = _lvinst;
		m_Mouse = m_LvInst.m_MouseUtil;

		//button mode

		m_BtMode = new ButtonValue<Mode>(Mode.Draw, "BtMode", new Vector2(1, .7f), new Vector2(150, 40), true);
		m_BtMode.PixelInset += new Vector2(-75, 75);
		// On button release the mode follows whatever value the button now shows.
		m_BtMode.InputUp += () => { SetFuncMode(m_BtMode.GetValue()); };


		// Only in the editor is the mode button draggable and registered with ButtonMgr.
		if (m_LvInst.m_Mode == LvInst.Mode.Editor)
		{
			SetFuncMode(Mode.Select);

			Button.SetDragable(m_BtMode, true, true);

			MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtMode);
		}
		else
		{
			SetFuncMode(Mode.Draw);
		}


		//FC
		m_SkinFC = new SkinLineFeeCochette();

		ShapeMgr.Inst.CreateRibbonMeshFromSkin(m_SkinFC);

		m_LAnchorElt = new List<EltBase>();
		// Handlers added by earlier setup are cleared before TrackSwipe is subscribed.
		MouseUtil.Inst.ClearSwipeFunc();
		MouseUtil.Inst.m_OnSwipe += TrackSwipe;

		m_SwipeTrail = new SwipeTrail();
	}

    #endregion LifeCycle
    #region AddRemoveEltFunc

    /// <summary>
    /// Called when click on button draw mode
    /// </summary>
    /// <param name="_elt"></param>
    void AddElt(EltBase _elt)
	{
		// Picks a rule by the runtime type of the element. Circle, line, half-line and segment
		// rules read anchors from m_LAnchorElt, while the point rule receives the element itself.
		// Only the segment branch also requires the "Segment" tool to be active.
		RlBase _rule = null;
		bool _done = false;
		if (_elt is EltCircle)
		{
			_rule = m_LvInst.m_RlMgr.GetRuleByName("RlCircle");
			_done = _rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, m_LAnchorElt);
		}
		else if (_elt is EltPoint)
		{
			_rule = m_LvInst.m_RlMgr.GetRuleByName("RlPoint");
			_done = _rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, _elt);
		}
		else if (_elt is EltLine)
		{
			_rule = m_LvInst.m_RlMgr.GetRuleByName("RlLine");
			_done = _rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, m_LAnchorElt);
		}
		else if (_elt is EltLineHalf)
		{
			_rule = m_LvInst.m_RlMgr.GetRuleByName("RlLineHalf");
			_done = _rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, m_LAnchorElt);
		}
		else if (_elt is EltLineSegment &&
					 LvInst.m_Inst.m_Pto.m_LActiveTool.Contains("Segment"))
		{
			_rule = m_LvInst.m_RlMgr.GetRuleByName("RlLineSegment");
			_done = _rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, m_LAnchorElt);
		}
	}

	/// <summary>
	/// Called when click on rubber mode
	/// </summary>
	/// <param name="_elt"></param>
	void RemoveElt(EltBase _elt)
	{
		// A new eraser rule is created on each call and applied to the clicked or built element.
		RlEraser _rule = new RlEraser();
		_rule.ExecuteRule(m_LvInst.m_ELtGraphMgr, _elt);
	}

	public void SetFuncMode(Mode _mode)
	{
		m_Mode = _mode;

		// The button's value changes only through clicks, so simulated clicks step it until it
		// shows the requested mode. This keeps the button and m_Mode in agreement.
		while (m_BtMode.GetValue() != m_Mode)
        {
			m_BtMode.SimulClickedUp();
        }
        
		switch (_mode)
		{
			case Mode.Draw:
				// Setting null first drops the previous handler, so the event never accumulates
				// handlers across mode changes.
				m_ModeFunc = null;
				m_ModeFunc = AddElt;
				SkinMgr.Inst.SetEditorDisplayMode(SkinMgr.EditorDisplayMode.Draw);
				break;

			case Mode.Select:
				m_ModeFunc = null;
				m_ModeFunc = m_LvInst.m_SnapMgr.SelectElt;
				SkinMgr.Inst.SetEditorDisplayMode(SkinMgr.EditorDisplayMode.Normal);
				break;

			case Mode.Rubber:
				m_ModeFunc = null;
				m_ModeFunc = RemoveElt;
				SkinMgr.Inst.SetEditorDisplayMode(SkinMgr.EditorDisplayMode.Rubber);
				break;

			default:
				SkinMgr.Inst.SetEditorDisplayMode(SkinMgr.EditorDisplayMode.Normal);
				break;
		}
	}
    #endregion AddRemoveEltFunc

    #region Does
    public void Update()
	{
		// While inactive, the whole frame is skipped, including the zoom refresh.
		if (!m_IsActive)
			return;
		m_Zoom = GUIUtil.m_ZoomFactor;
		// Only events flagged for emission this frame are handled, and only when ButtonMgr.Pok
		// returns false for the press start position.
		if (m_Mouse.m_DoEmit && !MonoSingleton<ButtonMgr>.Instance.Pok(m_Mouse.m_CurrentEvt.m_MouseStartPos))
		{
			switch (m_Mouse.m_CurrentEvt.m_Type)
			{
				case MouseUtil.Type.ClicUp:
					Clic(m_Mouse.m_CurrentEvt); break;

				case MouseUtil.Type.DragStart:
				case MouseUtil.Type.LongHold:
					// Drag start and long hold both reset the predicted type to None before a new
					// drag begins.
					m_EltT = ElementType.None; DragStart(m_Mouse.m_CurrentEvt); break;

				case MouseUtil.Type.DragMove:
					if (m_IsDraging)
						DragMove(m_Mouse.m_CurrentEvt);
					break;

				case MouseUtil.Type.DragEnd:
				case MouseUtil.Type.LongClic:
					if (m_IsDraging)
					{
						// SegOnDragEnd runs first so that a second anchor found by its angle
						// search is already set when DragEnd collects the anchors.
						SegOnDragEnd();
						DragEnd(m_Mouse.m_CurrentEvt);
					}
					break;

				default: break;
			}
		}
	}

	/// <summary>
	/// True once the circle delay has elapsed since anchor 2 last changed and the cursor lies
	/// within half the radius of the point that m_CircleTemp.Snap returns for it. For example, with
	/// radius 100, a cursor 40 units from that point qualifies.
	/// </summary>
	public bool TryDrawingCircle()
	{
		bool _ItsTime;
		bool _TempNotNull;
		bool _Loc1;
		_ItsTime = (Time.time - m_CircleTimer) > m_CircleDelay;
		_TempNotNull = m_CircleTemp != null;
		_Loc1 = _TempNotNull && Vector2.Distance(m_CircleTemp.Snap(MouseUtil.Inst.m_CurrentEvt.m_RealPos),
													MouseUtil.Inst.m_CurrentEvt.m_RealPos) < m_CircleTemp.m_Radius / 2;
		// timer OK AND radius temp elt not null
		// AND  pointer on the circle
		if (_ItsTime && _Loc1)
			return true;
		else
			return false;
	}
	/// <summary>
	/// Returns true when ComputeFeedBack should skip its line and half-line logic because a circle
	/// gesture is in progress. It predicts Segment until the cursor has swept more than 12 degrees
	/// around the centre, and Circle after that.
	/// </summary>
	private bool DragMoveTryCircle()
	{
        if (TryDrawingCircle())
        {
			// set state
			m_EltT = ElementType.Segment;
			m_FeedCol = Color.green;
			//check angle between first pt on circle and cursor more than 12°
			    // true: eltfeedback circle
			float _angleStart = Vector2.Angle(m_CircleTemp.m_FirstPntOnCircle - m_CircleTemp.m_Center,
												MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_CircleTemp.m_Center);
			if (_angleStart > 12)
			{
				// check forward and backward and start angle
				if (!m_ForwardCircleDetected)
				{
					m_Forward = MathUtil.GetAngle(m_CircleTemp.m_FirstPntOnCircle - m_CircleTemp.m_Center,
													MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_CircleTemp.m_Center,
													gorde: true) > 0;
					m_ForwardCircleDetected = true;
				}
				m_EltT = ElementType.Circle;
			}
			else m_ForwardCircleDetected = false;

			//check point under cursor (for angle)
			// if snap :
			EltPoint _snap = m_LvInst.m_SnapMgr.GetSnapPoint(
			MouseUtil.Inst.m_CurrentEvt.m_RealPos, GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
			// Pausing over a snap point other than anchor 2 retargets anchor 2. That also drops
			// the temporary circle, so false is returned and normal feedback resumes.
			if (MouseUtil.Inst.IsDragPause() && _snap != null && _snap != m_PtAnchor_2)
			{
				//anchor2 = snap
				SetAnchor2(_snap);
				return false;
			}
			return true;
		}
		return false;
	}
	void ComputeFeedBack()
	{
		// change feedback state => color
		m_FeedCol = Color.black;

		// if dragging
		if (m_IsDraging && !DragMoveTryCircle() && m_PtAnchor_1 != null)
		{
			EltPoint _Temp = null;
			Vector2 _Center = m_PtAnchor_1.m_Pos;
			Vector2 _Fic = MouseUtil.Inst.m_CurrentEvt.m_RealPos;
			Vector2 _Ic = _Fic;
			// Walks one unit per step from the cursor toward anchor 1 until a snap point is found.
			// It may stop at anchor 1 itself when nothing lies in between.
			while (_Temp == null)
			{
				_Ic += (_Center - _Fic).normalized;
				_Temp = m_LvInst.m_SnapMgr.GetSnapPoint(_Ic, GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
			}
			// method that return true if it's suppose to be a line
			if (!ComputeDragLine(_Temp))
			{
				// Without a second anchor, the found point becomes anchor 2 as a half-line when
				// the cursor is more than 2/5 of the anchor-1-to-point distance past it. Example:
				// anchor 1 at (0,0) and point at (100,0) give a tolerance of 40, so a cursor at
				// (150,0) predicts Half and one at (120,0) predicts Segment.
				if (m_PtAnchor_2 == null)
				{
					m_CircleTimer = Time.time;
					float _SnapTolerance = Vector2.Distance(m_PtAnchor_1.m_Pos, _Temp.m_Pos) / 2.5f;
					float _distance = Vector2.Distance(
						MouseUtil.Inst.m_CurrentEvt.m_RealPos, _Temp.m_Pos);
					if (_Temp != m_PtAnchor_1 &&
						_distance > _SnapTolerance)
					{
						m_EltT = ElementType.Half;
						// Feed color is green 
						m_FeedCol = Color.green;
						SetAnchor2(_Temp);
					}
					else
						//else eltfeed == segment
						m_EltT = ElementType.Segment;
				}
				else if (m_PtAnchor_2 != null)
				{
					EltPoint _ptSnapUnderCursor;
					// snap cursor?
					if ((_ptSnapUnderCursor =
							m_LvInst.m_SnapMgr.GetSnapPoint(
								_Fic,
								GetSnapDistReal(),
								SnapMgr.AcceptSnap.NoTarget)) != null)
					{
						// if circle's time has arrived AND circle elt is active
						if (Time.time - m_CircleTimer > m_CircleDelay &&
							LvInst.m_Inst.m_Pto.m_LActiveTool.Contains("Circle"))
						{
							//feed elt = segment
							m_EltT = ElementType.Segment;
							// if no circle yet
							if (m_CircleTemp == null)
							{
								//create temp circle
								m_CircleTemp = new EltCircle(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);

							}
						}
						else
						{
							// feed elt = segment
							m_EltT = ElementType.Segment;
						}

						// feed color is green
						m_FeedCol = Color.green;
					}

					// if mouse cursor isn't a snap point and is far enough from the second anchor
					// feed elt = half type
					float _SnapTolerance2 = Vector2.Distance(
											   m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos) / 2.5f;
					float _distance2 = Vector2.Distance(
						MouseUtil.Inst.m_CurrentEvt.m_RealPos, m_PtAnchor_2.m_Pos);

					// The walk reaching anchor 1 means no point lies between the cursor and anchor
					// 1, so anchor 2 is released.
					if (_Temp == m_PtAnchor_1)
					{
						SetAnchor2(null);
						m_EltT = ElementType.Segment;
					}
					else if (_ptSnapUnderCursor == null && _distance2 > _SnapTolerance2)
					{
						// we get a line type for element feedback
						m_EltIsValid = true;
						m_EltT = ElementType.Half;
						// valid color is green
						m_FeedCol = Color.green;
						//anchor 2 = painted point
						if (_Temp != m_PtAnchor_2)
						{
							SetAnchor2(_Temp);
						}
					}
				}
			}

		}

        // Validity comes solely from the colour and overwrites the value set earlier in this call.
        m_EltIsValid = m_FeedCol == Color.green;


		// set valid state on the feedback skin
		m_SkinFC.SetStateValid(m_EltIsValid);


		// no active rule for the feedback type, fall back to segment
		if (!ActiveRulesContainsFeedBack(m_EltT.ToString()))
		{
			m_EltT = ElementType.Segment;
		}

	}

    /// <summary>
    /// True when any active tool name contains _v as a substring. The loop does not stop early, but
    /// the result is the same.
    /// </summary>
    private bool ActiveRulesContainsFeedBack(string _v)
	{
		bool result = false;
        foreach (var s in LvInst.m_Inst.m_Pto.m_LActiveTool)
        {
			if (s.Contains(_v))
            {
				result = true;
            }

        }
		return result;
    }

    /// <summary>
    /// compute verifications and feedback color
    /// </summary>
    /// <param name="_temp"></param>
    /// <returns></returns>
    private bool ComputeDragLine(EltPoint _temp)
	{
		// Predicts a full line when the press started more than 1.5 snap radii from anchor 1, so
		// anchor 1 was only picked up during the move. At zoom 1 that means more than 45 units.
		// The point-drawing cases in ComputeFeedBack are skipped because it returns true.
		bool _IsIt = Vector2.Distance(m_PtAnchor_1.m_Pos, m_LPos[0]) > GetSnapDistReal() * 1.5f;
		if (_IsIt)
		{
			m_EltT = ElementType.Line;
			if (_temp != m_PtAnchor_1)
			{
				m_FeedCol = Color.green;
				SetAnchor2(_temp);
			}
			else
			{
				m_FeedCol = Color.black;
				SetAnchor2(null);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the point list for the predicted type. No enum name contains another, so at most one
	/// branch runs. The Segment, Half and Line branches need both anchors set, and the Circle
	/// branch needs m_CircleTemp.
	/// </summary>
	public List<Vector2> GetShapeFeedBack()
	{
		EltBase _elt = null;
		List<Vector2> _l = new List<Vector2>();
		if (m_EltT.ToString().Contains(ElementType.Segment.ToString()))
		{
			_elt = EltFactory.Create("EltLineSegment");
			((EltLineBase)_elt).m_P1 = m_PtAnchor_1.m_Pos;
			((EltLineBase)_elt).m_P2 = m_PtAnchor_2.m_Pos;
			_l.AddRange(_elt.GetPntShape());
		}

		if (m_EltT.ToString().Contains(ElementType.Half.ToString()))
		{
			_elt = EltFactory.Create("EltLineHalf");
			((EltLineBase)_elt).m_P1 = m_PtAnchor_1.m_Pos;
			((EltLineBase)_elt).m_P2 = m_PtAnchor_2.m_Pos + (m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos);
			_l.AddRange(_elt.GetPntShape());
		}

		if (m_EltT.ToString().Contains(ElementType.Line.ToString()))
		{
			_elt = EltFactory.Create("EltLine");
			((EltLineBase)_elt).m_P1 = m_PtAnchor_1.m_Pos;
			((EltLineBase)_elt).m_P2 = m_PtAnchor_2.m_Pos;
			_l.AddRange(_elt.GetPntShape());
		}
		// A circle yields a radius segment plus the circle through the first point on the
		// temporary circle. The temporary circle is dropped afterwards.
		if (m_EltT.ToString().Contains(ElementType.Circle.ToString()))
		{
			_elt = EltFactory.Create("EltLineSegment");
			((EltLineBase)_elt).m_P1 = m_PtAnchor_1.m_Pos;
			((EltLineBase)_elt).m_P2 = m_CircleTemp.m_FirstPntOnCircle;
			_l.AddRange(_elt.GetPntShape());

			CleanLPos();

			_elt = new EltCircle(m_PtAnchor_1.m_Pos, m_CircleTemp.m_FirstPntOnCircle);
			_l.AddRange(_elt.GetPntShape());

			m_CircleTemp = null;

		}
		return _l;
	}
	#endregion Does
	#region Draw

	/// <summary>
	/// Render cameras, draw the drag feedback
	/// </summary>
	public void Draw()
	{
        // Renders the two trail cameras manually on each call and shows the feedback ribbon only
        // while dragging.
        if (!m_IsActive)
        {
			return;
        }

        m_Cam.Render();
		m_CamTuto.Render();
		
		m_SkinFC.SetVisible(false);
		if (m_IsDraging)
		{
			// position of anchors. recovery of Mouse position instead null 
			Vector2 _pt1 = m_PtAnchor_1 == null ? MouseUtil.Inst.m_CurrentEvt.m_RealPos : m_PtAnchor_1.m_Pos;
			Vector2 _pt2 = m_PtAnchor_2 == null ? MouseUtil.Inst.m_CurrentEvt.m_RealPos : m_PtAnchor_2.m_Pos;
			m_SkinFC.SetVisible(true);
			// element type
			switch (m_EltT)
			{

				// possibility of type none when user click and realease mouse at the same place
				// so segment from A to A
				case InputRuleMgr.ElementType.None:
					break;

				// if drawing element segmrnt or none, display segment next to pointer
				case InputRuleMgr.ElementType.Segment:
					m_SkinFC.SetPoints(_pt1, _pt2);
					// if time ok and circle temp
					if (Time.time - m_CircleTimer > m_CircleDelay && m_CircleTemp != null)
					{
						if (m_CircleTemp != null)
							DrawCirclePointi
			(m_CircleTemp.m_Center, m_CircleTemp.m_FirstPntOnCircle);
					}
					break;


				// if drawing half an element, display segment next to pointer
				case InputRuleMgr.ElementType.Half:
					// Extends from pt2 along the pt1-to-pt2 direction by the cursor's distance
					// from pt2. Example: pt1 (0,0), pt2 (10,0) and a cursor at (10,5) give an end
					// point of (15,0).
					m_SkinFC.SetPoints(_pt1,
									_pt2 + (_pt2 - _pt1).normalized * Vector2.Distance(_pt2, MouseUtil.Inst.m_CurrentEvt.m_RealPos));
					break;

				// idem but for line element
				case InputRuleMgr.ElementType.Line:
					// Shown only when the cursor is more than 30 units from pt1. The back end
					// reaches 100 anchor vectors behind pt1, so it reads as an unbounded line.
					if (Vector2.Distance(_pt1, MouseUtil.Inst.m_CurrentEvt.m_RealPos) > 30)
					{
						m_SkinFC.SetPoints(_pt1 - (_pt2 - _pt1) * 100,
										_pt2 + (_pt2 - _pt1).normalized * Vector2.Distance(_pt2, MouseUtil.Inst.m_CurrentEvt.m_RealPos));
					}
					break;

				// drawing circle = segment display with 2 points
				// segment from first point to other one, directed by mouse
				case InputRuleMgr.ElementType.Circle:
					// This case relies on m_CircleTemp being set when Circle was predicted.
					m_SkinFC.SetPointsFromCircle(_pt1, m_CircleTemp.m_FirstPntOnCircle);
					break;
			}
		}
	}

	// draw points along the arc around the first point on circle
	public void DrawCirclePointi(Vector2 _pt1, Vector2 _pt2)
	{
		// compute angle between 2 points on climbing segment circle
		float _Angle = MathUtil.GetAngle(new Vector2(1, 0), _pt2 - _pt1, gorde: true);
		float _Dist = (_pt2 - _pt1).magnitude;
		for (int i = 0; i < 5; i++)
        {
			Vector2 _elt = _pt1;
			//x
			_elt.x += Mathf.Cos((_Angle + i * 8) * Mathf.PI / 180) * _Dist;
			// y
			_elt.y += Mathf.Sin((_Angle + i * 8) * Mathf.PI / 180) * _Dist;
			// draw pnt the element form the cursor

			DrawMgr.DrawPnt(GUIUtil.AdaptRealToStd(_elt), 8 - i, Color.black, DrawMgr.AdaptMode.AdaptWidth);
		}

		for (int i = 0; i < 5; i++)
        {
			Vector2 _elt = _pt1;
			//x
			_elt.x += Mathf.Cos((_Angle - i * 8) * Mathf.PI / 180) * _Dist;
			_elt.y += Mathf.Sin((_Angle - i * 8) * Mathf.PI / 180) * _Dist;
			DrawMgr.DrawPnt(GUIUtil.AdaptRealToStd(_elt), 8 - i, Color.black, DrawMgr.AdaptMode.AdaptWidth);
		}
	}
	#endregion Draw

	#region Clic_Drag

	// called from Update(), when mouse clic up
	public void Clic(MouseUtil.Evt _evt)
	{
		// With the Point tool in Draw mode, tapping within 1.33 snap radii of any point toggles
		// its minimized state and plays a zoom action. Otherwise a new point is created at the
		// press position. Either way, the point then goes to the mode delegate.
		if (m_LvInst.m_Pto.m_LActiveTool.Contains("Point"))
		{
			EltPoint _pt = null;
			if (m_Mode == Mode.Draw)
			{
				if ((_pt = LvInst.m_Inst.m_SnapMgr.GetSnapPoint(_evt.m_StartRealPos,
					GetSnapDistReal() * 1.33f, SnapMgr.AcceptSnap.All)) == null)
				{
					_pt = new EltPoint(_evt.m_StartRealPos);
					_pt.SetMinimized(false);
				}
				else
				{
					_pt.SetMinimized(!_pt.IsMinimized());
					LvInst.m_Inst.m_ActMgr.Add(new ActionPointZoom(_pt, ActionPointZoom.FxType.Creation));
				}
			}
			else
			{
				// Select and Rubber modes only pick an existing point within a tighter 0.66 snap
				// radii.
				_pt = m_LvInst.m_SnapMgr.GetSnapPoint(_evt.m_StartRealPos, GetSnapDistReal() * 0.66f,
														SnapMgr.AcceptSnap.NoTarget);
			}
			if (m_ModeFunc != null && _pt != null)
				m_ModeFunc(_pt);
		}
		else
		{
			EltPoint _pt = null;
			// Without the Point tool, a tap can only toggle an existing point and never reaches
			// the mode delegate.
			if ((_pt = m_LvInst.m_SnapMgr.GetSnapPoint(_evt.m_StartRealPos, GetSnapDistReal() * 1.33f, SnapMgr.AcceptSnap.NoTarget)) != null)
			{
				_pt.SetMinimized(!_pt.IsMinimized());
				LvInst.m_Inst.m_ActMgr.Add(new ActionPointZoom(_pt, ActionPointZoom.FxType.Creation));
			}
		}
	}

	/// <summary>
	/// Init positions list and first anchor
	/// </summary>
	/// <param name="_Evt"></param>
	public void DragStart(MouseUtil.Evt _Evt)
	{
		// Seeds the path with the press start and the current position, so m_LPos[0] is the press
		// position later compared against anchor 1. The first anchor is searched within 1.5 snap
		// radii only if none is held.
		m_LPos.Clear();
		m_Pos3D = GUIUtil.V2ScreenToV3Cam(_Evt.m_MousePos);
		m_SkinFC.SetPoints(Vector2.zero, Vector2.zero);
		TouchPenMgr.Instance.DragStart();
		m_LPos.Add(_Evt.m_StartRealPos);
		m_LPos.Add(_Evt.m_RealPos);
		if (m_PtAnchor_1 == null)
		{
			if ((m_PtAnchor_1 = m_LvInst.m_SnapMgr.GetSnapPoint(
													m_LPos[0], GetSnapDistReal() * 1.5f,
													SnapMgr.AcceptSnap.NoTarget)) != null)
			{
				if (m_PtAnchor_1.IsMinimized())
					m_PtAnchor_1.SetMinimized(false);
				((SkinPntBase)m_PtAnchor_1.m_SkinBase).SetIsStoned(true);
			}
		}
		m_IsDraging = true;
	}

	/// <summary>
	/// Set first anchor point and its stoned state
	/// </summary>
	/// <param name="_Anchor"></param>
	void SetAnchor1(EltPoint _Anchor)
	{
		// Unstones the previous anchor and stones the new one. Clearing anchor 1 also clears
		// anchor 2 and resets the prediction to None.
		if (m_PtAnchor_1 == _Anchor)
			return;

		if (m_PtAnchor_1 != _Anchor && m_PtAnchor_1 != null)
			((SkinPntBase)m_PtAnchor_1.m_SkinBase).SetIsStoned(false);
		m_PtAnchor_1 = _Anchor;
		if (m_PtAnchor_1 != null)
		{
			if (m_PtAnchor_1.IsMinimized())
				m_PtAnchor_1.SetMinimized(false);
			((SkinPntBase)m_PtAnchor_1.m_SkinBase).SetIsStoned(true);
		}
		if (_Anchor == null)
		{
			SetAnchor2(null);
			m_EltT = ElementType.None;
		}
	}

	/// <summary>
	/// Idem as setAnchor1
	/// </summary>
	/// <param name="_Anchor"></param>
	void SetAnchor2(EltPoint _Anchor)
	{
		// Any change restarts the circle timer and drops the temporary circle, so the circle delay
		// always counts from the latest second-anchor change. Afterwards m_PtAnchor_2Prec and
		// m_PtAnchor_2 hold the same point.
		if (m_PtAnchor_2 == _Anchor)
			return;

		m_CircleTimer = Time.time;
		m_CircleTemp = null;

		if (m_PtAnchor_2Prec != null)
			((SkinPntBase)m_PtAnchor_2Prec.m_SkinBase).SetIsStoned(false);
		m_PtAnchor_2Prec = _Anchor;
		if (m_PtAnchor_2 != _Anchor && m_PtAnchor_2 != null)
			((SkinPntBase)m_PtAnchor_2.m_SkinBase).SetIsStoned(false);
		m_PtAnchor_2 = _Anchor;
		if (m_PtAnchor_2 != null)
		{
			((SkinPntBase)m_PtAnchor_2.m_SkinBase).SetIsStoned(true);
		}
	}

	/// <summary>
	/// Track position, update anchors and feedback
	/// </summary>
	/// <param name="_Evt"></param>
	public void DragMove(MouseUtil.Evt _Evt)
	{
		m_Pos3D = GUIUtil.V2ScreenToV3Cam(_Evt.m_MousePos);
		m_LPos.Add(_Evt.m_RealPos);
		EltPoint _snap;
		// A snapped point becomes anchor 1 if none is held. Otherwise it becomes anchor 2, unless
		// it is anchor 1, a circle gesture is under way, or the point is minimized.
		if ((_snap = m_LvInst.m_SnapMgr.GetSnapPoint(_Evt.m_RealPos, GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget)) != null)
		{
			if (m_PtAnchor_1 == null)
				SetAnchor1(_snap);
			else if (_snap != m_PtAnchor_1 && !TryDrawingCircle() && !_snap.IsMinimized())
				SetAnchor2(_snap);
		}
		ComputeFeedBack();

		m_SkinFC.m_Elt = m_EltFeedBack;
	}

	/// <summary>
	/// Clear Anchor element list, reset skinFc.
	/// </summary>
	/// <param name="_Evt"></param>
	public void DragEnd(MouseUtil.Evt _Evt)
	{
		// The anchor list must be filled before ComputeLine2 calls the mode delegate, because
		// AddElt's rules read it.
		m_LAnchorElt.Clear();
		if (m_PtAnchor_1 != null)
			m_LAnchorElt.Add(m_PtAnchor_1);
		if (m_PtAnchor_2 != null)
			m_LAnchorElt.Add(m_PtAnchor_2);

		m_SwipeTrail.DragEnd();

		m_LPos.Clear();
		// The raw path is replaced by the feedback shape. If the prediction is neither valid nor
		// backed by two anchors, the path stays empty and no element is built.
		if (m_EltIsValid ||
			(m_PtAnchor_1 != null && m_PtAnchor_2 != null))
		{
			m_LPos = GetShapeFeedBack();
		}
		CleanLPos();
		if (m_LPos.Count > 2)
		{
			// create the element matching the feedback type
			ComputeLine2();
		}
		// All drag state is reset whether or not an element was built, so the next drag starts
		// with no anchors.
		m_IsDraging = false;

		SetAnchor1(null);
		SetAnchor2(null);

		m_CircleTemp = null;
		m_CircleTimer = Time.time;

		m_SkinFC.SetPoints(Vector2.zero, Vector2.zero);
	}

	public void CleanLPos()
	{
		// Resamples the path so neighbours are 15 to 30 units apart. Closer points are dropped,
		// and i-- rechecks the same index against its new neighbour. Larger gaps get a point
		// inserted 17 units along: a 50-unit gap becomes 17, 17 and 16.
		for (int i = 0; i < m_LPos.Count - 1; i++)
		{
			if (i > 5000) Debug.Log("Warning too much point");

            if (Vector2.Distance(m_LPos[i], m_LPos[i + 1]) < 15)
            {
				m_LPos.RemoveAt(i + 1);
				i--;
			}
			else if (Vector2.Distance(m_LPos[i], m_LPos[i + 1]) > 30)
			{
				m_LPos.Insert(i + 1, m_LPos[i] + (m_LPos[i + 1] - m_LPos[i]).normalized * 17);
			}
		}
	}
	#endregion

	bool IsForward(Vector2 _vc1, Vector2 _vc2)
	{
		// Orders two points by x, then by y.
		if (_vc1.x < _vc2.x || (_vc1.x == _vc2.x && _vc1.y < _vc2.y))
			return true;
		else
			return false;
	}


	public void ComputeLine2()
	{
		EltBase _elt = null;
		// Builds the predicted element from the two anchor positions. None builds nothing, and the
		// result goes to the mode delegate.
		switch (m_EltT)
		{
			case ElementType.Segment:
				_elt = new EltLineSegment(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);
				break;

			case ElementType.Half:
				_elt = new EltLineHalf(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);
				break;

			case ElementType.Line:
				_elt = new EltLine(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);
				break;

			case ElementType.Circle:
				_elt = new EltCircle(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);
				break;

		}

		if (_elt != null && m_ModeFunc != null)
			m_ModeFunc(_elt);
	}

	/// <summary>
	/// switch between 4 or 5 rules
	/// </summary>
	public void ComputeLine()
	{
		// Scans the path for the first turn of more than 10 degrees. At that turn, a closing tail
		// whose bounds contain the start may yield a circle between the snapped start and turn
		// points. Otherwise a segment between those snapped points is tried, and the method
		// returns. Without any turn, it tries a line, then a half-line, then a segment from the
		// ends.
		Vector2 _v1 = Vector2.zero;
		Vector2 _v2 = Vector2.zero;
		int _start = 0;
		int _idx = 1;
		for (int i = 0; i < m_LPos.Count - 2; i++)
		{
			_v1 = m_LPos[i + 1] - m_LPos[i];
			_v2 = m_LPos[i + 2] - m_LPos[i];

			// compute angles between positions
			float _angle1 = Vector2.Angle(_v1, m_LPos[i] - m_LPos[0]);
			float _angle2 = Vector2.Angle(_v2, m_LPos[i] - m_LPos[0]);
			// check distances in angle values ( > 10) 
			if (Mathf.Abs(_angle2 - _angle1) > 10)
			{
				if (_start == 0)
				{
					List<Vector2> _lv = new List<Vector2>();
					for (int j = i + 1; j < m_LPos.Count; j++)
						_lv.Add(m_LPos[j]);
					if (IsACircle(_lv))
					{
						EltPoint _pt1 = null;
						EltPoint _pt2 = null;
						if ((_pt1 = m_LvInst.m_SnapMgr.GetSnapPoint(
													m_LPos[_start],
													GetSnapDistReal(),
													SnapMgr.AcceptSnap.NoTarget)) != null)
						{
							EltPoint _temp = m_LvInst.m_SnapMgr.GetSnapPoint(
									m_LPos[_idx],
									GetSnapDistReal(),
									SnapMgr.AcceptSnap.NoTarget);
							_pt2 = _temp;
							if (_temp != null && _pt1.m_Pos != _pt2.m_Pos)
							{
								if (ComputeRect(_lv).Contains(m_LPos[_start]))
								{
									if (m_LvInst.m_Pto.m_LActiveTool.Contains("Circle") && m_ModeFunc != null)
									{
										EltCircle _elt = new EltCircle(_pt1.m_Pos, _pt2.m_Pos);
										m_ModeFunc(_elt);
									}
									return;
								}
							}
						}
					}
				}
				EltPoint _ptK = null;
				EltPoint _ptL = null;
				if ((_ptK = m_LvInst.m_SnapMgr.GetSnapPoint(
															m_LPos[_start],
															GetSnapDistReal(),
															SnapMgr.AcceptSnap.NoTarget)) != null)
				{
					EltPoint _temp = m_LvInst.m_SnapMgr.GetSnapPoint(
																	m_LPos[_idx],
																	GetSnapDistReal(),
																	SnapMgr.AcceptSnap.NoTarget);
					_ptL = _temp;
					if (_temp != null && _ptK.m_Pos != _ptL.m_Pos &&
						m_LvInst.m_Pto.m_LActiveTool.Contains("Segment"))
					{
						if (m_ModeFunc != null)
						{
							m_Forward = IsForward(_ptK.m_Pos, _ptL.m_Pos);
							m_ModeFunc(new EltLineSegment(_ptK.m_Pos, _ptL.m_Pos));
						}
						_start = i + 1;
						_idx = i + 2;
					}
				}
				return;
			}
			_idx++;
			if (i + 1 == m_LPos.Count - 2)
			{
				if (_start == 0)
				{
					EltPoint _pt1 = new EltPoint();
					EltPoint _pt2 = new EltPoint();
					if (IsALine(m_LPos, out _pt1, out _pt2))
					{
						if (m_LvInst.m_Pto.m_LActiveTool.Contains("Line") && m_ModeFunc != null)
						{
							m_Forward = IsForward(_pt1.m_Pos, _pt2.m_Pos);
							m_ModeFunc(new EltLine(_pt1.m_Pos, _pt2.m_Pos));
						}
						return;
					}
					else if (IsALineHalf(m_LPos, out _pt1, out _pt2))
					{
						if (m_LvInst.m_Pto.m_LActiveTool.Contains("HalfLine") && m_ModeFunc != null)
						{
							m_Forward = IsForward(_pt1.m_Pos, _pt2.m_Pos);
							m_ModeFunc(new EltLineHalf(_pt1.m_Pos, _pt2.m_Pos));
						}
						return;
					}
				}
				EltPoint _ptK = null;
				EltPoint _ptL = null;
				if ((_ptK = m_LvInst.m_SnapMgr.GetSnapPoint(
															m_LPos[_start],
															GetSnapDistReal(),
															SnapMgr.AcceptSnap.NoTarget)) != null)
				{
					EltPoint _temp = m_LvInst.m_SnapMgr.GetSnapPoint(
																	m_LPos[_idx],
																	GetSnapDistReal(),
																	SnapMgr.AcceptSnap.NoTarget);
					_ptL = _temp;
					if (_temp != null && _ptK.m_Pos != _ptL.m_Pos &&
						m_LvInst.m_Pto.m_LActiveTool.Contains("Segment") &&
						m_ModeFunc != null)
					{
						m_Forward = IsForward(_ptK.m_Pos, _ptL.m_Pos);
						m_ModeFunc(new EltLineSegment(_ptK.m_Pos, _ptL.m_Pos));
					}
				}
			}
		}
	}

	public bool IsASegment(List<Vector2> _Lv)
	{
		// Fewer than three points is never a segment. Each step's direction is compared with the
		// two-step chord's, both as unsigned angles to the x axis. For example, 30 against 15
		// degrees gives a DeltaAngle of 15, which rejects the path.
		if (_Lv == null || _Lv.Count < 3)
			return false;
		Vector2 _v1 = Vector2.zero;
		Vector2 _v2 = Vector2.zero;
		for (int i = 0; i < _Lv.Count - 2; i++)
		{
			_v1 = _Lv[i + 1] - _Lv[i];
			_v2 = _Lv[i + 2] - _Lv[i];
			float _angle1 = Vector2.Angle(_v1, new Vector2(1, 0));
			float _angle2 = Vector2.Angle(_v2, new Vector2(1, 0));

			if (Mathf.DeltaAngle(_angle2, _angle1) > 10)
				return false;
		}
		return true;
	}

	public bool IsACircle(List<Vector2> _lv)
	{
		// Treats the path as closed when its first and last points are under 100 units apart; the
		// list must be non-empty.
		if (Vector2.Distance(_lv[0], _lv[_lv.Count - 1]) < 100)
			return true;
		return false;
	}

	public Rect ComputeRect(List<Vector2> _lv)
	{
		// Axis-aligned bounding box of the points, recentred through SyncRectCenter. An empty list
		// leaves the bounds infinite.
		Rect _rect = new Rect(0, 0, 0, 0);
		float _xMax = Mathf.NegativeInfinity;
		float _xMin = Mathf.Infinity;
		float _yMax = Mathf.NegativeInfinity;
		float _yMin = Mathf.Infinity;
		for (int i = 0; i < _lv.Count; i++)
		{
			_xMax = Mathf.Max(_xMax, _lv[i].x);
			_xMin = Mathf.Min(_xMin, _lv[i].x);
			_yMax = Mathf.Max(_yMax, _lv[i].y);
			_yMin = Mathf.Min(_yMin, _lv[i].y);
		}
		_rect.width = _xMax - _xMin;
		_rect.height = _yMax - _yMin;

		_rect = GeometryUtil.SyncRectCenter(_rect, new Vector2(_xMin + _rect.width / 2, _yMin + _rect.height / 2));

		return _rect;
	}

	public bool IsALine(List<Vector2> _lv, out EltPoint _pt1, out EltPoint _pt2)
	{
		_pt1 = null;
		_pt2 = null;
		if (!IsASegment(_lv))
			return false;

		List<EltPoint> _lpt = new List<EltPoint>();

		EltPoint _start = m_LvInst.m_SnapMgr.GetSnapPoint(_lv[0], GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
		EltPoint _end = m_LvInst.m_SnapMgr.GetSnapPoint(_lv[_lv.Count - 1], GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
		// Only when neither end snaps, it marches one unit at a time along the stroke's chord
		// inside its bounds, expanded by a snap radius. It collects each distinct snap point
		// found, and the first and last collected ones define the line if their direction is
		// within 5 degrees of the stroke's.
		if (_start == null && _end == null)
		{
			Vector2 _v = (_lv[_lv.Count - 1] - _lv[0]).normalized;
			Vector2 _pos = _lv[0];
			_pos = _pos + _v;
			Rect _rect = new Rect(0, 0, 0, 0);
			_rect = ComputeRect(_lv);
			_rect = GeometryUtil.ExpandRect(_rect, GetSnapDistReal());

			while (_rect.Contains(_pos))
			{
				_pos = _pos + _v;
				EltPoint _pt = m_LvInst.m_SnapMgr.GetSnapPoint(_pos, GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
				if (_pt != null && !_lpt.Contains(_pt) && _rect.Contains(_pt.m_Pos))
					_lpt.Add(_pt);
			}
			if (_lpt.Count >= 2)
			{

				Vector2 _v1 = _lpt[_lpt.Count - 1].m_Pos - _lpt[0].m_Pos;
				Vector2 _v2 = _lv[_lv.Count - 1] - _lv[0];

				float _angle1 = Vector2.Angle(_v1, new Vector2(1, 0));
				float _angle2 = Vector2.Angle(_v2, new Vector2(1, 0));
				if (Mathf.DeltaAngle(_angle1, _angle2) < 5)
				{
					_pt1 = _lpt[0];
					_pt2 = _lpt[_lpt.Count - 1];
					return true;
				}

			}
		}
		return false;
	}

	public bool IsALineHalf(List<Vector2> _lv, out EltPoint _pt1, out EltPoint _pt2)
	{
		_pt1 = null;
		_pt2 = null;
		if (!IsASegment(_lv))
			return false;

		List<EltPoint> _lpt = new List<EltPoint>();

		EltPoint _start = m_LvInst.m_SnapMgr.GetSnapPoint(_lv[0], GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
		EltPoint _end = m_LvInst.m_SnapMgr.GetSnapPoint(_lv[_lv.Count - 1], GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
		// Requires the start to snap and the end not to. It marches in 5-unit steps from the start
		// point and keeps the farthest other snap point found, if its direction agrees with the
		// stroke's within 5 degrees.
		if (_start != null && _end == null)
		{
			_pt1 = _start;
			Vector2 _v = (_lv[_lv.Count - 1] - _start.m_Pos).normalized;
			Vector2 _pos = _start.m_Pos + _v;
			Rect _rect = new Rect(0, 0, 0, 0);
			_rect = ComputeRect(_lv);
			_rect = GeometryUtil.ExpandRect(_rect, GetSnapDistReal());

			while (_rect.Contains(_pos))
			{
				_pos = _pos + _v * 5;
				EltPoint _pt = m_LvInst.m_SnapMgr.GetSnapPoint(_pos, GetSnapDistReal(), SnapMgr.AcceptSnap.NoTarget);
				if (_pt != null && !_lpt.Contains(_pt) && _pt != _start && _rect.Contains(_pt.m_Pos))
					_lpt.Add(_pt);
			}
			if (_lpt.Count > 0)
			{
				Vector2 _v1 = _lpt[_lpt.Count - 1].m_Pos - _start.m_Pos;
				Vector2 _v2 = _lv[_lv.Count - 1] - _start.m_Pos;
				float _angle1 = Vector2.Angle(_v1, new Vector2(1, 0));
				float _angle2 = Vector2.Angle(_v2, new Vector2(1, 0));
				if (Mathf.DeltaAngle(_angle1, _angle2) < 5)
				{
					_pt2 = _lpt[_lpt.Count - 1];
					return true;
				}

			}
		}
		return false;
	}

	public void Kill()
    {
		// The cameras are static, so this removes them for every instance; the next constructor
		// creates new ones.
		if (m_Cam != null)
        {
			GameObject.Destroy(m_Cam.gameObject);
        }
		if (m_CamTuto != null)
		{
			GameObject.Destroy(m_CamTuto.gameObject);
		}
	}

	public void TrackSwipe()
    {
		//if we are ending drag with both anchors set
		if (MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd &&
			m_PtAnchor_1 != null &&
			m_PtAnchor_2 != null)
        {
			bool _NotSnap = Vector2.Distance(m_PtAnchor_1.m_Pos, m_LPos[0]) > (50 / Mathf.Min(1, m_Zoom));
			if (!_NotSnap)
			{
				float _angleToleranceMin = Mathf.Abs(Vector2.Angle(
						m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos,
						MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_1.m_Pos));
				//small angle btw first point and second point direction and cursor direction
				if (_angleToleranceMin < 15)
                {
					//cursor is beyond the second point
					if ((m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos).magnitude <
						(MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_1.m_Pos).magnitude)
					{
						//distance btw cursor and the second point is far enough
						//so that elt type is going to be "half"
						if (((MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_2.m_Pos).magnitude /m_Zoom) > (50 / Mathf.Min(1, m_Zoom *0.5f)))
						{
							m_EltT = ElementType.Half;
                            DragEnd(m_Mouse.m_CurrentEvt);
						}
						return;
					}
				}

				float _angleToleranceMax = Mathf.Abs(Vector2.Angle(
					m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos,
					MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_2.m_Pos));
				// disparity of direction btw first and second point.
				if (_angleToleranceMax > 75 && _angleToleranceMax < 160)
				{
					//far enough from the second point
					if ((MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_2.m_Pos).magnitude >
						(m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos).magnitude / 20 
						//not snapped on the second point
						&&
						m_LvInst.m_SnapMgr.GetSnapPoint(MouseUtil.Inst.m_CurrentEvt.m_RealPos, GetSnapDistReal(),
						SnapMgr.AcceptSnap.NoTarget) != m_PtAnchor_2)
					{
						m_CircleTemp = new EltCircle(m_PtAnchor_1.m_Pos, m_PtAnchor_2.m_Pos);
						m_Forward = MathUtil.GetAngle(
							m_PtAnchor_2.m_Pos - m_PtAnchor_1.m_Pos,
							MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_PtAnchor_1.m_Pos,
							gorde: true) > 0;
						m_EltT = ElementType.Circle;
						DragEnd(m_Mouse.m_CurrentEvt);
					}
				}
			}
		}
	}

	/// <summary>
	/// Try to connect if possible second point:
	///		on element but in a delimitated angle
	///		far but previous anchored element is not
	///		delimited too -> anchor 2 = mouse pos
	/// </summary>
	public void SegOnDragEnd()
	{
		// Applies only to a Segment or None prediction with anchor 1 held and no anchor 2.
		if ((m_EltT == ElementType.Segment) || (m_EltT == ElementType.None))
        {
			if (m_PtAnchor_1 != null && m_PtAnchor_2 == null)
			{
				// Search radius is 200/min(1, zoom*0.5): 400 at zoom 1, 200 at zoom 2 or more.
				List<EltBase> _elts = m_LvInst.m_SnapMgr.GetSnapLEltP(
					m_Mouse.m_CurrentEvt.m_RealPos,
					200 / Mathf.Min(1, m_Zoom *0.5f),
					SnapMgr.AcceptSnap.NoTarget,
					typeof(EltPoint).ToString());
				EltPoint _temp = null;
				EltPoint _toSnap = null;
				float _angle = 7;
				for (int i = 0; i < _elts.Count; i++)
				{
					_temp = _elts[i] as EltPoint;
					// Keeps points that are not minimized and lie on the cursor's side of anchor
					// 1, past half the cursor's distance. The point with the smallest angle to the
					// cursor direction wins, under a 7-degree limit.
					if (!_temp.IsMinimized() &&
						Mathf.Abs(MathUtil.GetAngle(m_Mouse.m_CurrentEvt.m_RealPos - m_PtAnchor_1.m_Pos,
													m_PtAnchor_1.m_Pos - _temp.m_Pos, true)) > 90)
					{
						float _angleTest = Vector2.Angle(m_Mouse.m_CurrentEvt.m_RealPos - m_PtAnchor_1.m_Pos, _temp.m_Pos - m_PtAnchor_1.m_Pos);
						//distance between search point and first point is far
						if (_temp != m_PtAnchor_1 &&
							Vector2.Distance(m_Mouse.m_CurrentEvt.m_RealPos, m_PtAnchor_1.m_Pos) >
							Vector2.Distance(_temp.m_Pos, m_PtAnchor_1.m_Pos) / 2 &&
							_angleTest < _angle)
						{
							_toSnap = _temp;
							_angle = _angleTest;
							m_EltIsValid = true;
						}
					}
				}
				if (_toSnap != null && _toSnap != m_PtAnchor_1)
				{
					SetAnchor2(_toSnap);
					m_EltT = ElementType.Segment;
				}


			}
		}

	}

	/// <summary>
	/// Snap distance adapted to zoom.
	/// </summary>
	/// <returns></returns>
	public float GetSnapDistReal()
    {
		// Divides the base radius by the larger of sqrt(zoom) and zoom. Zoom 4 gives 30/4 = 7.5,
		// and zoom 0.25 gives 30/0.5 = 60.
		return SnapPntDist / Mathf.Max(Mathf.Sqrt(m_Zoom), m_Zoom);
    }
}
