/*
 * Clicking this object asks the intro scene instance to load the profile menu.
 */
using UnityEngine;

public class BT_EditProfil : MonoBehaviour 
{
    void Awake()
    {
    }
	void OnMouseUpAsButton () 
    {
        {
            ScIntro.m_Inst.OnClickLoadProfileMenu();
        }
	}
}
