/*
 * Enables this collider only while its first child is active in the hierarchy, and forwards clicks
 * to the linked BT_Polydex.
 */
using UnityEngine;

public class BT_PolydexCollider : MonoBehaviour {

    public BT_Polydex m_BtPoly;
	
	// Update is called once per frame
	void Update () {
        
    bool condon = true ;

        GetComponent<Collider>().enabled = transform.GetChild(0).gameObject.activeInHierarchy == condon;
        
	}
    void OnMouseUpAsButton()
    {
        m_BtPoly.Click();
    }
}
