/*
 * Clicking this object asks the intro scene instance to load the about menu.
 */
using UnityEngine;

public class BT_About : MonoBehaviour 
{
	void OnMouseUpAsButton () 
    {
        {
            ScIntro.m_Inst.OnClickLoadAboutMenu();
        }
	}
}
