/*
 * Loads the Intro scene on click, and the Escape key triggers the same action.
 */
using UnityEngine;

public class Bt_PCBack : MonoBehaviour {
    void OnMouseUpAsButton()
    {
        ScBase.m_ScBaseInst.LoadLevel("Intro");
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnMouseUpAsButton();
        }
    }
}
