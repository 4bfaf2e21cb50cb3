/*
 * Implements an immediate-mode GUI button that is driven once per frame through Update and Draw.
 * It turns MouseFinger pointer tests into press, release, hover, double-click and hold-repeat
 * events. Its geometry lives in a GUIRect whose screen rect is used for drawing and, by default,
 * for input. A chain of root buttons can block input for children through Pok. One State value
 * selects between normal, greyed and two locked looks, and Draw picks a texture from it before
 * falling back to a plain labelled GUI button. Static helpers make a button draggable by hooking
 * its hold-repeat InputArg event.
 */
using System;
using UnityEngine;

public class Button {
    public delegate void BtEvent();
    public delegate void BtEventArg(Button _bt);

    public enum State {
        Normal = 0,
        Greyed = 1,
        CoinsLocked = 2,
        IAPLocked = 3
    }

    /// <summary>
    /// Rotation applied around the screen rect centre during Draw and undone right after drawing;
    /// zero skips both rotations.
    /// </summary>
    public float m_AngleRotDegree = 0f;
    /// <summary>
    /// Seconds between repeated Input/InputArg calls while held past m_ReleaseTime;
    /// m_TimerInputIntervale accumulates toward it and is reset each time they fire.
    /// </summary>
    public float m_InputIntervale = 0f;
    private float m_TimerInputIntervale = 0.0f;

    public string m_BtName;
    /// <summary>
    /// ri holds a single State, so the greyed and locked flags are mutually exclusive: setting one
    /// clears the others, and clearing any of them returns to Normal.
    /// </summary>
    protected State ri = State.Normal;

    public event BtEvent InputDown;
	public event BtEvent InputUp;
	public event BtEvent Input;
    public event BtEvent DoubleClic;
    public event BtEventArg InputArg;
	public event BtEvent OnInputExit;
	public event BtEvent OnInputEnter;
    public event BtEvent MouseOn;
    public event BtEvent BTUpdate;

    //infos
    public bool m_SelfDraw = true;
    public bool m_Activated = true;
    private bool m_Visible = true;
    private Button m_BtRoot = null;

    /// <summary>
    /// Remembers whether the pointer was inside the input rect last frame, so enter and exit fire
    /// once per transition while MouseOn fires every frame after entry.
    /// </summary>
    private bool m_CurseurInside = false;
    public bool m_IsDraging = false;
    /// <summary>
    /// Offset from the press point to the rect centre, captured on press; the drag helpers add it
    /// to the current mouse position so the grab offset is kept while moving.
    /// </summary>
    private Vector2 m_DragDst = Vector2.zero;

    public bool m_IsInvisibleButton;

    public Texture2D m_Texture;
    public Texture2D m_ClickedTexture;
    public Texture2D m_GreyedTexture;

    public Texture2D m_CoinsLockedTexture;
    public Texture2D m_PurchaseLockedTexture;

    public Color m_Color = Color.white;
    private string m_Layer = "Main";

    public bool m_HasBeenClicked = false;
    /// <summary>
    /// m_Timer counts seconds since the press; once it exceeds m_ReleaseTime (1 s by default) the
    /// press counts as a hold and repeat events begin.
    /// </summary>
    private float m_Timer = 0f;
    public float m_ReleaseTime = 1f;

    public bool m_ShowRct = false;
    public GUIRect m_GRct = null;

    /// <summary>
    /// Extra screen-space area, adapted through GUIUtil.AdaptToScreenR, that a press must also hit;
    /// on release it is only checked when m_UseInputableRct is set.
    /// </summary>
    public Rect m_InputableRect = new Rect(0f, 0f, 1024f, 768f);
    public bool m_UseInputableRct = false;

    private GUIStyle customButton;

    /// <summary>
    /// -1 keeps the default button style; any other value uses a cached GUIStyle with that font
    /// size.
    /// </summary>
    public int m_FontSize = -1;

    public Button() {
        m_GRct = new GUIRect(Vector2.zero, Vector2.zero);
    }

