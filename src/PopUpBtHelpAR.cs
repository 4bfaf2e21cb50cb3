/*
 * Help-popup button that calls its HpMgr's OnGetLRuleUsed and counts a help use in GamingStatsMgr.
 * Its label is set once in Start.
 */
using UnityEngine;



public class PopUpBtHelpAR : MonoBehaviour
{
    public PopupHelp m_HelpPop  = null;

	public bool m_Localised = true;
	public string m_YourText = string.Empty;
	public TextMesh m_TextMesh = null;

	// Use this for initialization
	void Start ()
	{	
		SetText (m_YourText,m_Localised);
    }

	/// <summary>
	/// Unity calls this only when the mouse is released over the collider it was pressed on.
	/// </summary>
	void OnMouseUpAsButton ()
	{
		m_HelpPop.m_HpMgr.OnGetLRuleUsed();
        GamingStatsMgr.GetInstance().NotifyLevelHelp();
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
}
