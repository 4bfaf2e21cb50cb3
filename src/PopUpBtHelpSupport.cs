/*
 * Help-popup button that puts an age gate in front of the support page. The gate starts hidden; a
 * click shows it and counts a help use. Once OnAgeGate is called back, the page opens in the
 * browser and the gate is hidden again.
 */
using UnityEngine;



public class PopUpBtHelpSupport : MonoBehaviour
{
    public PopupHelp m_HelpPop  = null;
    public AgeGatePopUp m_AgeGate = null;
    public bool m_Localised = true;
	public string m_YourText = string.Empty;
	public TextMesh m_TextMesh = null;

	// Use this for initialization
	void Start ()
	{	
		SetText (m_YourText,m_Localised);
        m_AgeGate.gameObject.SetActive(false);
    }

	void OnMouseUpAsButton ()
	{
        // The gate object is activated before Open so it is live when asked to open.
        m_AgeGate.gameObject.SetActive(true);
        GamingStatsMgr.GetInstance().NotifyLevelHelp();
        m_AgeGate.Open(OnAgeGate) ;
    }
    /// <summary>
    /// Passed to the gate as its callback, so it runs only after the gate calls it.
    /// </summary>
    void OnAgeGate()
    {
        Application.OpenURL("http://support.example/about/faq");
        m_AgeGate.gameObject.SetActive(false);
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
