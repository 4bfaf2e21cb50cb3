/*
 * Shows a horizontal row of five picture buttons valued 0 to 4 that acts as a single-choice
 * picker. Pressing a button stores its value in m_Value and then runs the optional callback. Draw
 * outlines the chosen button in red, and GetValue returns the last value pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonFunEval2 : ButtonContainer {

	/// <summary>
	/// Starts at 2, so the middle button is outlined before any press.
	/// </summary>
	int m_Value = 2;
	List<ButtonValue<int>> m_LBtFun = new List<ButtonValue<int>>();

	public ButtonFunEval2(Vector2 _pos, Button.BtEvent _func = null)
		: base("FunEval", _pos, new Vector2(60f, 60f), true) {

		Orientation = ButtonMenu.ORIENTATION.HORI;

		ButtonValue<int> Bt = null;
		ButtonValue<int> Bt1 = null;
		ButtonValue<int> Bt2 = null;
		ButtonValue<int> Bt3 = null;
		ButtonValue<int> Bt4 = null;

		Bt = new ButtonValue<int>(0, "0", Vector2.zero, Vector2.zero, false, false);
		Bt.AddTex(0, Resources.Load("Std/Tex/Dialog/Fun0") as Texture2D);
		// Each button stores its own value first; the caller's callback is added later, so when it
		// runs GetValue already returns the new choice.
		Bt.InputDown += delegate() {
			m_Value = Bt.GetValue();
		};

		Bt1 = new ButtonValue<int>(1, "1", Vector2.zero, Vector2.zero, false, false);
		Bt1.AddTex(1, Resources.Load("Std/Tex/Dialog/Fun1") as Texture2D);
		Bt1.InputDown += delegate() {
			m_Value = Bt1.GetValue();
		};

		Bt2 = new ButtonValue<int>(2, "2", Vector2.zero, Vector2.zero, false, false);
		Bt2.AddTex(2, Resources.Load("Std/Tex/Dialog/Fun2") as Texture2D);
		Bt2.InputDown += delegate() {
			m_Value = Bt2.GetValue();
		};

		Bt3 = new ButtonValue<int>(3, "3", Vector2.zero, Vector2.zero, false, false);
		Bt3.AddTex(3, Resources.Load("Std/Tex/Dialog/Fun3") as Texture2D);
		Bt3.InputDown += delegate() {
			m_Value = Bt3.GetValue();
		};

		Bt4 = new ButtonValue<int>(4, "4", Vector2.zero, Vector2.zero, false, false);
		Bt4.AddTex(4, Resources.Load("Std/Tex/Dialog/Fun4") as Texture2D);
		Bt4.InputDown += delegate() {
			m_Value = Bt4.GetValue();
		};

		// _func may be null, and combining a null delegate leaves the handler list unchanged.
		Bt.InputDown += _func;
		Bt1.InputDown += _func;
		Bt2.InputDown += _func;
		Bt3.InputDown += _func;
		Bt4.InputDown += _func;

		AddButton(Bt);
		AddButton(Bt1);
		AddButton(Bt2);
		AddButton(Bt3);
		AddButton(Bt4);

		// Each button's index in this list equals its value, which lets Draw look up the chosen
		// button by m_Value.
		m_LBtFun.Add(Bt);
		m_LBtFun.Add(Bt1);
		m_LBtFun.Add(Bt2);
		m_LBtFun.Add(Bt3);
		m_LBtFun.Add(Bt4);
	}

	public override void Draw() {
		base.Draw();

		// The range check keeps Draw from indexing outside the list.
		if (m_Value >= 0 && m_Value < m_LBtFun.Count) {
			Rect rct = m_LBtFun[m_Value].GetScreenRect();
			GUIUtil.GUIDrawRect(rct, Color.red);
		}

	}

	public int GetValue() {
		return m_Value;
	}

}