    public Button(string _name) {
        m_BtName = _name;
        m_HasBeenClicked = false;
        m_GRct = new GUIRect(Vector2.zero, Vector2.zero);
    }

    /// <summary>
    /// Unlike the name-only constructors, this and the texture constructor build the GUIRect with
    /// unit scale and zero pixel inset.
    /// </summary>
    public Button(string _name, Vector2 _pos, Vector2 _size) {
        m_BtName = _name;
        InitGuiRct(_pos,_size);
        m_HasBeenClicked = false;
    }


    public Button(string _name, Vector2 _pos, Vector2 _size, Texture2D _texture, Texture2D _greyedTexture = null, Texture2D _clickedTexture = null )  {
        InitGuiRct(_pos,_size);

        m_BtName = _name;

        m_Texture = _texture;

        // When no clicked texture is given the normal one is reused, so Draw's pressed branch
        // still has something to show.
        if (_clickedTexture != null) {
            m_ClickedTexture = _clickedTexture;
        } else {
            //use normal texture
            m_ClickedTexture = _texture;
        }

        //greyed texture
        m_GreyedTexture = _greyedTexture;

        m_CoinsLockedTexture = _greyedTexture;

        m_HasBeenClicked = false;
    }

    /// <summary>
    /// Takes a pixel rect: its position goes through ScreenMgr.PixelToPctgScreen while its size is
    /// passed on unconverted.
    /// </summary>
    public Button(string _name, Rect _R, Texture2D _texture, Texture2D _greyedTexture = null, Texture2D _clickedTexture = null) : this (_name, ScreenMgr.m_Inst.PixelToPctgScreen(GeometryUtil.GetPosFromRect(_R)), GeometryUtil.GetSizeFromRect(_R), _texture, _greyedTexture, _clickedTexture) {

    }
		

    public Button Root { get { return m_BtRoot; } }
    /// <summary>
    /// Greyed and IsGreyed behave identically and call OnGreyedStateChange; Visible is the inverse
    /// of greyed and leaves m_Visible alone, which only IsVisible sets.
    /// </summary>
    public bool Greyed { get { return ri == State.Greyed; } set { ri = value ? State.Greyed : State.Normal; OnGreyedStateChange(); } }
    public bool Visible { get { return (ri != State.Greyed); } set { ri = value ? State.Normal : State.Greyed; OnGreyedStateChange(); } }
    public bool IsGreyed { get { return ri == State.Greyed; } set { ri = value ? State.Greyed : State.Normal; OnGreyedStateChange(); } }

    /// <summary>
    /// These setters skip OnGreyedStateChange, and setting either to false resets to Normal even if
    /// another state was active.
    /// </summary>
    public bool IsCoinsLocked { get { return ri == State.CoinsLocked; } set { ri = value ? State.CoinsLocked : State.Normal; } }
    public bool IsIAPLocked { get { return ri == State.IAPLocked; } set { ri = value ? State.IAPLocked : State.Normal; } }

		
    public bool IsVisible { get { return m_Visible; } set { m_Visible = value; OnVisibleStateChange(); } }

    public string Layer { get { return m_Layer; } set { SetLayer(value); } }
        
    protected virtual void SetLayer( string _layer ) {
        m_Layer = _layer;
    }

