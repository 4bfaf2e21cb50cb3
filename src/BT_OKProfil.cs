/*
 * A click calls the edit-profile scene's OK-or-delete handler with false.
 */
using UnityEngine;

public class BT_OKProfil : MonoBehaviour 
{
	void OnMouseUpAsButton () 
    {
        ((ScMenuEditProfile)ScBase.m_ScBaseInst).OnClickButtonOkOrDelete(false);
	}
}
