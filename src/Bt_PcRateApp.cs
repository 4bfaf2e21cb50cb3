/*
 * Plays the click sound and opens the app-rating dialog.
 */
using UnityEngine;

public class Bt_PcRateApp : MonoBehaviour {
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();
        GameMgr.m_Instance.m_RateApp.OpenRateDialog();
    }
}
