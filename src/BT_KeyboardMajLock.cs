/*
 * Copies the edit-profile text menu's m_KeyMajuscule flag into MajLocked every frame. KeyboardMaj
 * is shown when the flag is set, and KeyboardMin otherwise.
 */
using UnityEngine;

public class BT_KeyboardMajLock : MonoBehaviour
{
    public bool MajLocked;

    public GameObject KeyboardMaj;
    public GameObject KeyboardMin;

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        MajLocked = ScMenuEditProfile.m_Inst.m_MenuText.m_KeyMajuscule;

        KeyboardMaj.GetComponent<Renderer>().enabled = MajLocked;
        KeyboardMin.GetComponent<Renderer>().enabled = !MajLocked;
    }
}
