/*
 * Plays the click sound, then opens the address stored in m_Lien.
 */
using UnityEngine;

public class Bt_PBHyperLien : MonoBehaviour {
    public string m_Lien = string.Empty;

    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();

        ScIntro.OpenUrl(m_Lien);
    }
}
