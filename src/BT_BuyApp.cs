using System;
using UnityEngine;

/// <summary>
/// Buy button of a More Games item; the popup gives it the action to run when tapped.
/// </summary>
public class BT_BuyApp : MonoBehaviour
{
    private Action m_ClickAction;

    public void SetClickAction(Action _Action)
    {
        this.m_ClickAction = _Action;
    }

    void OnMouseUpAsButton()
    {
        // Without an action set, the tap does nothing.
        if (this.m_ClickAction != null)
        {
            this.m_ClickAction();
        }
    }
}
