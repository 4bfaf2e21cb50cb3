/*
 * Button that owns a list of child buttons and shows them in a row or a column next to itself
 * while open. A click toggles the open state, shows or greys the children, and closes any sibling
 * menu that is open under the same parent. ComputePos_LL lays out the children by copying the
 * menu's size and position and offsetting each one's pixel inset by one step per index; nested
 * menus get the other orientation. Past m_MaxElement children, a short list framed by scroll
 * buttons is updated and drawn instead, and DecalList rotates the full list to scroll it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonMenu : Button {
	public enum ORIENTATION {
		HORI, VERTI
	}

	/// <summary>
	/// The full child list; the order of entries sets each child's slot in the layout.
	/// </summary>
	public List<Button> m_LButton;
	/// <summary>
	/// Used once the children outnumber m_MaxElement: the up button, the first m_MaxElement
	/// children, then the down button.
	/// </summary>
	public List<Button> m_LShortButton;

	protected bool m_IsOpen;
	ORIENTATION m_Orientation;

	public Button m_BtUp;
	public Button m_BtDown;
	/// <summary>
	/// The number of forward scroll steps DecalList has taken, limited to the range 0 to the count
	/// minus m_MaxElement.
	/// </summary>
	public int m_Index;

	/// <summary>
	/// When false, ComputePos_LL leaves children where they are and no background box is drawn.
	/// </summary>
	public bool m_ForcePos = true;

	Vector2 m_InterBt = Vector2.zero;

	public int m_MaxElement = 500;

	public bool m_DrawBox = true;
	public Rect m_RctBox = new Rect(0, 0, 0, 0);

	/// <summary>
	/// Leaves both lists null and registers no handlers; AddButton and RemoveButton do nothing
	/// while m_LButton is null.
	/// </summary>
	public ButtonMenu() : base() {

	}

	public ButtonMenu(string _name, Vector2 _pos, Vector2 _size, params Button[] _buttons)
		: base(_name, _pos, _size) {
		InputUp += ClickBtMenu;

		BTUpdate += UpdateBtMenu;

		m_LButton = new List<Button>();

		m_LShortButton = new List<Button>();

		for (int i = 0; i < _buttons.Length; i++) {
			AddButton(_buttons[i]);
		}

		Init();
	}

	public ButtonMenu(string _name, Vector2 _pos, Vector2 _size, List<Button> _buttons)
		: base(_name, _pos, _size) {
		InputUp += ClickBtMenu;

		BTUpdate += UpdateBtMenu;

		m_LButton = new List<Button>();

		m_LShortButton = new List<Button>();

		for (int i = 0; i < _buttons.Count; i++) {
			AddButton(_buttons[i]);
		}

		Init();
	}

	/// <summary>
	/// Setting the orientation or the spacing lays the children out again at once.
	/// </summary>
	public ORIENTATION Orientation {
		get {
			return m_Orientation;
		}
		set {
			m_Orientation = value;
			ComputeBtPos();
		}
	}

	public Vector2 InterBt {
		get {
			return m_InterBt;
		}
		set {
			m_InterBt = value;
			ComputeBtPos();
		}
	}

	protected override void SetLayer(string _layer) {
		base.SetLayer(_layer);

		for (int i = 0; i < m_LButton.Count; i++) {
			if (m_LButton[i] != null) {
				m_LButton[i].Layer = _layer;
			}
		}
	}

	/// <summary>
	/// Hit test that also succeeds on any child of an open menu, so clicks on an open submenu count
	/// as inside this menu.
	/// </summary>
	public override bool Pok(Vector2 _pos) {
		if (!base.Pok(_pos)) {
			if (m_IsOpen && m_LButton != null) {
				for (int i = 0; i < m_LButton.Count; i++) {
					if (m_LButton[i].Pok(_pos)) {
						return true;
					}
				}
			}
			return false;
		} else {
			return true;
		}
	}
	/// <summary>
	/// Both a release and the repeated held Input event move the list one step, with 0.15 s release
	/// and input intervals on both scroll buttons.
	/// </summary>
	void Init() {

		m_BtUp = new Button("<< ...", Vector2.zero, Vector2.zero);
		m_BtDown = new Button("... >>", Vector2.zero, Vector2.zero);

		m_BtUp.m_ReleaseTime = m_BtDown.m_ReleaseTime = 0.15f;
		m_BtUp.m_InputIntervale = m_BtDown.m_InputIntervale = 0.15f;

		m_BtUp.InputUp += delegate() {
			DecalList(-1);
		};

		m_BtUp.Input += delegate() {
			DecalList(-1);
		};

		m_BtDown.InputUp += delegate() {
			DecalList(1);
		};

		m_BtDown.Input += delegate() {
			DecalList(1);
		};

	}

	public bool GetIsOpen() {
		return m_IsOpen;
	}

	public void ClickBtMenu() {
		m_IsOpen = !m_IsOpen;
		m_Index = 0;

		for (int i = 0; i < m_LButton.Count; i++) {
			m_LButton[i].IsVisible = m_IsOpen;
			m_LButton[i].IsGreyed = !m_IsOpen;

		}

		// Only opening closes the siblings; each closed sibling calls ClickBtMenu while closing,
		// which skips this block, so the calls do not chain back.
		if (m_IsOpen && Root != null) {

			if (Root.GetType().IsSubclassOf(typeof(ButtonMenu)) || Root is ButtonMenu) {
				ButtonMenu bm = Root as ButtonMenu;
				for (int i = 0; i < bm.m_LButton.Count; i++) {
					if (bm.m_LButton[i] != this) {
						if (bm.m_LButton[i] is ButtonMenu || bm.m_LButton[i].GetType().IsSubclassOf(typeof(ButtonMenu))) {
							if ((bm.m_LButton[i] as ButtonMenu).m_IsOpen) {
								(bm.m_LButton[i] as ButtonMenu).ClickBtMenu();
							}
						}
					}
				}
			}
		}
	}

	public bool ContainsButton(Button _bt) {
		return m_LButton.Contains(_bt);
	}

	public Button FindButton(string _BtName) {
		foreach (var bt in m_LButton) {
			if (bt.m_BtName == _BtName) {
				return bt;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches depth first: each child is checked, then its own subtree, before the next child,
	/// and the first match wins.
	/// </summary>
	public Button FindButtonRecursive(string _BtName) {
		foreach (var bt in m_LButton) {
			if (bt.m_BtName == _BtName) {
				return bt;
			}

			if (bt is ButtonMenu) {
				Button toReturn = (bt as ButtonMenu).FindButtonRecursive(_BtName);
				if (toReturn != null) {
					return toReturn;
				}

			}
		}
		return null;
	}

	/// <summary>
	/// Null and duplicate children are ignored. An added child is removed from ButtonMgr so that
	/// only this menu updates and draws it.
	/// </summary>
	public virtual void AddButton(Button _bt) {
		if (_bt != null && m_LButton != null && !m_LButton.Contains(_bt)) {

			m_LButton.Add(_bt);
			_bt.SetRoot(this);

			MonoSingleton<ButtonMgr>.Instance.RemoveButton(_bt);

			ComputeBtPos();

			if (m_LButton.Count > m_MaxElement) {
				ComputeShorList();
			}
		}
	}

	/// <summary>
	/// For example, with m_MaxElement 9 and 12 children, the short list holds the up button,
	/// children 0 to 8 and the down button, 11 slots in all. The up button takes the first slot
	/// after the menu.
	/// </summary>
	public void ComputeShorList() {
		m_LShortButton.Clear();

		m_LShortButton.Add(m_BtUp);

		for (int i = 0; i < m_LButton.Count && i < m_MaxElement; i++) {
			m_LShortButton.Add(m_LButton[i]);
		}

		m_LShortButton.Add(m_BtDown);
		ComputePos_LL(ref m_LShortButton);
	}

	public virtual void RemoveButton(Button _bt) {
		if (_bt != null && m_LButton != null && m_LButton.Contains(_bt)) {

			_bt.SetRoot(null);
			m_LButton.Remove(_bt);

			ComputeBtPos();

			if (m_LButton.Count > m_MaxElement) {
				ComputeShorList();
			}
		}
	}

	/// <summary>
	/// Closed menus update nothing, and when the list overflows only the short list is updated.
	/// </summary>
	void UpdateBtMenu() {
		if (!m_IsOpen) {
			return;
		}

		if (m_LButton.Count <= m_MaxElement) {
			for (int i = 0; i < m_LButton.Count; i++) {
				m_LButton[i].Update();
			}
		} else {
			for (int i = 0; i < m_LShortButton.Count; i++) {
				m_LShortButton[i].Update();
			}
		}
	}

	protected void DrawBtMenu() {
		if (m_IsOpen) {
			if (m_LButton.Count <= m_MaxElement) {

				if (m_LButton.Count > 0 && m_ForcePos && m_DrawBox) {
					// The background box joins the first and last child rectangles, which covers
					// the whole row or column because the children sit in a line.
					m_RctBox = GeometryUtil.Union(m_LButton[0].m_GRct.ScreenRect, m_LButton[m_LButton.Count - 1].m_GRct.ScreenRect);
					GUI.Box(m_RctBox, string.Empty);
				}

				for (int i = 0; i < m_LButton.Count; i++) {
					m_LButton[i].Draw();
				}
			} else {

				if (m_LShortButton.Count > 2 && m_ForcePos && m_DrawBox) {
					// Indices 1 and Count-2 leave the scroll buttons outside the box.
					m_RctBox = GeometryUtil.Union(m_LShortButton[1].m_GRct.ScreenRect, m_LShortButton[m_LShortButton.Count - 2].m_GRct.ScreenRect);
					GUI.Box(m_RctBox, string.Empty);
				}
				for (int i = 0; i < m_LShortButton.Count; i++) {
					m_LShortButton[i].Draw();
				}
			}
		}
	}

	/// <summary>
	/// Removes this menu from its parent's list directly, without calling RemoveButton, then
	/// destroys its children from last to first.
	/// </summary>
	public override void DestroyBt() {
		if (Root is ButtonMenu) {
			(Root as ButtonMenu).m_LButton.Remove(this);
		}
		DestroyButtonList();
	}

	public void DestroyButtonList() {
		for (int i = m_LButton.Count - 1; i >= 0; i--) {
			m_LButton[i].DestroyBt();
		}
		m_LButton.Clear();
	}

	public override void Draw() {
		base.Draw();
		DrawBtMenu();
	}

	//LowLevel
	void ComputePos_LL(ref List<Button> _lBt) {
		if (!m_ForcePos) {
			return;
		}

		switch (m_Orientation) {
			case ORIENTATION.VERTI:
				for (int i = 0; i < _lBt.Count; i++) {

					// Nested menus take this spacing and the other orientation; setting
					// Orientation makes them lay out their own children too.
					if (_lBt[i] is ButtonMenu || _lBt[i].GetType().IsSubclassOf(typeof(ButtonMenu))) {
						(_lBt[i] as ButtonMenu).InterBt = InterBt;
						(_lBt[i] as ButtonMenu).Orientation = ORIENTATION.HORI;
					}

					_lBt[i].Size = Size;
					_lBt[i].Position = Position;
					Vector2 newDecal = PixelInset;
					newDecal.y += (Size.y + InterBt.y) * (i + 1);
					_lBt[i].PixelInset = newDecal;
				}
				break;
			case ORIENTATION.HORI:

				for (int i = 0; i < _lBt.Count; i++) {

					if (_lBt[i] is ButtonMenu || _lBt[i].GetType().IsSubclassOf(typeof(ButtonMenu))) {
						(_lBt[i] as ButtonMenu).InterBt = InterBt;
						(_lBt[i] as ButtonMenu).Orientation = ORIENTATION.VERTI;
					}

					_lBt[i].Size = Size;
					_lBt[i].Position = Position;
					Vector2 newDecal = PixelInset;
					newDecal.x += (Size.x + InterBt.x) * (i + 1);
					_lBt[i].PixelInset = newDecal;
				}
				break;
		}
	}

	public virtual void ComputeBtPos() {
		ComputePos_LL(ref m_LButton);
	}

	/// <summary>
	/// Lays out the children again whenever the base class reports this change.
	/// </summary>
	public override void PSSChanged() {
		ComputeBtPos();
	}

	/// <summary>
	/// Hiding an open menu closes it, which hides its children as well.
	/// </summary>
	public override void OnVisibleStateChange() {
		if (!IsVisible && m_IsOpen) {
			ClickBtMenu();
		}
	}

	public Button GetButton(string _name) {
		for (int i = 0; i < m_LButton.Count; i++) {
			if (m_LButton[i].m_BtName == _name) {
				return m_LButton[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Rotates the child list by one. Example: 12 children and m_MaxElement 9 allow forward steps
	/// while m_Index is below 3. A forward step moves the first child to the end, and a backward
	/// step moves the last child to the front.
	/// </summary>
	public void DecalList(int _v) {
		List<Button> LBtVisible = new List<Button>();

		for (int i = 0; i < m_LButton.Count; i++) {
			LBtVisible.Add(m_LButton[i]);
		}

		Button toPushBack = null;

		if (_v > 0 && m_Index < m_LButton.Count - m_MaxElement) {
			toPushBack = LBtVisible[0];
			LBtVisible.Remove(toPushBack);
			LBtVisible.Add(toPushBack);
			m_Index++;
		} else if (_v < 0 && m_Index > 0) {
			toPushBack = LBtVisible[LBtVisible.Count - 1];
			LBtVisible.Remove(toPushBack);
			LBtVisible.Insert(0, toPushBack);
			m_Index--;
		}

		// Rebuilding through AddButton reapplies the root, the layout and the short list for the
		// new order.
		m_LButton.Clear();
		for (int i = 0; i < LBtVisible.Count; i++) {
			AddButton(LBtVisible[i]);
		}

	}
}
