/*
 * Draggable vertical menu that drives a SelectorMgr through three states. A click while closed
 * adds "Select All" and radius buttons, puts input in select mode and activates the selector; any
 * later click deactivates it and empties the list. When the selector reports a selection, Refresh
 * stops selecting and lists one ButtonElt for each selected element. Each update copies the radius
 * button's value to the selector distance.
 */
using UnityEngine;

public class ButtonSelector : ButtonMenu {
	enum State {
		Closed, Selecting, Selected
	};

	State m_State;

	SelectorMgr m_Selec;

	Vector2 m_BtSize = new Vector2(150f, 25f);

	Button m_BtSelectAll;
	ButtonValue<float> m_BtRayon;

	public ButtonSelector(SelectorMgr _sel, Vector2 _pos, Vector2 _size)
		: base("Selector", _pos, _size) {
		m_State = State.Closed;
		// More than 9 children switch the menu to a scrolling short list.
		m_MaxElement = 9;
		m_ReleaseTime = 0.25f;

		m_Selec = _sel;
		m_Selec.m_OnSelection += Refresh;

		m_BtRayon = new ButtonValue<float>(m_Selec.m_SelectDistance, "Rayon", Vector2.zero, m_BtSize);

		Orientation = ORIENTATION.VERTI;

		Button.SetDragable(this, true, true);

		InputUp += delegate() {
			switch (m_State) {
				case State.Closed:
					m_BtSelectAll = new Button("Select All", Vector2.zero, m_BtSize);
					m_BtSelectAll.InputUp += SelectAllElements;

					AddButton(m_BtSelectAll);
					AddButton(m_BtRayon);

					if (LvInst.m_Inst != null) {
						LvInst.m_Inst.m_IRMgr.SetFuncMode(InputRuleMgr.Mode.Select);
					}

					m_Selec.m_IsActive = true;
					m_State = State.Selecting;
					break;

				case State.Selecting:
				case State.Selected:
					m_Selec.m_IsActive = false;
					// Clears the list directly, so a new "Select All" button is built on every
					// opening.
					m_LButton.Clear();
					m_State = State.Closed;
					break;
			}
		};


		BTUpdate += delegate() {
			m_Selec.m_SelectDistance = m_BtRayon.GetValue();
		};


	}

	/// <summary>
	/// The index steps back after each removal so the next item is not skipped.
	/// </summary>
	void CleanEltButtons() {
		for (int i = 0; i < m_LButton.Count; i++) {
			if (m_LButton[i].GetType() == typeof(ButtonElt)) {
				m_LButton.Remove(m_LButton[i]);
				i--;
			}
		}
	}

	void Refresh() {
		// An empty selection leaves the menu unchanged; the radius button is kept while the others
		// are replaced.
		if (m_Selec.m_LEltSelected.Count > 0) {
			m_Selec.m_IsActive = false;
			m_State = State.Selected;
			m_LButton.Remove(m_BtSelectAll);

			CleanEltButtons();

			for (int i = 0; i < m_Selec.m_LEltSelected.Count; i++) {
				EltBase elt = m_Selec.m_LEltSelected[i];
				AddButton(new ButtonElt(ref elt, Vector2.zero, Vector2.zero));

			}

		}
	}

	void SelectAllElements() {
		m_Selec.SelectAllElements();
		Refresh();
	}
}
