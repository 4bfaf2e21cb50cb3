/*
 * Start activates this button only when a player is selected and sets its localized label. A click
 * in the Select state calls the edit-profile scene's destroy handler.
 */
using UnityEngine;

public class BT_DeleteProfil : MonoBehaviour 
{
    public TextMesh m_BtSupress;
    void Start()
    {
        gameObject.SetActive(PlPlayerMgr.m_IsPlayerSelected);
        m_BtSupress.text = TextMgr.Get("Profile.Delete");
    }
	void OnMouseUpAsButton () 
    {
        if (ScMenuEditProfile.m_WhichMenu != ScMenuEditProfile.State.Select)
            return ;
        ((ScMenuEditProfile)ScBase.m_ScBaseInst).OnClickButtonDestroy();
	}
}
