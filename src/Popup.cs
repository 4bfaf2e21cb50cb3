/*
 * Yes/no popup whose text, two answer buttons and background are hidden in Awake and toggled
 * together by Open and Close. Each toggle updates m_IsOpen and raises the matching event. Answer
 * clicks arrive through PopupPositiv and PopupNegativ, and raise their own events without closing
 * the popup.
 */
using UnityEngine;


public class Popup : MonoBehaviour
{
	public bool m_Localised = false;
	public string m_YourText = string.Empty;
	public TextMesh m_TextMesh;

	public GameObject m_PositivAnswer = null;
	public GameObject m_NegativAnswer = null;
	public GameObject m_BackGround = null;

	private bool m_IsOpen = false;

	public delegate void EventPopup();
    public event EventPopup m_EvtOpen;
	public event EventPopup m_EvtClose;
	
	public event EventPopup m_EvtOnClickPositiv;
	public event EventPopup m_EvtOnClickNegativ;

	// Use this for initialization
	void Awake ()
	{
		// Everything starts hidden; Start still sets the text, so it is ready when Open shows it.
		m_TextMesh.gameObject.SetActive(false);
		m_PositivAnswer.SetActive(false);
		m_NegativAnswer.SetActive(false);
		m_BackGround.SetActive(false);
	}

	public void Open ()
	{
		m_TextMesh.gameObject.SetActive(true);
		m_PositivAnswer.SetActive(true);
		m_NegativAnswer.SetActive(true);
		m_BackGround.SetActive(true);
		m_IsOpen = true;
		// The null check avoids invoking an event that has no subscribers.
		if(m_EvtOpen != null)
			m_EvtOpen.Invoke();
	}

	public void Close ()
	{
		m_TextMesh.gameObject.SetActive(false);
		m_PositivAnswer.SetActive(false);
		m_NegativAnswer.SetActive(false);
		m_BackGround.SetActive(false);
		m_IsOpen = false;
		if(m_EvtClose != null)
			m_EvtClose.Invoke();
	}

	public bool GetIsopen ()
	{
		return m_IsOpen;
	}

	// Use this for initialization
	void Start ()
	{	
		SetText (m_YourText,m_Localised);
	}

	public void SetText (string _txt,bool _localised)
	{
		m_Localised = _localised;
		string strText = string.Empty;
		if (m_Localised)
			strText = TextMgr.Get (m_YourText);
		else
			strText = m_YourText;
		m_TextMesh.text = strText;
	}

	public void ClickPositiv ()
	{
		if(m_EvtOnClickPositiv != null)
			m_EvtOnClickPositiv.Invoke();
	}
	public void ClickNegativ ()
	{
		if(m_EvtOnClickNegativ != null)
			m_EvtOnClickNegativ.Invoke();		
		// This is set after the listeners have run, so the input manager skips the frame that
		// follows the negative click.
		CbMgr.m_Inst.m_InputMgr.m_SkipNextFrame = true;

	}
}
