/*
 * Eases a Vector2 by running two ActionInterpolate children, one per axis, inside a private
 * ActionParallel built in StartAction. The children's callbacks write their axis into m_Result,
 * and this action fires its own m_UpdateValue after each step.
 */
using UnityEngine;

/// <summary>
/// Interpole un vecteur dans le temps
/// </summary>
public class ActionInterpolateVec : ActionBase
{
    public delegate void Fct();

    private bool m_DoAction;
    private Vector2 m_Result = Vector2.zero;
    private Vector2 m_StartValue = Vector2.zero;
    private Vector2 m_EndValue = Vector2.zero;
    private float m_Duration;
    private InterpolateFct.Equations m_InterpolType;
    private ActionParallel m_ActP;

    public event Fct m_UpdateValue;

    public ActionInterpolateVec(InterpolateFct.Equations _fct, Vector2 _startV, Vector2 _endV, float _duration, Fct _func = null)
    {
        m_StartValue = _startV;
        m_EndValue = _endV;
        m_Duration = _duration;
        m_InterpolType = _fct;

        m_UpdateValue = _func;
    }

    public override void StartAction()
    {
        m_DoAction = true;

        m_ActP = new ActionParallel();

        ActionInterpolate ActInterX = new ActionInterpolate(m_InterpolType, m_StartValue.x, m_EndValue.x, m_Duration);
        ActionInterpolate ActInterY = new ActionInterpolate(m_InterpolType, m_StartValue.y, m_EndValue.y, m_Duration);

        // Each callback copies its child's current value into one component, so both axes share
        // the same easing and duration.
        ActInterX.m_UpdateValue += () => { m_Result.x = ActInterX.GetValue(); };
        ActInterY.m_UpdateValue += () => { m_Result.y = ActInterY.GetValue(); };

        m_ActP.AddAction(ActInterX);
        m_ActP.AddAction(ActInterY);

        m_ActP.StartAction();
    }

    public override bool Update_LL()
    {
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }

        // Steps the parallel directly, not through a manager; once it reports false, the next
        // update ends this action and snaps the result to the end value.
        m_DoAction = m_ActP.Update_LL();
        if (m_UpdateValue != null)
            m_UpdateValue();

        return true;
    }

    public Vector2 GetValue()
    {
        return m_Result;
    }

    public override void EndAction()
    {
        m_Result = m_EndValue;
        if (m_UpdateValue != null)
            m_UpdateValue();
    }
}
