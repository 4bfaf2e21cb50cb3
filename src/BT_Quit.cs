/*
 * Quit button, hidden in the intro Question state or when the intro scene disallows it. A click in
 * the Intro state, while nothing is loading, asks for quit confirmation.
 */
using UnityEngine;

public class BT_Quit : MonoBehaviour 
{
    void OnMouseUpAsButton()
    {
        if (GOLoader.m_IsLoading)
        {
            return;
        }

        if (ScIntro.m_Inst.m_State == ScIntro.State.Intro)
        {
            ScIntro.m_Inst.OnApplicationQuitConfirm();
        }
    }

    void Update()
    {
        bool condon = true;
        if (ScIntro.m_Inst.m_State == ScIntro.State.Question)
        {
            condon = false;
        }

        condon &= ScIntro.CanShowQuitButton();
        GetComponent<Renderer>().enabled = condon;
        GetComponent<Collider>().enabled = condon;
    }
}
