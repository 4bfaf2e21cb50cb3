/*
 * Turns the level's mouse events into game actions on the geometry graph. A click selects an
 * element into a combo or sets a context. A double click on a shape applies that shape's
 * reciprocal rule. A drag moves a macaron group, drags a copy of an angle for the opposite-angle
 * theorems, or feeds the touch pen drawing. Init must run first, because it fills the enabled
 * theorems and the type-name lists used by every snap query. Update then runs each frame, sends
 * the current event to the click, double-click or drag handlers, and empties the combo after
 * m_CbTimer seconds. Drag state is reset in DragStart, grows in DragMove and is used and released
 * in DragEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class CbInputMgr
{
	#region @ Members @
    /// <summary>
    /// Init builds this list from the level's theorem names with Enum.Parse, so each name in the
    /// level data must match a member name exactly. IsTheoremActive then gates each click and drag
    /// feature.
    /// </summary>
    public enum Theorem
    {
        CircleToLength,
        OppAngles,
        OppAngles90,
        AltIntAngles,
        AltIntAnglesRec,
        NbMax //must stay last
    }

    /// <summary>
    /// When set, Update returns at once for one frame and then clears the flag. That frame gets no
    /// input dispatch, no combo timeout check and no touch pen update.
    /// </summary>
    public bool m_SkipNextFrame;
    /// <summary>
    /// Created in DragStart when an angle drag begins while the current context holds exactly one
    /// element. DragMove feeds it, Draw renders it, and DragEnd finishes it and sets it back to
    /// null.
    /// </summary>
    public ActionProjectAngleToLine Actproject;
    public SwipeTrail m_SwapeTrail;
    public TouchPen m_TouchPen;

    /// <summary>
    /// Filled only by Init and read through IsTheoremActive with a linear Contains.
    /// </summary>
    private List<Theorem> m_LEnabledTheorem = new List<Theorem>();

    /// <summary>
    /// Seconds a combo stays alive after the last InitializeTimer. Update clears m_InputCombo on
    /// the first frame past this delay.
    /// </summary>
    static public float m_CbTimer = 3f;
    /// <summary>
    /// Holds the combo definitions in m_LCombo that NewEvent tests against the clicked nodes.
    /// </summary>
    CbDefBk m_CbDefBk = new CbDefBk();

    /// <summary>
    /// After Init it holds 18 names: the eight length, angle and macaron types, followed by the ten
    /// shape types that are appended last.
    /// </summary>
    List<string> m_LSzTypeComputeClic;// susceptible d'etre touchés lors d'un click
    /// <summary>
    /// Copied in Init before the shape names are appended, so snapping during a drag never picks a
    /// shape.
    /// </summary>
    List<string> m_LSzTypeDrag;
    /// <summary>
    /// The shape types ComputeDoubleClic snaps to. They are also appended to the click list.
    /// </summary>
    List<string> m_LSzTypeComputeDoubleClic;


    /// <summary>
    /// m_CbIsStarted is set with this start time by InitializeTimer, and cleared by Update when the
    /// combo times out.
    /// </summary>
    float m_CbStartTime;
    bool m_CbIsStarted;

    /// <summary>
    /// Non-null only between a DragStart that began on a macaron and the following DragEnd. While
    /// it is set, DragMove moves the macaron group instead of updating the pen.
    /// </summary>
    EltMacaron m_MacToDrag;

    /// <summary>
    /// When true, Update dispatches no mouse event. The combo timeout and the touch pen update
    /// still run.
    /// </summary>
    public bool m_InputBlock = false;

    /// <summary>
    /// Snap radius in world units, which shrinks as the zoom grows. For example, if m_Dst were 30
    /// at zoom 2, the radius would be 15. Update recomputes it every frame.
    /// </summary>
    float m_SnapInputDist = SnapMgr.m_Dst / GUIUtil.m_ZoomFactor;

    /// <summary>
    /// Receives every drag start, move and end event, and is drawn on each Draw.
    /// </summary>
    CbInputCircleSnake m_InputCircleSnake = new CbInputCircleSnake();

    /// <summary>
    /// Snapshot of the dragged macaron's group, taken at DragStart. DragEnd compares it with the
    /// group after the drop to detect a merge.
    /// </summary>
    private List<EltMacaron> m_LMacTransformed = new List<EltMacaron>();

    /// <summary>
    /// One click in a combo, holding the element that was hit and the Time.time of the click.
    /// </summary>
    public class CbNode //in cbmgr
    {
        public EltBase m_Elt;
        public float m_time;
        public ActCbSelectBase m_ActionSelect;
    }

    /// <summary>
    /// Clicked elements of the running combo. It is cleared on timeout, by ResetInputNode, and
    /// whenever a new context is set from a shape, circle or cargoline.
    /// </summary>
    List<CbNode> m_InputCombo = new List<CbNode>();

    /// <summary>
    /// Every node appended to the combo by ComputeClicUp is also appended here. This list is not
    /// cleared when the combo is.
    /// </summary>
    List<CbNode> m_LNodeHistory = new List<CbNode>();

    /// <summary>
    /// Fetched lazily from LvInst in Update. DragEnd and the angle tests read it, so Update must
    /// have run at least once before those are called.
    /// </summary>
    MouseUtil m_MouseUtil;

    /// <summary>
    /// Vector2.zero means the drag origin has not been captured yet. DragStart resets it, and the
    /// first DragMoveMacaron call stores the event's start position.
    /// </summary>
    Vector2 m_MacaronStartDrag = Vector2.zero;

    /// <summary>
    /// A clone of the angle under the drag start, with both arms doubled. Draw renders it while the
    /// drag lasts, and DragEnd destroys its skin.
    /// </summary>
    EltAngleBase m_DragedAngle;

    /// <summary>
    /// World positions of the current drag. It is seeded with the start and current positions, then
    /// grows by one point per DragMove.
    /// </summary>
    List<Vector2> m_LPos = new List<Vector2>();

    /// <summary>
    /// Scratch list that is rebuilt on each click in empty space. It holds the type names that may
    /// take the context given the active theorems.
    /// </summary>
    List<string> m_LSnapableContext = new List<string>();

    /// <summary>
    /// A ClicUp counts as the second click only if it comes less than m_DoubleClicTimeMax seconds
    /// after this timestamp. Setting it to 0 closes the window.
    /// </summary>
    float m_DoubleClicStartTime = 0;
    float m_DoubleClicTimeMax = 1.5f;

    /// <summary>
    /// When true, an angle drag skips the filter test. Opposite-angle detection then no longer
    /// needs the arm cargolines in context, but the drag must be drawn as a straight stroke.
    /// </summary>
    bool m_ForceOppositeNoContext = false;
    /// <summary>
    /// Enables the self-intersection test in StopDragMove, which can cancel a pen drag that closes
    /// on itself.
    /// </summary>
    bool m_ForceClosingShapeMode = true;

	#endregion

	#region @ Methods @
    /// <summary>
    /// Returns the live list rather than a copy, so changes made by the caller change the combo
    /// itself.
    /// </summary>
    public List<CbNode> GetCurrentCombo()
    {
        return m_InputCombo;
    }

    /// <summary>
    /// Must run before Update. Enum.Parse throws on a theorem name that is not a Theorem member,
    /// which stops the rest of Init.
    /// </summary>
    public void Init(LevelPto _Pto)
    {
        ActionShowLengthZoneOncircle.ClearCache();

        for (int i = 0; i < _Pto.m_LActiveTheorem.Count; i++)
        {
            string szTh = _Pto.m_LActiveTheorem[i];
            Theorem enTh = (Theorem) System.Enum.Parse(typeof (Theorem), szTh);
            m_LEnabledTheorem.Add(enTh);
        }

        m_SwapeTrail = new SwipeTrail(-1);

        m_TouchPen = new TouchPen();

        // Drops any pens left over from an earlier level before the pen manager is activated.
        TouchPenMgr.Instance.m_LTouchPen.Clear();
        TouchPenMgr.Instance.SetActive(true);

        //Init lists
        m_LSzTypeComputeClic = new List<string>();
        m_LSzTypeComputeClic.Add("EltLength");
        m_LSzTypeComputeClic.Add("EltAngleBase");
        m_LSzTypeComputeClic.Add("EltAngle30");
        m_LSzTypeComputeClic.Add("EltAngle45");
        m_LSzTypeComputeClic.Add("EltAngle60");
        m_LSzTypeComputeClic.Add("EltAngleFlat");
        m_LSzTypeComputeClic.Add("EltAngleRight");
        m_LSzTypeComputeClic.Add("EltMacaron");

        m_LSzTypeDrag = new List<string>();
        // Copies the list at this point, so the drag list keeps only the eight non-shape types.
        m_LSzTypeDrag.AddRange(m_LSzTypeComputeClic);

        m_LSzTypeComputeDoubleClic = new List<string>();
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadBase");
        m_LSzTypeComputeDoubleClic.Add("EltShapeTriBase");
        m_LSzTypeComputeDoubleClic.Add("EltShapeTriEquil");
        m_LSzTypeComputeDoubleClic.Add("EltShapeTriIso");
        m_LSzTypeComputeDoubleClic.Add("EltShapeTriRect");
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadParallelogram");
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadDiamond");
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadSquare");
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadRect");
        m_LSzTypeComputeDoubleClic.Add("EltShapeQuadTrapeze");

        // Appended last, so clicks can also snap to shapes, while drags cannot.
        m_LSzTypeComputeClic.AddRange(m_LSzTypeComputeDoubleClic);
    }

    /// <summary>
    /// Empties the combo but restarts the timer, so m_CbIsStarted is true afterwards.
    /// </summary>
    public void ResetInputNode()
    {
        m_InputCombo.Clear();
        InitializeTimer();
    }

    /// <summary>
    /// Returns true only for a ClicUp inside the time window, with a defined context of exactly one
    /// element. The shape under the press position, found with NoTarget, must cover the same area
    /// as that context shape. On success it zeroes the window, so a third quick click does not
    /// count as another double click.
    /// </summary>
    public bool IsADoubleClick(MouseUtil.Evt _evt)
    {
        // Example: if the last click was at t=10.0, a ClicUp at t=11.2 passes (1.2 < 1.5), but one
        // at t=11.6 does not.
        if (_evt.m_Type == MouseUtil.Type.ClicUp && Time.time - this.m_DoubleClicStartTime < this.m_DoubleClicTimeMax)
        {
            if (CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1)
            {
                EltBase _target = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_evt.m_StartRealPos, m_SnapInputDist, m_LSzTypeComputeClic, SnapMgr.AcceptSnap.NoTarget);
                EltBase _context = CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
                if (_target != null && _target is EltShapeBase && _context != null && _context is EltShapeBase)
                {
                    // The comparison is done on vertex lists, so a different shape object with the
                    // same vertices also matches.
                    if (EltFunc.IsSameArea(((EltShapeBase)_context).m_LPnt, ((EltShapeBase)_target).m_LPnt))
                    {
                        this.m_DoubleClicStartTime = 0;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void Update()
    {
        if (m_SkipNextFrame)
        {
            m_SkipNextFrame = false;
            return;
        }
        // Recomputed every frame so that snapping follows zoom changes.
        m_SnapInputDist = SnapMgr.m_Dst / GUIUtil.m_ZoomFactor;

        if (m_MouseUtil == null)
        {
            m_MouseUtil = LvInst.m_Inst.m_MouseUtil;
        }

        if (!m_InputBlock && m_MouseUtil.m_DoEmit == true)
        {
            // When ButtonMgr.Pok returns true for the press position, the event is not handled
            // here at all.
            if (MonoSingleton<ButtonMgr>.Instance.Pok(m_MouseUtil.m_CurrentEvt.m_MouseStartPos) == false)
            {
                bool bvar = false;
                // The double click is tried first. If ComputeDoubleClic returns false, for example
                // on a base triangle, base quad or trapeze, the same event falls through to normal
                // click handling.
                if (this.IsADoubleClick(m_MouseUtil.m_CurrentEvt))
                {
                    bvar = this.ComputeDoubleClic(m_MouseUtil.m_CurrentEvt);
                }
                if (bvar == false)
                {
                    // OnInput

                    switch (m_MouseUtil.m_CurrentEvt.m_Type)
                    {
                        case MouseUtil.Type.ClicUp:
                        case MouseUtil.Type.LongClic:
                            // The timestamp is set before ComputeClicUp runs. ComputeClicUp zeroes
                            // it unless a shape was hit, so only clicks on shapes can open a
                            // double-click window.
                            m_DoubleClicStartTime = Time.time;
                            ComputeClicUp(m_MouseUtil.m_CurrentEvt);
                            break;
                        case MouseUtil.Type.LongHold:
                            break;
                        case MouseUtil.Type.DragStart:
                            DragStart(m_MouseUtil.m_CurrentEvt);
                            break;
                        case MouseUtil.Type.DragMove:
                            DragMove(m_MouseUtil.m_CurrentEvt);
                            break;
                        case MouseUtil.Type.DragEnd:
                            DragEnd(m_MouseUtil.m_CurrentEvt);
                            break;
                    }
                }
            }
        }

        // Runs even while input is blocked. Example: with m_CbTimer at 3 and a start at t=20.0,
        // the combo is cleared on the first frame after t=23.0.
        if (m_CbIsStarted)
        {
            if (Time.time - m_CbStartTime > m_CbTimer)
            {
                m_InputCombo.Clear();
                m_CbIsStarted = false;
            }
        }

        // The pen manager is updated every frame, after input handling.
        TouchPenMgr.Instance.Update();
    }


    public void UpLongClic()
    {
        Debug.Log(Time.realtimeSinceStartup + " : Longclic");
    }

    /// <summary>
    /// Each accepted click restarts the countdown, so a combo survives as long as clicks come
    /// within m_CbTimer seconds of each other.
    /// </summary>
    void InitializeTimer()
    {
        m_CbIsStarted = true;
        m_CbStartTime = Time.time;
    }

    /// <summary>
    /// Reacts to a press on an element that passes the filter comparison. An angle gets a highlight
    /// action. A length gets a delegate action that widens its mesh each frame until the button is
    /// released or a drag starts.
    /// </summary>
    public void ComputeClicDown(MouseUtil.Evt _evt)
    {
        EltBase _target = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_evt.m_StartRealPos, m_SnapInputDist, m_LSzTypeComputeClic, SnapMgr.AcceptSnap.All);
        if (_target != null)
        {
            if (EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[] {_target}))
            {
                if (_target is EltAngleBase)
                {
                    LvInst.m_Inst.m_ActMgr.Add(new ActionHightLightLengthOrAngle(_target, 1));
                }
                else if (_target is EltLength)
                {
                    ActionDelegate action = new ActionDelegate();
                    // Returns false once the press ends with a release or a DragStart event. While
                    // the button is still held it returns true.
                    action.DoActionEvent += delegate
                    {
                        if (MouseUtil.Inst.m_DoEmit)
                        {
                            if (MouseFingerAdv.InputButtonUp() || MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
                            {
                                // A LongClic release replays the click-up with the original press
                                // event. A drag start instead queues a length selection action.
                                if (MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.LongClic)
                                {
                                    ComputeClicUp(_evt);
                                }
                                else if (MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
                                {
                                    LvInst.m_Inst.m_ActMgr.Add(new ActCbSelectLength((EltLength)_target, 0.7f, 1));
                                }
                                return false;
                            }
                        }

                        // Mathf.Min caps the width factor at 2.
                        if (_target.m_SkinBase.GetWidthMeshFactor() < 2)
                        {
                            _target.m_SkinBase.SetWidthMeshFactor(Mathf.Min(2, _target.m_SkinBase.GetWidthMeshFactor() + Time.time*3));
                        }

                        return true;
                    };
                    LvInst.m_Inst.m_ActMgr.Add(action);
                }
            }
        }
    }

    /// <summary>
    /// Handles one click at the press position, snapped with AcceptSnap.All. A shape sets or reuses
    /// the context. Another element either joins the combo or, for an angle under OppAngles, turns
    /// its two cargolines into the context. Empty space, or a target that was rejected, falls to
    /// the last block, which can take a circle or cargoline as the context or cancel it.
    /// </summary>
    public void ComputeClicUp(MouseUtil.Evt _evt)
    {
        EltBase _target = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_evt.m_StartRealPos, m_SnapInputDist, m_LSzTypeComputeClic, SnapMgr.AcceptSnap.All);
        bool raz_context = true;
        if (_target == null || _target is EltShapeBase == false)
        {
            // Closes the double-click window, because only a shape can be the first of a double
            // click.
            m_DoubleClicStartTime = 0;
        }
        if (_target != null)
        {
            if (_target is EltShapeBase)
            {
                // Clicking the shape that is already the context only sends OnInteract and stops.
                // Any other shape becomes the new context, the combo restarts, and the empty-space
                // block is skipped because _target stays set.
                if (EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] {_target}))
                {
                    _target.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                    return;
                }
                else 
                {
                    GOMusicMgr.PlayClip2D("Sounds/Gameplay/SelectContext", 0.3f, false);
                    CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { _target });
                    m_InputCombo.Clear();
                }
            }
            else
            {
                //test if is a contextEditor
                if (EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[] { _target }) == false
                    && _target.GetType() != (typeof(EltMacaron)))
                {
                    raz_context = false;
                }

                //select the cragoligne pair on the angle used
                if (_target is EltAngleBase && IsTheoremActive(Theorem.OppAngles))
                {
                    EltAngleBase angle = _target as EltAngleBase;
                    
                    EltCargoLine cargo1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(angle.m_Pnt, angle.m_Seg1); ;
                    EltCargoLine cargo2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(angle.m_Pnt, angle.m_Seg2); ;
                    bool _validContext = (cargo1 != null && cargo2 != null);
                    _validContext &= !(EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[] { _target }));

                    // The cargoline search radius shrinks with the angle zoom: zoom 5 gives 7. The
                    // Max clamp keeps zoom 0.5 at 35 rather than 70.
                    float factor = 35 / Mathf.Max(1, LvInst.m_Inst.m_Pto.m_ZoomAngle); //set a factor for the distance
                    EltBase _closeLine = LvInst.m_Inst.m_SnapMgr.GetSnapEltAllType(_evt.m_StartRealPos, factor, SnapMgr.AcceptSnap.All, new string[] { "EltCargoLine" });

                    //if the click is far from the point of the angle and closer to a cargoline than to the angle, it's not an angle clic
                    if (_validContext && _closeLine != null && _closeLine is EltCargoLine)
                    {
                        // A snap radius of 0 only returns an element drawn exactly under the
                        // press.
                        EltBase _exactTarget = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_evt.m_StartRealPos, 0, m_LSzTypeComputeClic, SnapMgr.AcceptSnap.All);
                        bool _onAngle = _exactTarget != null && _exactTarget == _target;
                        if (!_onAngle)
                        {
                            float _distAngle = Vector2.Distance(_evt.m_StartRealPos, _target.Snap(_evt.m_StartRealPos));
                            float _distLine = Vector2.Distance(_evt.m_StartRealPos, _closeLine.Snap(_evt.m_StartRealPos));
                            float _distPnt = Vector2.Distance(angle.m_Pnt, _evt.m_StartRealPos);
                            // Example with factor 7: a press 20 units from the vertex, 3 from the
                            // cargoline and 5 from the angle counts as a cargoline click, not an
                            // angle click.
                            if (_distPnt > factor && _distLine < _distAngle)
                            {
                                _validContext = false;
                            }
                        }
                    }
                    
                    //select the cargolines at the moment the angle has been computed
                    if (_validContext)
                    {
                        //raz the context if needed
                        bool _raz = CbMgr.m_Inst.m_ContextMgr.m_ContextDefine; //if we have a context
                        // If the context is already these two cargolines, it is cancelled before
                        // being set again.
                        _raz &= EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { cargo1, cargo2 });//if the context is one of those theorems

                        if (_raz)
                        {
                            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                        }

                        GOMusicMgr.PlayClip2D("Sounds/Gameplay/SelectContext", 0.3f, false);
                        //set the filter to allow cargolines
                        CbMgr.m_Inst.m_ContextMgr.m_LEltForcedFiltre.Clear();
                        CbMgr.m_Inst.m_ContextMgr.m_LEltForcedFiltre.Add(_target);
                        //init the new context
                        CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { cargo1, cargo2 });
                        CbMgr.m_Inst.m_ContextMgr.m_LEltForcedFiltre.Clear();

                        raz_context = false; //the context has been reassigned

                        LvInst.m_Inst.m_ActMgr.Add(new ActionSablier(angle));

                        //replace the angle clicked at the top
                        angle = (EltAngleBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(angle);
                        if (angle != null)
                        {
                            LvInst.m_Inst.m_EltLayerMgr.RestoreDefaultLayers();
                            LvInst.m_Inst.m_EltLayerMgr.ShowOnTop(CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre);
                        }

                        // Returns before the combo code, so this angle click is not added to
                        // m_InputCombo.
                        return;
                    }
                    else
                    {
                        //if the context is set to the theorem, just cancel (makes no sense to set the context to the theorem lines)
                        bool _return = CbMgr.m_Inst.m_ContextMgr.m_ContextDefine;//if we have a context
                        // In that case the click does nothing at all, including no change to the
                        // combo and no empty-space handling.
                        _return &= EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { cargo1, cargo2 });//if the context is one of those theorems 
                        if (_return)
                            return;
                    }
                }

                //you cannot set the context of an angle with just one cargoline inside
                if (raz_context && _target != null && _target is EltAngleBase && CbMgr.m_Inst.m_ContextMgr.m_ContextDefine 
                    && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1 && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0].GetType() == typeof(EltCargoLine))
                {
                    raz_context = false;
                }

                if (raz_context)
                {
                    // New context
                    InitializeTimer();

                    CbNode _newNode = new CbNode();
                    _newNode.m_Elt = _target;
                    _newNode.m_time = Time.time;

                    // Only consecutive repeats are dropped: clicks A, A, B give [A, B], while A,
                    // B, A give [A, B, A].
                    if (m_InputCombo.Count <= 0 || m_InputCombo[m_InputCombo.Count - 1].m_Elt != _target)
                    {
                        m_InputCombo.Add(_newNode);
                        m_LNodeHistory.Add(_newNode);
                    }

                    // Combo definitions are tested on every accepted click, even when a repeated
                    // element was not appended.
                    NewEvent(m_InputCombo);
                }
                else
                {
                    // Clearing the target sends this click into the empty-space block below.
                    _target = null;
                }
            }

        }
        if (_target == null)//empty space
        {
            // Which types may take the context depends on the active theorems. With neither
            // CircleToLength nor an alternate-interior theorem active, nothing is searched and the
            // context is cancelled.
            m_LSnapableContext.Clear();
            if (IsTheoremActive(Theorem.CircleToLength))
                m_LSnapableContext.Add("EltCircle");
            if (IsTheoremActive(Theorem.AltIntAngles) || IsTheoremActive(Theorem.AltIntAnglesRec))
                m_LSnapableContext.Add("EltCargoLine");

            if (m_LSnapableContext.Count > 0)
            {
                _target = LvInst.m_Inst.m_SnapMgr.GetSnapEltAllType(_evt.m_StartRealPos, m_SnapInputDist, SnapMgr.AcceptSnap.All, m_LSnapableContext.ToArray());
            }

            if (_target != null)//empty space
            {
                //test if we geually clicked on the curvature of a cargolign, not just on it's area
                if (_target is EltCargoLine && !((EltCargoLine)_target).DoTouch(_evt.m_StartRealPos, m_SnapInputDist))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    return;
                }

                GOMusicMgr.PlayClip2D("Sounds/Gameplay/SelectContext", 0.3f, false);
                //init a new context
                CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { _target });
                m_InputCombo.Clear();
            }
            else
            {
                CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
            }
        }
    }

    /// <summary>
    ///  BONIF
    /// </summary>
    public bool ComputeDoubleClic(MouseUtil.Evt _evt)
    {
        EltBase _myshape = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_evt.m_StartRealPos, m_SnapInputDist, m_LSzTypeComputeDoubleClic, SnapMgr.AcceptSnap.NoTarget);
        if (_myshape != null)
        {
            List<EltBase> _LCurrentContext = new List<EltBase>();
            _LCurrentContext.Add(_myshape);

            if (_myshape is EltShapeTriEquil)
            {
                // The rule runs with a one-element context list that holds only the double-clicked
                // triangle.
                RlEquilToLengthAngle.m_Inst.ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, _LCurrentContext);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase) _myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeTriEquil", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }
            if (_myshape is EltShapeTriIso)
            {
                RlIsoToLengthAngle.m_Inst.ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, _LCurrentContext);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase)_myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeTriIso", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }
            if (_myshape is EltShapeTriRect)
            {
                // A right triangle gets its angle actions from RlFunc instead of a rule object.
                RlFunc.CreateActionAngleOnTriRect((EltShapeTriRect)_myshape, LvInst.m_Inst.m_ELtGraphMgr);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase) _myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeTriRect", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }

            if (_myshape is EltShapeQuadParallelogram)
            {
                // The shape is removed whatever CreateParallelFromParalelogramme returns.
                CreateParallelFromParalelogramme((EltShapeQuadParallelogram)_myshape);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase)_myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeQuadParallelogram", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }
            if (_myshape is EltShapeQuadDiamond)
            {
                // A diamond gets its lengths from EltLengthMgr.
                EltLengthMgr.CreateLengthOnShape((EltShapeQuadDiamond)_myshape);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase)_myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeQuadDiamond", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }

            if (_myshape is EltShapeQuadRect)
            {
                RlFunc.CreateActionAngleOnShape((EltShapeBase)_myshape, LvInst.m_Inst.m_ELtGraphMgr);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase)_myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeQuadRect", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }
            
            if (_myshape is EltShapeQuadSquare)
            {
                // A square gets both the angle actions and the lengths before it is removed.
                RlFunc.CreateActionAngleOnShape((EltShapeQuadSquare)_myshape, LvInst.m_Inst.m_ELtGraphMgr);
                EltLengthMgr.CreateLengthOnShape((EltShapeQuadSquare)_myshape);
                if (LvInst.m_Inst.m_ELtGraphMgr.RemoveShapeActProper((EltShapeBase)_myshape))
                {
                    CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
                    HpMgr.NotifyRuleExecuted("Reciprocal_EltShapeQuadSquare", _myshape);
                }
                else
                {
                    _myshape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteract));
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the four sides in vertex order 0-1, 1-2, 2-3, 3-0, so m_LPnt needs at least four
    /// points. It returns false unless every side already exists in the graph. It then pairs
    /// opposite sides, 0-1 with 2-3 and 3-0 with 1-2, with macarons placed at the vertex gravity
    /// center, and refreshes the context filter.
    /// </summary>
    bool CreateParallelFromParalelogramme(EltShapeQuadBase _para)
    {
        if (_para != null)
        {
            EltLineSegment _ls1 = new EltLineSegment(_para.m_LPnt[0], _para.m_LPnt[1], EltBase.State.Constructed);
            EltLineSegment _ls2 = new EltLineSegment(_para.m_LPnt[1], _para.m_LPnt[2], EltBase.State.Constructed);
            EltLineSegment _ls3 = new EltLineSegment(_para.m_LPnt[2], _para.m_LPnt[3], EltBase.State.Constructed);
            EltLineSegment _ls4 = new EltLineSegment(_para.m_LPnt[3], _para.m_LPnt[0], EltBase.State.Constructed);
            if (!LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(_ls1) ||
                !LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(_ls2) ||
                !LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(_ls3) ||
                !LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(_ls4))
                return false;

            Vector2 _center = EltFunc.ComputeGravityCenter(_para.m_LPnt);

            LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.CreateMacOnPara(_ls1, _ls3, _center);
            LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.CreateMacOnPara(_ls4, _ls2, _center);

            GOMusicMgr.PlayClip2D("Sounds/Gameplay/Swish", 1, false);

            CbMgr.m_Inst.m_ContextMgr.RefreshFiltre();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Every definition is tested on each call, so one click can show or trigger several combos.
    /// Finished shows the input and then applies the effect. Valid only shows it.
    /// </summary>
    public void NewEvent(List<CbNode> _LNode)
    {
        for (int i = 0; i < m_CbDefBk.m_LCombo.Count; i++)//teste toutes les categories
        {
            CbDefBase.CbState state = m_CbDefBk.m_LCombo[i].TestInput(_LNode);
            if (state == CbDefBase.CbState.Valid)
            {
                m_CbDefBk.m_LCombo[i].ShowInput(_LNode);
            }
            if (state == CbDefBase.CbState.Finished)
            {
                m_CbDefBk.m_LCombo[i].ShowInput(_LNode);
                m_CbDefBk.m_LCombo[i].ApplyEffect(_LNode);
            }
        }
    }

    /// <summary>
    /// The dragged angle clone is drawn only while one of the three angle theorems is active. The
    /// projection draws through its own OnGUI.
    /// </summary>
    public void Draw()
    {
        m_InputCircleSnake.Draw();

        if (m_DragedAngle != null)
        {
            if (IsTheoremActive(Theorem.OppAngles) || IsTheoremActive(Theorem.AltIntAngles) || IsTheoremActive(Theorem.AltIntAnglesRec))
            {
                m_DragedAngle.Draw();
            }
        }

        if (Actproject != null)
        {
            Actproject.OnGUI();
        }
    }

    public void FrontDraw()
    {
    }

    /// <summary>
    /// Resets the path, the pen and the snake. If the press is on an angle that passes the filter,
    /// with an angle theorem active, it sets up the angle copy and the optional projection. If it
    /// is on a macaron, it starts moving that macaron's group.
    /// </summary>
    public void DragStart(MouseUtil.Evt _Evt)
    {
        // Point effects are allowed by default at each drag, and the branches below turn them off.
        InputShapeMgr.m_AllowPointEffect = true;

        //We reset
        TouchPenMgr.Instance.DragStart();

        m_MacaronStartDrag = Vector2.zero;
        m_LPos.Clear();

        // The path starts with two points, so the later size tests count these two points as well.
        m_LPos.Add(_Evt.m_StartRealPos);
        m_LPos.Add(_Evt.m_RealPos);

        m_InputCircleSnake.DragStart(_Evt);

        EltBase _elt = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(_Evt.m_StartRealPos, m_SnapInputDist, m_LSzTypeDrag, SnapMgr.AcceptSnap.All);
        if (_elt != null)
        {
            if (m_ForceOppositeNoContext || EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[] {_elt}))
            {
                if (_elt is EltAngleBase)//opposide angle test
                {
                    if (IsTheoremActive(Theorem.AltIntAngles) || IsTheoremActive(Theorem.AltIntAnglesRec) || IsTheoremActive(Theorem.OppAngles))
                    {
                        // The clone gets an ID suffix of its own, which DragEnd uses to find its
                        // GameObject. Its arms are doubled before drawing.
                        m_DragedAngle = (EltAngleBase)_elt.Clone();
                        m_DragedAngle.m_ID += "Clone";
                        m_DragedAngle.m_Seg1 *= 2;
                        m_DragedAngle.m_Seg2 *= 2;

                        // The cargolines are looked up from the vertex along the reversed arm
                        // directions.
                        EltCargoLine _cargo1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_DragedAngle.m_Pnt, m_DragedAngle.m_Seg1 * -1);
                        EltCargoLine _cargo2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_DragedAngle.m_Pnt, m_DragedAngle.m_Seg2 * -1);

                        //don't detect anything to to an input shape if we want to declare an angle with context
                        if (CbMgr.m_Inst.m_ContextMgr.EltArePresentInContext(true, new EltBase[] { _cargo1, _cargo2 }))
                        {
                            // Turns off point effects when both cargolines are already in the
                            // context.
                            InputShapeMgr.m_AllowPointEffect = false;
                        }
                        if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1)
                        {
                            // A projection is only started when the context holds exactly one
                            // element.
                            Actproject = new ActionProjectAngleToLine(m_DragedAngle);
                        }
                        // Returns, so the macaron branch below is never reached for an angle.
                        return;
                    }
                }
            }
        }

        // This branch does not depend on the filter test above: any macaron under the press starts
        // a group drag. It also stops shape detection and cancels the latest pen.
        if (_elt != null && _elt is EltMacaron)//special case if the macaron "opens"
        {
            m_MacToDrag = (EltMacaron)_elt;
            m_LMacTransformed.Clear();
            // The snapshot is replaced by the dragged macaron's current group. DragEnd compares
            // group sizes against it.
            m_LMacTransformed = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetMacaronFromGroupID(m_MacToDrag.m_GroupID, m_MacToDrag);

            InputShapeMgr.m_AllowPointEffect = false;
            // Moves the group once immediately, so it follows the pointer from the first frame.
            DragMoveMacaron();
            InputShapeMgr.m_CancelDetection = true;
            if (TouchPenMgr.Instance.m_LTouchPen.Count != 0)
            {
                TouchPenMgr.Instance.m_LTouchPen[TouchPenMgr.Instance.m_LTouchPen.Count - 1].Cancel();
            }

            return;
        }
    }
    //return true si l'on doit stop le dragmove
    bool StopDragMove(List<Vector2> pntList)
    {
        List<Vector2> _pntList = new List<Vector2>();
        _pntList.AddRange(pntList);

        for (int i = 0; i < _pntList.Count - 1; i++)
        {
            if (Vector2.Distance(_pntList[i], _pntList[i + 1]) < 3)
            {
                _pntList.RemoveAt(i);
                i--;
            }
        }

        if (m_ForceClosingShapeMode && MouseUtil.Inst.m_DragDist > 80 && _pntList.Count > 4)
        {


            // if i take back the last seg and any vertex i can compute via simulation if i would come back to a closed shape, if so i can cancel
            Vector2 _p1 = Vector2.zero;
            Vector2 _p2 = Vector2.zero;


            if (_pntList.Count >= 12)
            {
                // With 12 points, i runs 11, 10, 9. j runs 0 to 6, so segments (11,10), (10,9) and
                // (9,8) are tested against segments (0,1) through (6,7).
                for (int i = _pntList.Count - 1; i > _pntList.Count - 4; i--)
                {


                    _p1 = _pntList[i];
                    _p2 = _pntList[i - 1];

                    for (int j = 0; j < _pntList.Count - 5; j++)
                    {

                        Vector2 _l1 = _pntList[j];
                        Vector2 _l2 = _pntList[j + 1];
                        Vector2 _intersection = Vector2.zero;
                        if (EltFunc.IntersectSegmentSegment(ref _intersection, _p1, _p2, _l1, _l2))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Appends the pointer to the path. While a macaron is held it moves the group. Otherwise it
    /// updates the pen and cancels the drag if the pen path crosses itself. An active projection is
    /// updated in either case.
    /// </summary>
    public void DragMove(MouseUtil.Evt _Evt)
    {
        m_LPos.Add(_Evt.m_RealPos);

        m_InputCircleSnake.DragMove(_Evt);



        if (m_MacToDrag != null)
        {
            DragMoveMacaron();
        }

        if (Actproject != null)
        {
            Actproject.DragUpdate(_Evt);
        }

        //if we're actually not at the begining of a dragMacaron interaction, testdraw the pen
        if (m_MacToDrag == null)
        {
            TouchPenMgr.Instance.DragUpdate();



            if (TouchPenMgr.Instance.IsDrawing())
            {
                if (StopDragMove(m_LPos))
                {
                    m_MouseUtil.CancelDrag();
                }
            }
        }
    }

    /// <summary>
    /// Order matters here. A short drag is first replayed as a click. Then a macaron drop is
    /// settled, the path is densified, and the angle theorems are tested. The snake and pen are
    /// ended last, and finally the angle clone and the projection are released.
    /// </summary>
    public void DragEnd(MouseUtil.Evt _Evt)
    {
        
        float _fMvtLenghth = MouseUtil.Inst.m_DragDist;
        // The click threshold scales with the screen: with a width factor of 1, a drag shorter
        // than 50 counts as a click.
        if (_fMvtLenghth < 50 * GUIUtil.AdaptScreenWidthFactor())
        {
            ComputeClicUp(_Evt);
            LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.CleanMacaron();
        }

        // After a macaron drop, the group is gathered again. If it has more members than the
        // snapshot taken at DragStart, groups were merged and HpMgr gets the before and after
        // lists. The drop also increments the collision counter and lets an active tutorial run
        // TestBravo.
        if (m_MacToDrag != null)//when we end the drag of a Mac
        {
            LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.CleanMacaron();//nettoyage des presences des macaron
            List<EltMacaron> _newMac = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetMacaronFromGroupID(m_MacToDrag.m_GroupID, m_MacToDrag);//rechercvher le nouveau groupe de motac

            //si on a fusionné des groupes
            if (_newMac.Count > m_LMacTransformed.Count)
            {
                List<EltBase> old_mac = EltMacaronMgr.GetBaseListFromLMac(m_LMacTransformed);
                List<EltBase> new_mac = EltMacaronMgr.GetBaseListFromLMac(_newMac);

                HpMgr.NotifyRuleExecuted("FusionMacaron", old_mac, new_mac);
            }

            m_MacToDrag = null;
            LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision += 1;

            if (ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel)
            {
                if (((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto != null)
                {
                    ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto.TestBravo();
                }
            }

        }
        // Densifies the stored path before the angle tests read it.
        CleanLPos(ref m_LPos);
        //Test is the drag ended on a Point
        EltBase _dragPoint = LvInst.m_Inst.m_SnapMgr.GetSnapEltFromColor(m_MouseUtil.m_CurrentEvt.m_StartRealPos, m_SnapInputDist, m_LSzTypeDrag, SnapMgr.AcceptSnap.NoTarget);

        // Runs only when DragStart made a clone and the start element is an angle.
        if (m_DragedAngle != null && _dragPoint != null && _dragPoint is EltAngleBase)
        {
                EltAngleBase angle = (EltAngleBase)_dragPoint;
                bool _oppAngleFound = false;
                if (IsTheoremActive(Theorem.OppAngles) || IsTheoremActive(Theorem.OppAngles90))
                {
                    // 1 means the drag ended inside the vertical opposite region, 0 means a right
                    // angle, and -1 means no opposite angle.
                    int _posComputation = ComputeOppositeAngleDragPos(angle, m_LPos);
                    if (_posComputation >= 0)
                    {
                        _oppAngleFound = true;

                        RlCreateAngle _rule = new RlCreateAngle();
                        bool _valid = false;

                        if (IsTheoremActive(Theorem.OppAngles)//accept any opposite angle 
                            && _posComputation == 1) // if opposite angle detected
                        {
                            _valid = _rule.CreateOppositeAngle(angle, LvInst.m_Inst.m_ELtGraphMgr); 

                        }
                        else if (IsTheoremActive(Theorem.OppAngles90)//accept only RightOppositeAngle
                            && _posComputation == 0) // if 90 angle detected
                        {
                            _valid = _rule.CreateOppositeAngleRight(angle, _Evt.m_RealPos, LvInst.m_Inst.m_ELtGraphMgr); 
                        }

                        //opacify the result of the opposite dragged angle
                        if (_valid)
                        {
                            List<EltAngleBase> _ls = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltAngleBase>();
                            if (_ls != null && _ls.Count > 0)
                            {
                                // Gives the dragged angle's group ID to the last angle in the
                                // graph's angle list.
                                _ls[_ls.Count - 1].SetGroupID(angle.m_GroupID);
                            }
                        }
                    }
                }





                if (!_oppAngleFound) //if the angle has been created, the end of the drag doesn't correspond to the theorem dragging of an angle
                {
                    
                    // When neither the opposite-angle nor the alternate-interior test applied, a
                    // drag that lasted from 0 up to 0.15 s is replayed as a click on the current
                    // event.
                    if (ComputeInterneAlterneAngleDragPos(angle, m_LPos) == false)
                    {
                        bool depend_drag_time = (m_MouseUtil.m_CurrentEvt.GetDragTime() >= 0 && m_MouseUtil.m_CurrentEvt.GetDragTime() < 0.15f);
                        if (depend_drag_time)
                        {
                            ComputeClicUp(m_MouseUtil.m_CurrentEvt);
                            LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.CleanMacaron();
                        }
                    }
                }
        }
        m_InputCircleSnake.DragEnd(_Evt);

        TouchPenMgr.Instance.DragEnd();

        // GameObject.Find looks the clone up by its suffixed ID. Only if it is found is the skin's
        // great-grandparent object destroyed, before DestroySkin releases the skin.
        if (m_DragedAngle != null)
        {
            if (GameObject.Find(m_DragedAngle.m_ID))
            {
                GameObject.Destroy(m_DragedAngle.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.transform.parent.parent.parent.gameObject);
            }
            m_DragedAngle.DestroySkin();
            m_DragedAngle = null;
        }
        
        if (Actproject != null)
        {
            Actproject.DragEnd(_Evt);
            Actproject = null;
        }
    }

    /// <summary>
    /// Needs CircleToLength and a stroke that IsACircle accepts. The center is the mean of the
    /// points, and the radius is the mean distance to it. Both add onto the values passed in, so
    /// callers must pass zero. Example: (0,0), (2,0), (2,2), (0,2) give center (1,1) and radius
    /// about 1.414.
    /// </summary>
    bool ComputeCircleTestDragPos(List<Vector2> _lpos, ref Vector2 _center, ref float _radius)
    {
        if (IsTheoremActive(Theorem.CircleToLength) == false)
            return false;

        if (IsACircle(_lpos))
        {
            for (var i = 0; i < _lpos.Count; i++)
            {
                _center += _lpos[i];
            }

            _center /= _lpos.Count;

            for (var i = 0; i < _lpos.Count; i++)
            {
                _radius += Vector2.Distance(_center, _lpos[i]);
            }

            _radius /= _lpos.Count;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Each call stops shape detection, cancels the latest pen, and moves every macaron of the held
    /// group to the pointer. TransformedMacaron then gets the drag origin captured on the first
    /// call.
    /// </summary>
    public void DragMoveMacaron()
    {
        if (m_MacToDrag != null)
        {
                InputShapeMgr.m_CancelDetection = true;
                if (TouchPenMgr.Instance.m_LTouchPen.Count != 0)
                {
                    TouchPenMgr.Instance.m_LTouchPen[TouchPenMgr.Instance.m_LTouchPen.Count - 1].Cancel();
                }
                if (m_MacaronStartDrag == Vector2.zero)
                {
                    m_MacaronStartDrag = MouseUtil.Inst.m_CurrentEvt.m_StartRealPos;
                }
                List<EltMacaron> _lMacToTransfomed = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetMacaronFromGroupID(m_MacToDrag.m_GroupID, m_MacToDrag);
                for (int i = 0; i < _lMacToTransfomed.Count; i++)
                {
                    _lMacToTransfomed[i].SetPos(MouseUtil.Inst.m_CurrentEvt.m_RealPos);
                    LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.TransformedMacaron(_lMacToTransfomed[i], m_MacaronStartDrag);
                }
        }
    }

    //segment when the points aren't aligned on the sante slope (the slop is calculated from the second point)
    bool IsASegment(List<Vector2> _Lv)
    {
        if (_Lv == null || _Lv.Count < 3)
            return false;
        Vector2 vdir = Vector2.zero;
        Vector2 vdirbase = _Lv[1] - _Lv[0];
        float angle = -1;

        for (int i = 1; i < _Lv.Count - 1; i++)
        {
            vdir = _Lv[i] - _Lv[0];
            // At i = 1 the two vectors are equal, so the reference angle is always 0 and each
            // later test is just the unsigned deviation from the first direction.
            if (angle == -1)
            {
                angle = Vector2.Angle(vdir, vdirbase);
            }
            float angleTest = Vector2.Angle(vdir, vdirbase);
            //too much (10degree) angle difference
            if (Mathf.Abs(Mathf.DeltaAngle(angle, angleTest)) > 10)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Edits the list in place. A successor closer than 3 is removed. A gap over 6 gets a point
    /// inserted 4.5 along it, and the new gap is checked on the next pass. Example: (0,0),(20,0)
    /// becomes 0, 4.5, 9, 13.5, 18, because the final gap of 2 removes the original end point.
    /// </summary>
    public void CleanLPos(ref List<Vector2> LPos)
    {
        for (int i = 0; i < LPos.Count - 1; i++)
        {
            //clean
            if (Vector2.Distance(LPos[i], LPos[i + 1]) < 3)
            {
                LPos.RemoveAt(i+1);
                i--;
            }
            //make denser
            else if (Vector2.Distance(LPos[i], LPos[i + 1]) > 6)
            {
                LPos.Insert(i + 1, LPos[i] + (LPos[i + 1] - LPos[i]).normalized * 4.5f);
            }
        }
    }

    /// <summary>
    /// Returns -1 for a click with zero drag time, an empty path, no opposite theorem, or no angle.
    /// It also returns -1 when the arm cargolines are not in the context (unless forced, in which
    /// case the stroke must be straight), and when a projection is active in forced mode. Otherwise
    /// it measures the vertex-to-last-point direction against both reversed arms.
    /// </summary>
    int ComputeOppositeAngleDragPos(EltAngleBase Angle, List<Vector2> _lpos)
    {
        //can't take the clic
        if (m_MouseUtil.m_CurrentEvt.GetDragTime() == 0)
        {
            return -1;
        }

        if (_lpos == null || _lpos.Count == 0 || (IsTheoremActive(Theorem.OppAngles) == false && IsTheoremActive(Theorem.OppAngles90) == false))
        {
            return -1;
        }

        if (Angle == null)
        {
            return -1;
        }

        float _fAngle = Angle.m_AngleValue;

        Vector2 _pnt = LvInst.m_Inst.m_ELtGraphMgr.AffinePnt(Angle.m_Pnt);
        EltCargoLine _Cargo1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(_pnt, Angle.m_Seg1 * -1);
        EltCargoLine _Cargo2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(_pnt, Angle.m_Seg2 * -1);
       

        //check if the angle used is right (contain the cargolines if context set, else is drawed like a drag

        //no context and not drawed like a segment
        if (CbMgr.m_Inst.m_ContextMgr.EltArePresentInContext(true, new EltBase[] { _Cargo1, _Cargo2 }) == false && m_ForceOppositeNoContext == false)
        {
            return -1;
        }

        //if no context but can define one with the mouse cursor)
        if (CbMgr.m_Inst.m_ContextMgr.EltArePresentInContext(true, new EltBase[] { _Cargo1, _Cargo2 }) == false 
            && m_ForceOppositeNoContext && m_LPos.Count > 5 && IsASegment(m_LPos) == false)
        {
            return -1;
        }


        
        //if an action project, cancel. ActionProjection already exist and hsan't its completed to be ended
        if (m_ForceOppositeNoContext && Actproject != null)
        {
            return -1;
        }


        //test if begin drag from (U) or (^) angle
        float _f1 = MathUtil.GetAngle(-Angle.m_Seg1, _lpos[_lpos.Count - 1] - _pnt, true);
        float _f2 = MathUtil.GetAngle(-Angle.m_Seg2, _lpos[_lpos.Count - 1] - _pnt, true);

        // Both magnitudes below the angle value put the end point inside the opposite region,
        // which gives 1. Any right angle otherwise gives 0.
        if (Mathf.Abs(_f1) < Mathf.Abs(_fAngle) && Mathf.Abs(_f2) < Mathf.Abs(_fAngle))
        {
            return 1;
        }
        else if (EqualUtil.AreSameLength(_fAngle, 90, 0.001f))
        {
            return 0;
        }
        return -1;
    }

    //angle circle selction function
    EltCircle SelectCircle(Vector2 _circleC, float _radius)
    {
        List<EltBase> _ls = LvInst.m_Inst.m_SnapMgr.GetSnapLEltLParams(_circleC, 1000, SnapMgr.AcceptSnap.NoTarget, new string[] { "EltCircle" });
        EltCircle _circle = null;
        if (_ls != null && _ls.Count > 0)
        {
            float _FdistRadius = 1000;
            float _Fdistpoint = 1000;
            for (int i = 0; i < _ls.Count; i++)
            {
                //if distance of the radius of the circle is near the radius on the circle
                if (Mathf.Abs(((EltCircle)_ls[i]).m_Radius - _radius) <= ((EltCircle)_ls[i]).m_Radius * 0.2f //first constraint about the radius
                    && Vector2.Distance(_circleC, ((EltCircle)_ls[i]).m_Center) <= _Fdistpoint)//second constraint about the pnt to define the circle validity
                {
                    if (Vector2.Distance(_circleC, ((EltCircle)_ls[i]).m_Center) == _Fdistpoint)
                    {
                        if (Mathf.Abs(((EltCircle)_ls[i]).m_Radius - _radius) < _FdistRadius)
                        {
                            _FdistRadius = Mathf.Abs(((EltCircle)_ls[i]).m_Radius - _radius);
                            _circle = (EltCircle)_ls[i];
                            _Fdistpoint = Vector2.Distance(_circleC, ((EltCircle)_ls[i]).m_Center);
                        }
                    }
                    else
                    {
                        _FdistRadius = Mathf.Abs(((EltCircle)_ls[i]).m_Radius - _radius);
                        _circle = (EltCircle)_ls[i];
                        _Fdistpoint = Vector2.Distance(_circleC, ((EltCircle)_ls[i]).m_Center);
                    }
                }
            }
        }
        return _circle;
    }

    //Circle = 0 or multi clic on same position
    bool IsACircle(List<Vector2> _lv)
    {
        if (_lv != null && _lv.Count > 1 && Vector2.Distance(_lv[0], _lv[_lv.Count - 1]) < 120 / GUIUtil.m_ZoomFactor)
        {
            return !IsASegment(_lv);
        }
        return false;
    }

    /// <summary>
    /// The last two context elements must be different cargolines with the same group ID. Each
    /// one's support line must coincide with _para1 or _para2, otherwise it returns false.
    /// </summary>
    bool ValidateReciprocInterneAlterneAngle(EltLineBase _para1, EltLineBase _para2)
    {
        if (LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext == null || LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count < 2
            || _para1 == null || _para2 == null)
        {
            return false;
        }
        if (LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 1] is EltCargoLine == false
            || LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 2] is EltCargoLine == false
            || LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 1] == LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 2])
        {
            return false;
        }
        if (LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 1].m_GroupID != LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 2].m_GroupID)
        {
            return false;
        }

        EltLine _line1 = ((EltCargoLine)LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 1]).GetLineSupport();
        EltLine _line2 = ((EltCargoLine)LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count - 2]).GetLineSupport();
        if ((_line1.IsSamePlace(_para1) || _line1.IsSamePlace(_para2)) == false || (_line2.IsSamePlace(_para1) || _line2.IsSamePlace(_para2)) == false)
        {
            return false;
        }

        return true;
    }

    bool ComputeInterneAlterneAngleDragPos(EltAngleBase Angle, List<Vector2> _lpos)
    {
        //can't clic
        if (m_MouseUtil.m_CurrentEvt.GetDragTime() == 0)
        {
            return false;
        }

        if (IsTheoremActive(Theorem.AltIntAngles) == false && IsTheoremActive(Theorem.AltIntAnglesRec) == false)
        {
            return false;
        }

        if (Angle == null)
        {
            return false;
        }

        //recherche du premier point
        EltPoint _point_angle = LvInst.m_Inst.m_ELtGraphMgr.GetPoint(Angle.m_Pnt); 

        //recherche le second point
        EltPoint _point_parralle_to_angle = (EltPoint)LvInst.m_Inst.m_SnapMgr.GetSnapElt(_lpos[_lpos.Count - 1], m_SnapInputDist, SnapMgr.AcceptSnap.NoTarget, new string[] { "EltPoint" });//find if the mouse is above another or the same point
        
        if (_point_angle != null && _point_parralle_to_angle != null && _point_angle != _point_parralle_to_angle)
        {
            //rajout contextEditor : on doit trouver les lignes utilisées par l'angle
            EltLineBase _line_angle_1 = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir(_point_angle.m_Pos, Angle.m_Seg1, -1);
            EltLineBase _line_angle_2 = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir(_point_angle.m_Pos, Angle.m_Seg2, -1);
            EltLineBase _line_parallel_1 = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir(_point_parralle_to_angle.m_Pos, Angle.m_Seg1, -1);
            EltLineBase _line_parallel_2 = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir(_point_parralle_to_angle.m_Pos, Angle.m_Seg2, -1);

            if (_line_angle_1 != null && _line_angle_2 != null && _line_parallel_1 != null && _line_parallel_2 != null)
            {

                //on is on a cargoline selection then is we are ont top of the parralelle point we propose a choice btw diffenrent cas
                EltLineSegment _pointToPoint = new EltLineSegment(_point_angle.m_Pos, _point_parralle_to_angle.m_Pos, EltBase.State.Constructed);
                if (LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(_pointToPoint, SnapMgr.AcceptSnap.NoTarget))
                {
                    EltLine _para1 = null;
                    _para1 = new EltLine(EltFunc.AreLinesParallel(_pointToPoint, _line_angle_1) ? _line_angle_2 : _line_angle_1, EltBase.State.Constructed);
                    EltLine _para2 = null;
                    _para2 = new EltLine(EltFunc.AreLinesParallel(_pointToPoint, _line_parallel_1) ? _line_parallel_2 : _line_parallel_1, EltBase.State.Constructed);

                    if (EltFunc.AreLinesParallel(_para1, _para2) && GeometryUtil.PntIsInsideTriangle(_lpos[_lpos.Count - 1], _point_parralle_to_angle.m_Pos, _point_parralle_to_angle.m_Pos + Angle.m_Seg1 * 200, _point_parralle_to_angle.m_Pos + Angle.m_Seg2 * 200))
                    {
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Builds infinite lines from both segments. If they do not already share a macaron, it adds a
    /// macaron on each with a fresh common group, places both halfway between the drag start and
    /// the current pointer, cancels the context and returns true.
    /// </summary>
    public bool TestParallel(EltLineBase _para1, EltLineBase _para2)
    {
        EltLine _l1 = new EltLine(_para1.m_P1, _para1.m_P2, EltBase.State.Constructed);
        EltLine _l2 = new EltLine(_para2.m_P1, _para2.m_P2, EltBase.State.Constructed);

        if (LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron(new EltLineBase[] {_l1, _l2}) == false)
        {
            EltMacaron _l1Mac = new EltMacaron(_l1);
            EltMacaron _l2Mac = new EltMacaron(_l2);

            int _groupID = LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup();
            _l1Mac.SetGroupID(_groupID);
            _l2Mac.SetGroupID(_groupID);

            LvInst.m_Inst.m_ELtGraphMgr.AddElt(_l1Mac);
            LvInst.m_Inst.m_ELtGraphMgr.AddElt(_l2Mac);

            Vector2 _pos = (m_MouseUtil.m_CurrentEvt.m_StartRealPos + m_MouseUtil.m_CurrentEvt.m_RealPos) / 2;
            _l1Mac.SetPos(_pos);
            _l2Mac.SetPos(_pos);

            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
            GOMusicMgr.PlayClip2D("Sounds/Gameplay/Swish", 1, false);

            return true;
        }

        return false;
    }
    
	#endregion
    //Je rajoute ce test ici pour connaitre les items / theormes disponibles dnas la scene. Il y'aura sans doute besoin de passer par des flags
    public bool IsTheoremActive(Theorem _Th)
    {
        // Linear search, which is fine for the few Theorem members.
        return m_LEnabledTheorem.Contains(_Th);
    }

    /// <summary>
    /// Unlike ComputeClicUp, this rejects a node already anywhere in the combo. CbNode does not
    /// override Equals, so the test compares references, not elements.
    /// </summary>
    public void AddNode(CbNode _node)
    {
        if (m_InputCombo != null)
        {
            if (!m_InputCombo.Contains(_node))
            {
                m_InputCombo.Add(_node);
            }
        }
    }
}
