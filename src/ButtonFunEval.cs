/*
 * Five-step integer slider from 0 to 4, starting at 2, with one face texture for each step value.
 */
using UnityEngine;

public class ButtonFunEval : ButtonSlideValue<int> {

	public ButtonFunEval()
		: base(2, 0, 4, 220f, "BtFunEval", new Vector2(0.5f, 0.8f), new Vector2(60, 60)) {

		m_BtValue.m_ReleaseTime = 0;

		for (int i = 0; i < 5; i++) {
			m_BtValue.AddTex(i, Resources.Load("Std/Tex/Dialog/Fun" + i) as Texture2D);
		}

		m_Value = 0.5f;
	}
}
