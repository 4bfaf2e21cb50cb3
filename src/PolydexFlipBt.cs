using UnityEngine;

public class PolydexFlipBt : MonoBehaviour {

    Polydex m_Polydex;
	// Use this for initialization
	void Start () 
    {
        if(m_Polydex == null && LvInst.m_Inst != null && LvInst.m_Inst.GetPolydex() != null)
        {
            m_Polydex = LvInst.m_Inst.GetPolydex();
        }

	}
	
	// Update is called once per frame
	void Update () {
	
    }

    void OnMouseUpAsButton()
    {
        m_Polydex.FlipBadge();
    }
}
