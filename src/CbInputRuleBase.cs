/*
 * Base class for input rules driven by mouse drags. DragStart, DragMove and DragEnd forward the
 * event to the overridable Start, Move and End hooks. DragEnd then also calls ExecuteCb. Draw
 * calls DrawFeedBack only while m_ShowFeedBack is set.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CbInputRuleBase<T> {
    public List<CbSubRuleBase> m_LSubRules;
    public CbSubRuleBase m_CurrentSubRule = null;

    public bool m_CbIsActive = true;
    
    public bool m_ShowFeedBack = true;

    public CbInputRuleBase() { 
        m_LSubRules = new List<CbSubRuleBase>(); 
    }

    public virtual void ExecuteCb() { }

    public void DragStart(MouseUtil.Evt _Evt) {
        Start(_Evt);
    }

    public void DragMove(MouseUtil.Evt _Evt) {
        Move(_Evt);
    }

    public void DragEnd(MouseUtil.Evt _Evt) {
        End(_Evt);
        // ExecuteCb runs after End, so it sees whatever state End has left behind.
        ExecuteCb();
    }

    protected virtual void Start(MouseUtil.Evt _Evt) { }

    protected virtual void Move(MouseUtil.Evt _Evt) { }

    protected virtual void End(MouseUtil.Evt _Evt) { }

    public void Draw() {
        if (m_ShowFeedBack)
            DrawFeedBack();
    }
    public virtual void DrawFeedBack() { }

    /// <summary>
    /// By default a rule rejects every element; subclasses override this to opt in.
    /// </summary>
    public virtual bool AcceptRule(EltBase _elt) { return false; }

}

public class CbSubRuleBase {
    public CbSubRuleBase() { }
    public virtual void Update() { }
}
