/*
 * Button whose rectangle is resized by GUIUtil.ResizeRectToKeepRatio before it is placed; the
 * second constructor takes its position as a fraction of the reference screen. The greyed and
 * coins-locked textures are cleared so only the given texture is shown.
 */
using UnityEngine;

public class ButtonScreenRatio : Button {
	public ButtonScreenRatio(string _Name, Rect _R, Texture2D _texture)
		: base(_Name) {
		
		CreateButton_LL(_R, _texture);

	}

	public ButtonScreenRatio(string _Name, Vector2 _pos, Vector2 _size, Texture2D _texture) 
		: base(_Name) {

		// The position is scaled by GUIUtil.RefScreen, so (0.5, 0.5) is the middle of the
		// reference screen; the size stays in pixels.
		Rect toConvert = new Rect(_pos.x * GUIUtil.RefScreen.x, _pos.y * GUIUtil.RefScreen.y, _size.x, _size.y);

		CreateButton_LL(toConvert, _texture);
	}

	void CreateButton_LL(Rect _R, Texture2D _texture) {
		
		Rect final = GUIUtil.ResizeRectToKeepRatio(_R, true);
		Rect correctSizedRect = final;
		correctSizedRect = final;
		// The pixel inset is half the resized width and height.
		PixelInset = new Vector2(correctSizedRect.width / 2, correctSizedRect.height / 2);

		InitGuiRct(ScreenMgr.m_Inst.PixelToPctgScreen(GeometryUtil.GetPosFromRect(correctSizedRect)), GeometryUtil.GetSizeFromRect(correctSizedRect));

		m_Texture = _texture;

		m_GreyedTexture = null;
		m_CoinsLockedTexture = null;

		m_HasBeenClicked = false;
	}
}
