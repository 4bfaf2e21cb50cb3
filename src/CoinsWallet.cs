/*
 * Tracks a level's coin count and draws it as a HUD counter with a coin icon over a background.
 * Coins gained from points, lines or AddCoins are also reported to the level's undo manager;
 * RemoveCoins and SetCoins change the count without reporting it. Once StartAnimation is called,
 * Update drains the count toward zero at a fixed rate, and OnGUI shows the current value.
 */
using UnityEngine;

public class CoinsWallet
{
	public CoinsWallet()
	{
		m_TexCoin = Resources.Load("Skin/Mario/piece") as Texture2D;
		m_TexCoinsBg = Resources.Load ("Images/Buttons/CoinsBg") as Texture2D;
		// All three rects are in reference-screen coordinates offset from m_RefPos and are scaled
		// to the real screen only when drawn. The two texture rects take their size from the
		// loaded images.
		m_RectCoinBgTex = new Rect (m_RefPos.x, m_RefPos.y, m_TexCoinsBg.width, m_TexCoinsBg.height);
		m_RectCoinTex = new Rect (m_RefPos.x + 10f, m_RefPos.y + 17f, m_TexCoin.width, m_TexCoin.height);
		m_RectCoinLabel = new Rect (m_RefPos.x + 45f, m_RefPos.y + 20f, 110f, 30f);
		Init ();
	}
	public Vector2 GetCoinsPos()
	{
		// Returns a point offset from the coin icon's centre, still in reference-screen
		// coordinates and not adapted to the actual screen.
		return m_RectCoinTex.center + new Vector2(18f, 29f);
	}
	public void Init()
	{
		m_NbCoins = 0;
		m_WalletAnimStarted = false;
		m_CoinsWalletAnim = 0f;
	}
	public void StartAnimation()
	{
		// Only the first call takes effect until Init clears the flag, so repeated calls do not
		// restart the drain.
		if (m_WalletAnimStarted)
			return;
		m_WalletAnimStarted = true;
		m_CoinsWalletAnim = m_NbCoins; 
		m_WalletAnimStartTime = Time.time;
		// The duration is the time needed to drain the count at m_WalletDecreaseSpeed coins per
		// second; for example, 50 coins at 10 per second gives 5 seconds.
		m_WalletAnimDuration = m_NbCoins / m_WalletDecreaseSpeed;
	}
	public void AddCoinsToPlayer()
	{
		PlPlayerMgr.m_CurrentPlayer.AddCoins (m_NbCoins);
	}
	public void AddCoinsFromPoint()
	{
		m_NbCoins += m_CoinsFromPointValue;
		LvInst.m_Inst.m_UndoMgr.AddCoinsGain (m_CoinsFromPointValue);
	}
	public void AddCoinsFromLine()
	{
		m_NbCoins += m_CoinsFromLineValue;
		LvInst.m_Inst.m_UndoMgr.AddCoinsGain (m_CoinsFromLineValue);
	}
	public void RemoveCoins(int _NbCoins)
	{
		m_NbCoins -= _NbCoins;
	}
	public void AddCoins(int _NbCoins, bool _StoreForUndo = true)
	{
		m_NbCoins += _NbCoins;
		if(_StoreForUndo)
			LvInst.m_Inst.m_UndoMgr.AddCoinsGain (_NbCoins);
	}
	public void SetCoins(int _NbCoins)
	{
		m_NbCoins = _NbCoins;
	}
	public int GetCoins()
	{
		return m_NbCoins;
	}
	public void Update()
	{
		if (m_WalletAnimStarted) {
			// Once the duration has passed, the count is left as it is.
			if (Time.time > m_WalletAnimStartTime + m_WalletAnimDuration)
				return;
			m_CoinsWalletAnim -= m_WalletDecreaseSpeed * Time.deltaTime;
			m_CoinsWalletAnim = Mathf.Max (m_CoinsWalletAnim, 0f);
			// The drain value is clamped at zero and floored into m_NbCoins itself, so 49.4
			// becomes 49, and GetCoins and AddCoinsToPlayer see the drained count too.
			m_NbCoins = Mathf.FloorToInt (m_CoinsWalletAnim);
		}
	}
	public void OnGUI()
	{
		GUI.DrawTexture (GUIUtil.AdaptToScreenR( m_RectCoinBgTex), m_TexCoinsBg);
		GUI.DrawTexture (GUIUtil.AdaptToScreenR(m_RectCoinTex), m_TexCoin);
		FontMgr.SetStyle ("Slappy");
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(m_RectCoinLabel), "x " + m_NbCoins, Color.black, 2, TextAnchor.MiddleLeft, false);
		FontMgr.SetBasicStyle ();
	}
	private int m_NbCoins;
	private float m_CoinsWalletAnim;
	private float m_WalletDecreaseSpeed = 10f;
	private bool m_WalletAnimStarted;
	private float m_WalletAnimStartTime;
	private float m_WalletAnimDuration;
	private int m_CoinsFromPointValue = 20;
	private int m_CoinsFromLineValue = 1;
	private Rect m_RectCoinTex;
	private Rect m_RectCoinBgTex;
	private Rect m_RectCoinLabel;
	private Texture2D m_TexCoin;
	private Texture2D m_TexCoinsBg;
	private Vector2 m_RefPos = new Vector2(3f, 80f);
}
