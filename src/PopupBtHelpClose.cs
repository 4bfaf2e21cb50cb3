/*
 * Click target that closes the help popup through its HpMgr.
 */
using UnityEngine;

public class PopupBtHelpClose : MonoBehaviour
{
    public PopupHelp    m_PopUpHelp;

    void OnMouseUpAsButton()
    {
        m_PopUpHelp.m_HpMgr.Close();
    }
}
