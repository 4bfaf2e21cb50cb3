/*
 * Runs a horizontal strip of equally sized items that the user drags and flings through MouseUtil
 * events. Init must come first: it sizes the strip, sets the slide limits, creates a screen-sized
 * RenderTexture and switches the slider on. Each Update turns drag events into a slide position
 * and a decaying fling speed, clamps the position, and passes the first item's position to
 * m_ComputePos. Draw calls m_DrawFunc.
 */
using UnityEngine;

public class Sliders
{
	public bool m_SlideActive = false;
	public MouseUtil m_MouseUtil;						// Mouse util for sliding events.
	private float m_SlideDeckAnchor;					// Deck position when sliding.
	private float m_SlideSpeedSign = 1.0f;				// sliding sign
	private float m_SlideSpeed = 0.0f;					// speed of the sliding.
	private Vector2 m_SlidePos = Vector2.zero;          // Slide position on screen.
	private bool m_Sliding = false;						// Is the user sliding.
	public Vector2 m_ObjSize = Vector2.zero;
	public Vector2 m_InterSize = Vector2.zero;
	private float m_PosMin = 0.0f;						// Pos for the left border.
	private float m_PosMax = 0.0f;						// Pos for the right border.
	public GUIRect m_RectSlide;
	public int m_ObjCount = 0;
	public Vector2 m_TotalSize = Vector2.zero;
	public SliderUtil m_SlideUtil;
	public bool m_DrawBox = true;
	public bool m_ShowRect = true;
	private Rect m_InsideRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public RenderTexture m_RendTex;
	public delegate void FuncD();
	public delegate void Func(Vector2 _posElem0, Rect _rctSlide);

	private Vector2 m_ScreenSize = Vector2.zero;
	public Texture2D m_TexCleaner;

	public Sliders(MouseUtil _mouse)
	{
		m_MouseUtil = _mouse;
		m_SlideUtil = new SliderUtil();
		m_RectSlide = new GUIRect(Vector2.zero, Vector2.zero);
	}

	public event FuncD m_DrawFunc;
	public event Func m_ComputePos;

	public void Init(GUIRect _guiRct, int _nbrObj, Vector2 _sizeObj, Vector2 _interSize)
	{
		m_ScreenSize = GeometryUtil.GetSizeFromRect(ScreenMgr.GetScreenStandard());

		m_RectSlide = _guiRct;
		m_ObjCount = _nbrObj;
		m_ObjSize = _sizeObj;
		m_InterSize = _interSize;
		// Total strip width: 5 items of 100 with gaps of 20 give 600; only x is set.
		m_TotalSize.x = (m_ObjSize.x + m_InterSize.x) * m_ObjCount;

		m_SlideActive = true;

		m_TexCleaner = (Texture2D)Resources.Load("Std/Tex/Simple/TextureCleaner");

		m_RendTex = new RenderTexture((int)(m_ScreenSize.x), (int)(m_ScreenSize.y), 0, RenderTextureFormat.ARGB32);
		// Normalised rect with y flipped from GUI coordinates: rect y = 100 and height = 200 on a
		// 768-high texture give y = (768 - 300) / 768, about 0.61.
		m_InsideRect = new Rect(
			m_RectSlide.OriginRect.x / m_RendTex.width,
			(m_RendTex.height - (m_RectSlide.OriginRect.y + m_RectSlide.OriginRect.height)) / m_RendTex.height,
			m_RectSlide.OriginRect.width / m_RendTex.width,
			m_RectSlide.OriginRect.height / m_RendTex.height);

		Graphics.Blit(m_TexCleaner, m_RendTex);

		m_SlidePos = m_TotalSize;

		// A 600 strip in a 400 rect gives limits -100 to 500, so the start at 600 is clamped to
		// 500 and then offset to 450 for 100-wide items.
		m_PosMin = -(m_ObjCount * (m_ObjSize.x + m_InterSize.x) / 2.0f) + m_RectSlide.OriginRect.width / 2.0f;
		m_PosMax = m_ObjCount * (m_ObjSize.x + m_InterSize.x) / 2.0f + m_RectSlide.OriginRect.width / 2.0f;
		CheckSlidePosLimits();
		InitSlidePosXOffset();
	}

	public void Init(Vector2 _pos, Vector2 _size, int _nbrObj, Vector2 _sizeObj, Vector2 _interSize)
	{
		Init(new GUIRect(_pos, _size), _nbrObj, _sizeObj, _interSize);
	}

	public void Init(Rect _rctSlider, int _nbrObj, Vector2 _sizeObj, Vector2 _interSize)
	{
		Init(new GUIRect(_rctSlider), _nbrObj, _sizeObj, _interSize);
	}

	private void InitSlidePosXOffset()
	{
		m_SlidePos.x -= m_ObjSize.x / 2.0f;
	}

	public void SetSlidePosFromIndex(int _Index)
	{
		float l_Range = m_PosMax - m_PosMin;
		// Higher indexes map to lower positions: with limits -100 to 500 and 5 items, index 0
		// gives 380 and index 4 gives -100; the result is not clamped here.
		float l_Pos = m_PosMin + (m_ObjCount - (_Index + 1)) * l_Range / m_ObjCount;
		m_SlidePos.x = l_Pos;
	}

	public void SetSlidePos(Vector2 _Pos)
	{
		m_SlidePos = _Pos;
	}

	public Vector2 GetSlidePos()
	{
		return m_SlidePos;
	}

