/*
 * Slides a drawn clone of a source angle to a destination angle over m_MaxTime seconds, optionally
 * mirroring it on the way. The constructor fixes the move vector and the clock. StartAction
 * snapshots the context list. Update_LL moves the clone each frame until it ends the action
 * itself. EndAction then restores the destination and may mark it Constructed.
 */
using UnityEngine;
using System.Collections.Generic;

// <summary>
// ActCbPropagateAngle commande l'action de propagatation du snap et déclenche la reconstruction de la figure : on tire "l'angle" src et on le construit sur le cible.
// </summary>
public class ActCbPropagateAngle : ActCbSelectBase
{
    public static float m_MaxTime = 0.666f;
    private static InterpolateFct.Equations[] m_InterpFctType = new InterpolateFct.Equations[]{
        InterpolateFct.Equations.BounceEaseOut
        , InterpolateFct.Equations.CubicEaseIn
        , InterpolateFct.Equations.CubicEaseOut
        , InterpolateFct.Equations.QuadEaseIn
        , InterpolateFct.Equations.ExpoEaseOut
    };


    private EltAngleBase m_DestAngle;
    private EltAngleBase m_MovingAngle;
    private Vector2 m_MoveDir = Vector2.zero;
    private float m_MoveLength;
    private float m_CrtMoveLength;
    private Vector3 m_StartTransformPos = Vector3.zero;
    private bool m_FirstStepEnded = false;
    private bool m_DoScaleMinusOne = true;
    private bool m_EndActionDone = false;
    private List<EltBase> m_LEltStartContext = new List<EltBase>();


    // <summary>
    // Constructor
    // </summary>
    public ActCbPropagateAngle( EltAngleBase _StartAngle, EltAngleBase _DestAngle, bool _DoScaleMinusOne = true )
    {
        m_DestAngle = _DestAngle;
        // The animation acts on a clone, so the source angle's own position is left as it is.
        m_MovingAngle = (EltAngleBase)_StartAngle.Clone();
        m_MovingAngle.m_DrawElt = true;

        Vector3 lMoveVector = _DestAngle.m_Pnt - _StartAngle.m_Pnt;
        m_MoveLength = lMoveVector.magnitude;
        m_MoveDir = lMoveVector.normalized;
        // The clock starts here: StartAction overrides the base version without resetting
        // m_StartTime, so animation time counts from construction.
        m_StartTime = Time.time;
        m_DoScaleMinusOne = _DoScaleMinusOne;
        m_StartTransformPos = m_MovingAngle.m_Pnt;
        m_DestAngle.m_DrawElt = false;
        m_MovingAngle.Draw();

        m_DestAngle.m_DrawCollision = false;
    }

    // <summary>
    // Start the action.
    // </summary>
    public override void StartAction()
    {
        m_LEltStartContext.Clear();
        m_LEltStartContext.AddRange(CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext);
        m_EndActionDone = false;
    }

    private InterpolateFct.Equations GetRandomInterpFctType()
    {
        // With int arguments Random.Range excludes the upper bound, so any of the five entries can
        // be returned.
        int lRdId = Random.Range(0, m_InterpFctType.Length);
        return m_InterpFctType[lRdId];
    }

    // <summary>
    // Update the action.
    // </summary>
    public override bool Update_LL()
    {
        m_MovingAngle.m_DrawCollision = false;
        m_DestAngle.m_DrawElt = m_FirstStepEnded;

        float lCrtTime = Time.time - m_StartTime;

        // The destination's effect mesh is shrunk to zero on every animation frame and is only set
        // back to full scale once the clone has arrived.
        if (m_DestAngle != null && m_DestAngle.m_SkinBase != null && m_DestAngle.m_SkinBase.m_SkinFxMeshBehaviour != null)
       {
            m_DestAngle.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.transform.localScale = Vector3.zero;
        }

        if (lCrtTime > m_MaxTime)
        {
            // The first frame past m_MaxTime clamps the time so the clone lands exactly on the
            // destination. The next frame past it kills the clone and ends the action.
            if (!m_FirstStepEnded)
            {
                m_FirstStepEnded = true;
                lCrtTime = m_MaxTime;
                m_DestAngle.m_DrawElt = true;
            }
            else
            {
                if (m_MovingAngle != null && m_DestAngle.m_SkinBase.m_SkinFxMeshBehaviour != null)
                {
                    m_DestAngle.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.transform.localScale = Vector3.one;
                    m_MovingAngle.m_SkinBase.Kill();
                    m_MovingAngle = null;
                }

                EndAction();
                return false;
            }
        }

        m_CrtMoveLength = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, lCrtTime, 0, m_MoveLength, m_MaxTime);

        if (m_DoScaleMinusOne)
        {
            // The X scale runs from 1 at the start through 0 halfway to -1 on arrival, flipping
            // the clone along m_MoveDir. For example, with m_MoveLength 4 and 2 covered, 1 - 2*2/4
            // = 0.
            Vector3 lScaleFact = new Vector3(1.0f - (2.0f * m_CrtMoveLength / m_MoveLength), 1.0f, 1.0f);
            m_MovingAngle.SetLocalScale(lScaleFact, m_MoveDir);
        }

        Vector2 lMoveVector = m_MoveDir * m_CrtMoveLength;
        m_MovingAngle.SetLocalPosition(m_StartTransformPos + new Vector3(lMoveVector.x, lMoveVector.y));

        return true;
    }

    // <summary>
    // End the action.
    // </summary>
    public override void EndAction()
    {
        // This guard makes the body run once, so a later call after Update_LL has ended the action
        // does nothing.
        if (!m_EndActionDone)
        {
            
            LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;
            m_DestAngle.m_DrawCollision = true;
            m_DestAngle.m_DrawElt = true;
            
            if (m_MovingAngle != null)
            {
                m_MovingAngle.m_SkinBase.Kill();
                m_MovingAngle = null;
            }

            // The destination is set Constructed only when EltListComparaison of the current
            // context against the StartAction snapshot returns false.
            if (!EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, m_LEltStartContext))
            {
                m_DestAngle.SetState(EltBase.State.Constructed, true);
            }

            m_EndActionDone = true;
        }
    }


    // <summary>
    // Draw the moving and destination angles.
    // </summary>
    public override bool OnGUI()
    {
       if (m_MovingAngle != null) { m_MovingAngle.Draw(); }
       if (m_DestAngle != null) { m_DestAngle.Draw(); }

       return base.OnGUI();
    }

    // <summary>
    // Get moving angle position.
    // </summary>
    public Vector2 GetMovingAnglePos() {

        if ( m_MovingAngle != null) { return m_MovingAngle.m_Pnt; }
        if ( m_DestAngle != null ) { return m_DestAngle.m_Pnt; }

        // (-1, -1) is returned when both the clone and the destination are null.
        return Vector2.one*-1 ;
    }
}
