/*
 * Slider for an int, float or enum value, made of a track button and a draggable ButtonValue thumb
 * with a cursor icon. On each update the thumb snaps to the stored fraction unless it is being
 * dragged. The fraction is then recomputed from the thumb's x against the track, mapped into min
 * to max by type, and written back into the thumb. Born pins the thumb to a track end when it is
 * dragged past an edge, and GetValue reads the value back from the thumb.
 */
using UnityEngine;
using System;

public class ButtonSlideValue<T> : Button {
	/// <summary>
	/// Track length in pixels, and the divisor that turns the thumb offset into a fraction.
	/// </summary>
	public float m_SizeSlider = 50;

	public enum Mode {
		HORI, VERTI
	}

	public Mode m_Mode;


	/// <summary>
	/// Type key for ComputeValue: the full type name, or "Enum".
	/// </summary>
	private string m_VType = string.Empty;
	private T m_StartValue;
	private T m_MinValue;
	private T m_MaxValue;

	//ButtonValue that displays the value, move with the cursor
	public ButtonValue<T> m_BtValue;

	Texture2D m_TexSlider;
	Texture2D m_TexCurseur;

	//Position of the bt along the slider, as a fraction of SizeSlider
	protected float m_Value;

	/// <summary>
	/// Pixel border for drawing the track and for the edge thresholds in Born.
	/// </summary>
	private int m_Border = 10;

	public Rect m_RctCurseur = new Rect(0, 0, 0, 0);

	public ButtonSlideValue(ButtonValue<T> _BtV, T _startValue, T _minValue, T _maxValue, float _sizeSlide, string _name, Vector2 _pos, Vector2 _size)
		: base(_name, _pos, new Vector2(_sizeSlide, 10)) {
		InitSlideBt(_BtV, _startValue, _minValue, _maxValue, _sizeSlide, _name, _pos, _size);
	}

	public ButtonSlideValue(T _startValue, T _minValue, T _maxValue, float _sizeSlide, string _name, Vector2 _pos, Vector2 _size)
		: base(_name, _pos, new Vector2(_sizeSlide, 10)) {
		InitSlideBt(null, _startValue, _minValue, _maxValue, _sizeSlide, _name, _pos, _size);
	}

	void InitSlideBt(ButtonValue<T> _BtV, T _startValue, T _minValue, T _maxValue, float _sizeSlide, string _name, Vector2 _pos, Vector2 _size) {
		if (_BtV != null) {
			m_BtValue = _BtV;
		}
		m_VType = typeof(T).ToString();

		if (m_StartValue.GetType().IsEnum) {
			m_VType = "Enum";

			int index = 0;
			foreach (T enuVal in Enum.GetValues(typeof(T))) {
				if (index == 0) {
					m_MinValue = enuVal;
				}

				index++;
				m_MaxValue = enuVal;
			}

		}

		m_TexSlider = Resources.Load("Std/Tex/Button/SliderC") as Texture2D;
		m_TexCurseur = Resources.Load("Std/Tex/Button/curseur") as Texture2D;
		m_RctCurseur.width = m_TexCurseur.width;
		m_RctCurseur.height = m_TexCurseur.height;

		m_SizeSlider = _sizeSlide;

		m_StartValue = _startValue;
		m_MinValue = _minValue;
		m_MaxValue = _maxValue;

		if (m_BtValue == null) {
			m_BtValue = new ButtonValue<T>(_startValue, "BtV", _pos, _size, false, false);
		} else {
			m_BtValue.Position = _pos;
			m_BtValue.Size = _size;
			m_BtValue.SetValue(_startValue);
		}

		m_BtValue.m_ReleaseTime = 0;

		Button.SetDragable(m_BtValue, true, false);


		BTUpdate += UpdateSlide;
		// Born runs on each input event of the thumb, so clamping happens during the drag.
		m_BtValue.InputArg += Born;


		Button.SetDragable(this, true, true);

		m_BtValue.SetValue(m_StartValue);

	}



