/*
 * Previous-slot button, deactivated on wake when at most one profile is allowed. A click moves the
 * intro profile slot and the shepherd back by one.
 */
using UnityEngine;

public class BT_PreviousSlot : MonoBehaviour 
{
    public ShepherdIntro m_ShepIntro;

    void Awake()
    {
        if (PrefMgr.GetMaxAllowedProfiles() <= 1)
        {
            gameObject.SetActive(false);
        }
    }

    void OnMouseUpAsButton()
    {
        ScIntro.m_Inst.GoToPrevProfileSlot();
        m_ShepIntro.Increment(-1);
    }

}