	public void CheckScreenSize()
	{
		Vector2 l_NewSize = GeometryUtil.GetSizeFromRect(ScreenMgr.GetScreenStandard());
		if (l_NewSize.x != m_ScreenSize.x || l_NewSize.y != m_ScreenSize.y)
		{
			m_ScreenSize = GeometryUtil.GetSizeFromRect(ScreenMgr.GetScreenStandard());
			// The old texture is released before one matching the new standard screen size
			// replaces it.
			m_RendTex.Release();
			m_RendTex = new RenderTexture((int)(m_ScreenSize.x), (int)(m_ScreenSize.y), 0, RenderTextureFormat.ARGB32);
		}
	}

	public void Update()
	{
		if (!m_SlideActive)
		{
			return;
		}

		CheckScreenSize();

		m_InsideRect = new Rect(
			m_RectSlide.OriginRect.x / m_RendTex.width,
			(m_RendTex.height - (m_RectSlide.OriginRect.y + m_RectSlide.OriginRect.height)) / m_RendTex.height,
			m_RectSlide.OriginRect.width / m_RendTex.width,
			m_RectSlide.OriginRect.height / m_RendTex.height);

		if (m_MouseUtil != null)
		{
			if (m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
			{
				// Grabbing inside the rect anchors the drag at the current position and resets the
				// speed samples and speed.
				if (m_RectSlide.ContainsScreenPnt(m_MouseUtil.m_CurrentEvt.m_MousePos))
				{
					m_SlideDeckAnchor = m_SlidePos.x;
					m_SlideUtil.SetStartingSlidePos(m_SlideDeckAnchor);
					m_SlideSpeed = 0.0f;
				}
			}

			if (m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
			{
				if (m_RectSlide.ContainsScreenPnt(m_MouseUtil.m_CurrentEvt.m_MouseStartPos))
				{
					// Only drags that started inside the rect and move more horizontally than
					// vertically move the strip.
					if (Mathf.Abs(m_MouseUtil.m_CurrentEvt.m_RealPos.x - m_MouseUtil.m_CurrentEvt.m_StartRealPos.x)
						> Mathf.Abs(m_MouseUtil.m_CurrentEvt.m_RealPos.y - m_MouseUtil.m_CurrentEvt.m_StartRealPos.y))
					{
						m_Sliding = true;
						m_SlidePos.x = m_SlideDeckAnchor + m_MouseUtil.m_CurrentEvt.m_RealPos.x - m_MouseUtil.m_CurrentEvt.m_StartRealPos.x;
						m_SlideUtil.AddSlidePos(m_SlidePos.x);
					}
				}
			}

			if (m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
			{
				if (m_MouseUtil.m_DoEmit)
				{
					if (m_Sliding)
					{
						m_SlideSpeed = m_SlideUtil.ComputeSpeed();
						// Fling speed is capped at Screen.width units per second in either
						// direction.
						if (Mathf.Abs(m_SlideSpeed) > Screen.width)
						{
							m_SlideSpeed = Mathf.Sign(m_SlideSpeed) * Screen.width;
						}
						m_SlideSpeedSign = Mathf.Sign(m_SlideSpeed);
					}
				}
			}

			if (m_SlideSpeed != 0.0f)
			{
				if (m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp
					&& m_MouseUtil.m_DoEmit)
				{
					// A click-up while coasting zeroes the speed before this frame's step, so the
					// strip stops at once.
					m_SlideSpeed = 0.0f;
					m_Sliding = false;
				}
				m_SlidePos.x += m_SlideSpeed * Time.deltaTime;
				// Deceleration is one screen width per second squared, so a capped fling stops
				// after about one second; when the speed changes sign it is zeroed instead of
				// reversing.
				m_SlideSpeed -= Time.deltaTime * Screen.width * m_SlideSpeedSign;
				if (Mathf.Sign(m_SlideSpeed) != m_SlideSpeedSign)
				{
					m_SlideSpeed = 0.0f;
					m_Sliding = false;
				}
			}

			// Hitting either limit ends any fling.
			if (CheckSlidePosLimits())
			{
				m_SlideSpeed = 0.0f;
				m_Sliding = false;
			}
		}

		if (m_ComputePos != null)
		{
			// With rect x = 100, strip width 600 and slide 450 the first item's x is 250; y
			// centres the item in the rect, e.g. 100 + (200 - 100) / 2 = 150.
			m_ComputePos(new Vector2(m_RectSlide.OriginRect.x - m_TotalSize.x / 2.0f + m_SlidePos.x, m_RectSlide.OriginRect.y + (m_RectSlide.OriginRect.height - m_ObjSize.y) / 2.0f), m_RectSlide.OriginRect);
		}
	}

	private bool CheckSlidePosLimits()
	{
		if (m_SlidePos.x < m_PosMin)
		{
			m_SlidePos.x = m_PosMin;
			return true;
		}
		if (m_SlidePos.x > m_PosMax)
		{
			m_SlidePos.x = m_PosMax;
			return true;
		}
		return false;
	}

	public void Draw()
	{
		if (!m_SlideActive)
		{
			return;
		}

		if (m_DrawFunc != null)
		{
			if (m_DrawBox)
			{
				GUI.Box(m_RectSlide.ScreenRect, string.Empty);
			}

			m_DrawFunc();

			FontMgr.GUILabel(new Rect(300, 0, 200, 50), (m_SlidePos).ToString(), 0, TextAnchor.UpperLeft, false, true);
		}

		if (m_ShowRect)
		{
			GUIUtil.GUIDrawRect(m_RectSlide.ScreenRect, Color.white);
		}
	}
}