	public override void Draw() {
		// Left and right borders of m_Border pixels keep the track's ends unstretched while its
		// middle stretches.
		Graphics.DrawTexture(m_GRct.ScreenRect, m_TexSlider, m_Border, m_Border, 0, 0);
		m_BtValue.Draw();
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctCurseur, false), m_TexCurseur);
	}

	T Encode(System.Object _obj) {
		return (T)_obj;
	}

	public void UpdateSlide() {
		m_BtValue.Update();

		// A thumb not being dragged snaps to the stored fraction; while dragging, only its
		// vertical inset is set so it stays above the cursor.
		if (!m_BtValue.m_IsDraging) {
			ScotchBt();
		} else {
			m_BtValue.PixelInset = new Vector2(0, -(m_RctCurseur.height * 1.5f + m_BtValue.m_GRct.OriginRect.height / 2));
		}

		
		// Recomputed every update, even during a drag, so the thumb's label follows it live.
		ComputeValue();

		// The cursor icon follows the thumb: it is synced to the thumb's rect, placed one cursor
		// height below its bottom, and shifted right by half the thumb's width.
		m_RctCurseur = GeometryUtil.SyncRectCenter(m_RctCurseur, GeometryUtil.GetPosFromRect(m_BtValue.m_GRct.OriginRect));
		m_RctCurseur.y = m_BtValue.m_GRct.OriginRect.yMax + m_TexCurseur.height;
		m_RctCurseur.x += m_BtValue.m_GRct.OriginRect.width / 2;
	}

	/// <summary>
	/// Interpolates from min to max by the fraction. With min 0 and max 4 at 0.5, this gives 2.
	/// </summary>
	int ComputeInt() {
		// Min and max pass through ToString and int.Parse, and the rounding makes 0.6 between 0
		// and 4 give 2.
		return int.Parse(m_MinValue.ToString()) + Mathf.RoundToInt((int.Parse(m_MaxValue.ToString()) - int.Parse(m_MinValue.ToString())) * m_Value);
	}

	/// <summary>
	/// Example: min 0, max 220 and fraction 0.25 give 55.
	/// </summary>
	float ComputeFloat() {
		return float.Parse(m_MinValue.ToString()) + (float.Parse(m_MaxValue.ToString()) - float.Parse(m_MinValue.ToString())) * m_Value;
	}

	/// <summary>
	/// Picks the value at index (int)(fraction × count); with 3 values, a fraction of 0.5 gives
	/// index 1, the second value.
	/// </summary>
	T ComputeEnum() {
		int iNbEnum = 0;
		int value = 0;

		iNbEnum = System.Enum.GetNames(typeof(T)).Length;

		value = (int)(m_Value * iNbEnum);

		int i = 0;
		foreach (T enuVal in Enum.GetValues(typeof(T))) {
			if (i == value) {

				return enuVal;
			}
			i++;
		}

		// When the index is past the end, as with fraction 1.0 and 3 values giving 3, this second
		// pass returns the last value.
		value = i;
		i = 0;
		foreach (T enuVal in Enum.GetValues(typeof(T))) {
			i++;
			if (i == value) {
				return enuVal;
			}
		}

		return m_StartValue;
	}

	public void ComputeValue() {
		// Example: a track at x 100 with size 220 and a 60-wide thumb at x 180 gives (180 - 100 +
		// 30) / 220 = 0.5.
		m_Value = (m_BtValue.m_GRct.OriginRect.x - m_GRct.OriginRect.x + m_BtValue.Size.x / 2) / m_SizeSlider;

		switch (m_VType) {
			case "System.Int16":
			case "System.Int32":
			case "System.Int64":
				// Convert.ChangeType turns the int result into T's own integer type before Encode
				// casts it to T.
				m_BtValue.SetValue(Encode(Convert.ChangeType(ComputeInt(), typeof(T))));
				break;

			case "System.Double":
			case "System.Float":
			case "System.Single":
				m_BtValue.SetValue(Encode(Convert.ChangeType(ComputeFloat(), typeof(T))));
				break;

			case "Enum":
				m_BtValue.SetValue(Encode(ComputeEnum()));
				break;

			default:
				// Unsupported types only log a message, and the thumb keeps its value.
				Debug.Log("Le type T:" + m_VType + " n'est pas pris en compte par ButtonValue<T>");
				break;
		}
	}

	public void ScotchBt() {
		// Example: track x 100, size 220 and fraction 0.5 put the thumb at pixel x 210, raised
		// above the cursor by 1.5 cursor heights plus half its own height.
		m_BtValue.Position = ScreenMgr.m_Inst.PixelToPctgScreen(new Vector2(m_GRct.OriginRect.x + (m_SizeSlider * m_Value), m_GRct.OriginRect.y));
		m_BtValue.PixelInset = new Vector2(0, -(m_RctCurseur.height * 1.5f + m_BtValue.m_GRct.OriginRect.height / 2));
	}

	public void Born(Button _bt) {
		// A thumb centre left of the track start plus the border snaps to the left end; one past
		// the track end minus twice the border snaps to the right end.
		if (m_BtValue.m_GRct.OriginRect.x + m_BtValue.m_GRct.OriginRect.width / 2 < m_GRct.OriginRect.x + m_Border) {
			m_BtValue.Position = ScreenMgr.m_Inst.PixelToPctgScreen(new Vector2(m_GRct.OriginRect.x, m_GRct.OriginRect.y));
			m_BtValue.PixelInset = new Vector2(0, -(m_RctCurseur.height * 1.5f + m_BtValue.m_GRct.OriginRect.height / 2));
		} else if (m_BtValue.m_GRct.OriginRect.x + m_BtValue.m_GRct.OriginRect.width / 2 > m_GRct.OriginRect.x + m_GRct.OriginRect.width - m_Border * 2) {
			m_BtValue.Position = ScreenMgr.m_Inst.PixelToPctgScreen(new Vector2(m_GRct.OriginRect.x + m_GRct.OriginRect.width, m_GRct.OriginRect.y));
			m_BtValue.PixelInset = new Vector2(0, -(m_RctCurseur.height * 1.5f + m_BtValue.m_GRct.OriginRect.height / 2));
		}
	}

	public T GetValue() {
		return m_BtValue.GetValue();
	}
}