    /// <summary>
    /// Each geometry accessor lazily creates a zero GUIRect if none exists; setters then notify
    /// subclasses through PSSChanged.
    /// </summary>
    public Vector2 Position { get { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);} return m_GRct.Pos; } set { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}m_GRct.Pos = value; PSSChanged(); }}

	public Vector2 Size { get { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);} return m_GRct.Size; } set { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}m_GRct.Size = value; PSSChanged(); }}

	public Vector2 PixelInset { get { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}return m_GRct.PixelInset; } set { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}m_GRct.PixelInset = value; PSSChanged(); }}

	public Vector2 Scale { get { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}return m_GRct.Scale; } set { if(m_GRct == null) {m_GRct = new GUIRect(Vector2.zero, Vector2.zero);}m_GRct.Scale = value; PSSChanged(); }}

    protected void InitGuiRct(Vector2 _pos, Vector2 _size) {
        m_GRct = new GUIRect(_pos, _size, Vector2.zero, Vector2.one);
    }

    protected void InitGuiRct(Vector2 _pos, Vector2 _size, Vector2 _pixelInset) {
        m_GRct = new GUIRect(_pos, _size, _pixelInset, Vector2.one);
    }

    protected void InitGuiRct(Vector2 _pos, Vector2 _size, Vector2 _pixelInset, Vector2 _scale) {
        m_GRct = new GUIRect(_pos, _size, _pixelInset, _scale);
    }

	/// <summary>
	/// The Simul methods raise events directly, without touching click state, timers or visibility
	/// checks.
	/// </summary>
	public void SimulClickedDown() {
		if (InputDown != null) {
			InputDown ();
		}
	}

	public void SimulClickedUp() {
		if (InputUp != null) {
			InputUp ();
		}
	}

    /// <summary>
    /// Raises both the plain and the argument-carrying click events, as one hold-repeat tick does.
    /// </summary>
    public void SimuClick() {
		if (Input != null) {
			Input ();
		}

        if (InputArg != null) {
            InputArg (this);
        }
    }

	public void SimulOnInputExit() {
		if (OnInputExit != null) {
			OnInputExit ();
		}
	}

	/// <summary>
	/// BTUpdate fires before the visibility check, so it runs even for hidden or greyed buttons;
	/// everything after it is skipped for them.
	/// </summary>
	public virtual void Update() {
        if (BTUpdate != null) {
            BTUpdate();
        }

		if (!m_Visible || ri == State.Greyed) {
			return;
		}

		if (m_HasBeenClicked) {
			m_Timer += Time.deltaTime;
		}

        // MouseOn is tested before the enter block, so it first fires on the frame after
        // OnInputEnter.
        if (MouseFinger.TestRect(GetInputRect()) && m_CurseurInside) {
            if (MouseOn != null) {
				MouseOn ();
			}
		}

		if (MouseFinger.TestRect(GetInputRect()) && !m_CurseurInside) {
			if (OnInputEnter != null) {
				OnInputEnter ();
			}
			m_CurseurInside = true;
		}

		if (!MouseFinger.TestRect(GetInputRect()) && m_CurseurInside) {
			if (OnInputExit != null) {
				OnInputExit ();
			}
			m_CurseurInside = false;
		}

        // A press counts only when it lands in both the input rect and the adapted m_InputableRect
        // with no press already active; it resets both timers so hold timing starts now.
        if (MouseFinger.TestButtonDown(GetInputRect()) && MouseFinger.TestButtonDown(GUIUtil.AdaptToScreenR(m_InputableRect, false)) && !m_HasBeenClicked) {
            m_DragDst = m_GRct.ScreenRect.center - MouseUtil.Inst.m_CurrentEvt.m_MouseStartPos;
            m_HasBeenClicked = true;
            m_Timer = 0f;

            m_TimerInputIntervale = 0;

            if (InputDown != null) {
                InputDown();
            }
        }

        // On release, a tracked press, or an untracked one that started inside the input rect,
        // fires DoubleClic when MouseUtil reports a double click and InputUp otherwise; neither
        // fires after a drag. Press and drag state are cleared once the inputable-rect gate
        // passes.
        if (MouseFinger.TestButtonUp(GetInputRect(), false)) {
            if ((m_UseInputableRct && MouseFinger.TestButtonUp(GUIUtil.AdaptToScreenR(m_InputableRect, false), true)) || !m_UseInputableRct) {
                if (m_HasBeenClicked) {
                    if (MouseUtil.Inst.IsADoubleClic()) {
                        if (DoubleClic != null && !m_IsDraging) {
                            DoubleClic();
                            m_TimerInputIntervale = 0;
                        }
                    } else if (InputUp != null && !m_IsDraging) {
                        InputUp();
                        m_TimerInputIntervale = 0;
                    }
                } else if (GetInputRect().Contains(MouseUtil.Inst.m_CurrentEvt.m_MouseStartPos)) {
                    if (MouseUtil.Inst.IsADoubleClic()) {
                        if (DoubleClic != null && !m_IsDraging) {
                            DoubleClic();
                            m_TimerInputIntervale = 0;
                        }
                    } else if (InputUp != null && !m_IsDraging) {
                        InputUp();
                        m_TimerInputIntervale = 0;
                    }
                }

                m_HasBeenClicked = false;
                m_IsDraging = false;
            }
        }

        // Hold repeat: with m_ReleaseTime 1 and m_InputIntervale 0.2, nothing fires for the first
        // second, then Input and InputArg fire about every 0.2 s while the press lasts.
        if (m_HasBeenClicked && (m_Timer > m_ReleaseTime)) {
            m_TimerInputIntervale += Time.deltaTime;

            bool IntervaleDone = false;

            if (Input != null && (m_TimerInputIntervale > m_InputIntervale)) {
                Input();
                IntervaleDone = true;
            }

            if (InputArg != null && (m_TimerInputIntervale > m_InputIntervale)) {
                InputArg (this);
                IntervaleDone = true;
            }

            // The interval timer is reset only when something fired, so with no listeners it keeps
            // growing.
            if (IntervaleDone) {
                m_TimerInputIntervale = 0;
            }
        }

        // Leaving the rect while holding cancels a non-drag press without any release event; drags
        // are exempt so the pointer can move off the button.
        if (!m_IsDraging && m_HasBeenClicked &&  !MouseFinger.TestButton(GetInputRect())) {
			m_HasBeenClicked = false;
			m_TimerInputIntervale = 0.0f;
		}

        // A drag ends when the left mouse button is released, even with the pointer outside the
        // rect, where the release test above does not see it.
        if (m_HasBeenClicked && m_IsDraging && !UnityEngine.Input.GetMouseButton(0)) {
            m_HasBeenClicked = false;
            m_IsDraging = false;
        }
	}

	public virtual void FixedUpdate() {}

	public virtual void DestroyBt() {}

	/// <summary>
	/// Walks the m_BtRoot chain upward; any hidden or deactivated ancestor, or this button being
	/// hidden or deactivated, blocks the hit before the point is tested against the screen rect.
	/// </summary>
	public virtual bool Pok(Vector2 _pos) {
		for (Button bt = m_BtRoot; bt != null; bt = bt.m_BtRoot) {
			if (!bt.IsVisible || !bt.m_Activated) {
				return false;
			}
		}
        if (!IsVisible || !m_Activated) {
			return false;
        }

		if (m_GRct.ScreenRect.Contains(_pos)) {
			return true;
		}

		return false;
	}

	public virtual void Draw() {
        
		if (!IsVisible) {
			return;
		}

		// Saves GUI.color so the grey tint or m_Color applied below does not leak into later GUI
		// calls.
		Color c = GUI.color;

		if (IsGreyed) {
			GUI.color = Color.grey;
		}

        if (m_AngleRotDegree != 0f) {
            GUIUtility.RotateAroundPivot(m_AngleRotDegree, GetScreenRect().center);
        }

		// Texture priority is greyed, IAP-locked, coins-locked, normal/clicked pair, then plain
		// texture. A state whose texture is null falls through to the next branch. Only with no
		// m_Texture at all is a labelled GUI.Button drawn, unless m_IsInvisibleButton is set.
		if (IsGreyed && m_GreyedTexture != null) {
			GUI.DrawTexture(GetScreenRect(), m_GreyedTexture);            
		} 
        //purched by money asset
        else if (IsIAPLocked && m_PurchaseLockedTexture != null) {
            GUI.DrawTexture(GetScreenRect(), m_PurchaseLockedTexture);
        }
        //purched by coins
        else if (IsCoinsLocked && m_CoinsLockedTexture != null) {
            GUI.DrawTexture(GetScreenRect(), m_CoinsLockedTexture);
        } else if(m_Texture != null && m_ClickedTexture != null) {
            GUI.DrawTexture(GetScreenRect(), m_HasBeenClicked ? m_ClickedTexture : m_Texture);
        } else if (m_Texture != null) {
            GUI.DrawTexture(GetScreenRect(), m_Texture);           
		} else if (!m_IsInvisibleButton) {
			if (!IsGreyed) {
				GUI.color = m_Color;
			}
            if (m_FontSize != -1) {
                // The style is built once and reused; only its font size is set each frame.
                if (customButton == null) {
                    customButton = new GUIStyle("button");
                }
                customButton.fontSize = m_FontSize;
                GUI.Button(m_GRct.ScreenRect, m_BtName, customButton);
            } else {
                GUI.Button(m_GRct.ScreenRect, m_BtName);
            }
		}

		GUI.color = c;

        if (m_AngleRotDegree != 0f) {
            // Undoes the earlier pivot rotation so later GUI drawing is not rotated.
            GUIUtility.RotateAroundPivot(-m_AngleRotDegree, GetScreenRect().center);
        }

		if (m_ShowRct) {
			GUIUtil.GUIDrawRect(m_GRct.ScreenRect, Color.red);
		}

	}

	public Rect GetScreenRect() {
		return m_GRct.ScreenRect;
	}

	/// <summary>
	/// Virtual so subclasses can make the hit area differ from the drawn rect; Update uses it for
	/// every pointer test.
	/// </summary>
	public virtual Rect GetInputRect() {
		return GetScreenRect();
	}

	public Rect GetRect() {
		return m_GRct.OriginRect;
	}

	public virtual void OnVisibleStateChange() {}

	public virtual void OnGreyedStateChange() {}

	public virtual void SetRoot(Button _root) {
		m_BtRoot = _root;
	}

	public virtual void PSSChanged() {}

	#region Static Members

	/// <summary>
	/// Dragging rides on InputArg, which fires only during hold repeat, so a drag starts after
	/// m_ReleaseTime and moves the button once per repeat interval.
	/// </summary>
	public static void SetDragable(Button _b, bool _valueX, bool _valueY ) {
		if(!_valueX) {
			_b.InputArg -= DragXBt; 
		} else {
			_b.InputArg += DragXBt; 
		}
		if(!_valueY) {
			_b.InputArg -= DragYBt; 
		} else {
			_b.InputArg += DragYBt; 
		}
	}

	static void DragBt( Button _bt ) {
		_bt.Position = ScreenMgr.m_Inst.PixelToPctgScreen( MouseUtil.Inst.m_CurrentEvt.m_RealPos);
	}

	static void DragXBt( Button _bt ) {
		
		// Folds the pixel inset into the new position and clears it, then keeps the current y so
		// only x follows the pointer.
		Vector2 newPos = ScreenMgr.m_Inst.PixelToPctgScreen(GUIUtil.AdaptScreenToIpad(MouseUtil.Inst.m_CurrentEvt.m_MousePos - _bt.PixelInset + _bt.m_DragDst, false));
		_bt.PixelInset = Vector2.zero;

		newPos.y = _bt.Position.y;

        // Setting m_IsDraging suppresses InputUp or DoubleClic on release and keeps the press
        // alive when the pointer leaves the rect.
        _bt.m_IsDraging = true;
        _bt.Position = newPos;
	}

	static void DragYBt( Button _bt ) {
		Vector2 newPos = ScreenMgr.m_Inst.PixelToPctgScreen(GUIUtil.AdaptScreenToIpad(MouseUtil.Inst.m_CurrentEvt.m_MousePos - _bt.PixelInset + _bt.m_DragDst, false));
		_bt.PixelInset = Vector2.zero;

		newPos.x = _bt.Position.x;

        _bt.m_IsDraging = true;
        _bt.Position = newPos;
	}

    /// <summary>
    /// Only the up and down events are cleared; other subscribers, including drag handlers, stay
    /// attached.
    /// </summary>
    public void ClearInput() {
        InputUp = null;
        InputDown = null;
    }

	#endregion

}
