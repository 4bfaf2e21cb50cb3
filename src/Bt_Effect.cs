/*
 * Plays a press animation on click, bouncing the object's scale up to 1.3 times its original size
 * and back. Each click queues a new two-step series in its own ActionMgr, which Update advances
 * every frame.
 */
using UnityEngine;

public class Bt_Effect : MonoBehaviour {
    ActionMgr m_ActMgr;
    Vector3 m_StartScale = Vector3.zero;
    // Use this for initialization
    void Start () {
        m_ActMgr = new ActionMgr();
        // Captured once, so repeated clicks scale from the original size each time and never
        // compound.
        m_StartScale = transform.localScale;
    }
    
    // Update is called once per frame
    void Update () {
        if (m_ActMgr != null)
            m_ActMgr.Update();
    }
    
    void OnMouseUpAsButton()
    {
        ActionSerie act = new ActionSerie();
        ActionInterpolate ActIntS = new ActionInterpolate(InterpolateFct.Equations.BounceEaseOut, 1f, 1.3f, 0.3f);
        ActIntS.m_UpdateValue += () => {
            transform.localScale = m_StartScale * ActIntS.GetValue();
        };

        ActionInterpolate ActIntE = new ActionInterpolate(InterpolateFct.Equations.BounceEaseOut, 1.3f, 1f, 0.3f);
        ActIntE.m_UpdateValue += () => {
            transform.localScale = m_StartScale * ActIntE.GetValue();
        };

        act.AddAction(ActIntS);
        act.AddAction(ActIntE);
        m_ActMgr.Add(act);
    }

   
}
