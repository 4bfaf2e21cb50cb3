/*
 * Next-slot button, deactivated on wake when at most one profile is allowed. A click advances the
 * intro profile slot and the shepherd by one.
 */
using UnityEngine;

public class BT_NextSlot : MonoBehaviour 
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
        ScIntro.m_Inst.GoToNextProfileSlot();
        m_ShepIntro.Increment(+1);
    }

}
