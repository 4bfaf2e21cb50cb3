/*
 * Builds a collapsible menu entry for one scene element, with buttons for its state and for
 * deleting it. Length and macaron elements also get a colour-group button, and cargo lines get an
 * "Add Macaron" button. Each sub-button handler writes straight back to the element and then
 * clears its selection flag. Holding the entry moves it with the mouse, and the menu toggles only
 * when a held press is released.
 */
using UnityEngine;

public class ButtonElt : ButtonMenu {
	EltBase m_Elt;

	ButtonValue<EltBase.State> m_BTState;
	Button m_BtDel;

	/// <summary>
	/// Set on every held Input event, so InputUp can tell a held press from a plain release before
	/// resetting it.
	/// </summary>
	bool Drag;

	public ButtonElt(ref EltBase _elt, Vector2 _pos, Vector2 _size)
		: base(_elt.m_NameElt, _pos, _size) {
		m_Elt = _elt;

		m_BTState = new ButtonValue<EltBase.State>(_elt.GetState(), "State", Vector2.zero, Vector2.zero);
		m_BtDel = new Button("Delete");

		AddButton(m_BTState);
		AddButton(m_BtDel);

		if (m_Elt is EltLength) {
			ButtonValue<ColorMgr.ColorEnumHSV> BtColor = new ButtonValue<ColorMgr.ColorEnumHSV>(ColorMgr.m_Inst.GetColorEnumFromGroup(m_Elt.m_GroupID), "Color", Vector2.zero, Vector2.zero);
			AddButton(BtColor);

			BtColor.InputUp += delegate() {
				m_Elt.SetGroupID((int)BtColor.GetValue());
				// After a group change, length elements get a black skin, while macarons at the
				// next block take a colour recomputed from their HSV at 0.8.
				m_Elt.SetSkinColor(Color.black);

				m_Elt.m_IsSelected = false;
			};
		}

		if (m_Elt is EltMacaron) {
			ButtonValue<ColorMgr.ColorEnumHSV> BtColor = new ButtonValue<ColorMgr.ColorEnumHSV>(ColorMgr.m_Inst.GetColorEnumFromGroup(m_Elt.m_GroupID), "Color", Vector2.zero, Vector2.zero);

			BtColor.InputUp += delegate() {
				m_Elt.SetGroupID((int)BtColor.GetValue());
				m_Elt.SetSkinColor(m_Elt.m_HSV.ComputeRGB(0.8f));

				m_Elt.m_IsSelected = false;
			};


			AddButton(BtColor);

		}

		if (m_Elt is EltCargoLine) {
			Button BtAddMacaron = new Button("Add Macaron", Vector2.zero, Vector2.zero);
			BtAddMacaron.InputUp += delegate() {
				// The new macaron is built on the cargo line's support line and added to the graph
				// manager with a second argument of 0.
				EltMacaron newMacaron = new EltMacaron((EltLineBase)(m_Elt as EltCargoLine).GetLineSupport());
				LvInst.m_Inst.m_ELtGraphMgr.AddElt(newMacaron, 0);

				m_Elt.m_IsSelected = false;


			};
			AddButton(BtAddMacaron);
		}

		m_BtDel.InputUp += delegate() {
			LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_Elt);
			// An entry nested in a parent menu is removed from that menu and records an undo
			// event; a top-level entry is removed from ButtonMgr instead. DestroyBt runs in both
			// cases.
			if (Root != null) {
				((ButtonMenu)Root).RemoveButton(this);

				if (LvInst.m_Inst.m_UndoMgr != null) {
					LvInst.m_Inst.m_UndoMgr.AddNewEvent();
				}

			} else {
				MonoSingleton<ButtonMgr>.Instance.RemoveButton(this);
			}

			DestroyBt();
		};

		m_BTState.InputUp += delegate() {
			m_Elt.SetState(m_BTState.GetValue(), true);

			m_Elt.m_IsSelected = false;


		};


		Input += delegate() {
			Drag = true;
			Position = ScreenMgr.m_Inst.PixelToPctgScreen(LvInst.m_Inst.m_MouseUtil.m_CurrentEvt.m_RealPos);
		};

		// Hovering the entry highlights its element, and leaving it clears the highlight.
		OnInputEnter += delegate() {
			m_Elt.m_IsSelected = true;
		};

		OnInputExit += delegate() {
			m_Elt.m_IsSelected = false;
		};

		InputUp += delegate() {
			if (Drag) {
				ClickBtMenu();
			}
			Drag = false;
		};



	}
}
