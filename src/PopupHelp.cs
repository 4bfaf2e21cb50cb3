/*
 * Help panel with close, next-rule, all-rules and support buttons. Awake hides everything. Start
 * links the panel to the level's HpMgr, both ways, and moves it onto the HpMgr's open/close
 * button. Open shows all parts and resets an age gate that was left opened; Close hides all of
 * them.
 */
using UnityEngine;

public class PopupHelp : MonoBehaviour
{
	public GameObject m_BackGround = null;
    public GameObject m_CloseBt = null;
    public  PopUpBtHelpNR m_BtNxtRule = null;
    public PopUpBtHelpAR m_BtAllRule    = null;
    public PopUpBtHelpSupport m_BtSupport = null;
    public HpMgr m_HpMgr = null;
    private bool m_IsOpen   = false;
	// Use this for initialization
	void Awake ()
	{	
        Close();
        
    }
    void Start()
    {
        m_HpMgr = LvInst.m_Inst.m_HpMgr;
        m_HpMgr.m_PopupHelp = this;
        Vector3 vec = GetWorldPosFromBt(m_HpMgr.m_BtHpOpCl);
        // The depth returned from the camera is replaced with -5.
        vec.z = -5;
        transform.position = vec;
    }

    /// <summary>
    /// The button's y is flipped against the standard screen height because GUI rects count y
    /// downward. For example, with a height of 768, a centre at y 100 becomes 668. The point is
    /// then scaled to the real screen and projected by the main camera.
    /// </summary>
    Vector3 GetWorldPosFromBt(Button _bt)
    {
        GameObject camera = GameObject.Find("Main Camera");

        Vector2 centerBt = _bt.GetRect().center;
        centerBt.y = ScreenMgr.ScreenStandard.height - centerBt.y;
        centerBt = GUIUtil.AdaptToScreen(centerBt, false);
        return  camera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(centerBt.x, centerBt.y, 0));
      
    }
	
	// Update is called once per frame
	void Update ()
	{
         
    }

    public void Close()
    {
		m_CloseBt.SetActive(false);
        m_BackGround.SetActive(false);

        m_BtAllRule.gameObject.SetActive(false);
        m_BtNxtRule.gameObject.SetActive(false);
        m_BtSupport.gameObject.SetActive(false);
        m_BtSupport.m_AgeGate.gameObject.SetActive(false);
        m_IsOpen = false;
    }
    public void Open()
    {
        m_CloseBt.SetActive(true);
        m_BackGround.SetActive(true);

        m_BtAllRule.gameObject.SetActive(true);
        m_BtNxtRule.gameObject.SetActive(true);
        m_BtSupport.gameObject.SetActive(true);
        // Resetting a gate left open makes it start over each time the panel opens.
        if (m_BtSupport.m_AgeGate.IsOpened )
        {
            m_BtSupport.m_AgeGate.Reset();
        }
        m_BtSupport.m_AgeGate.gameObject.SetActive(true);
        m_IsOpen = true;
    }
}
