/*
 * Fires one lightning beam from a center point to each angle's point, all at once. The
 * constructors gather the angles and the center. StartAction builds an ActionParallel of silent
 * ActionThunder beams that fade out over 0.3 s, and Update_LL and OnGUI pass through to it until
 * it finishes. Abort stops the group and drops it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


using System.Xml.Serialization;

public class ActionThunderAngle : ActionBase
{
    #region Memebers

    private bool                m_DoAction = false;

    public List<EltAngleBase>    m_LAngle           = new List<EltAngleBase>();
    private ActionParallel      m_ActP             = null;

    private float               m_Duration          = 1.0f;
    private Vector2             m_Center            = Vector2.zero;

    private List<EltBase>        m_LAngleBase        = null;

    #endregion Members

    #region Instanciation
    public ActionThunderAngle(float _duration, Vector2 _Dest, params EltAngleBase[] _AAngle)
    {
        m_Duration      = _duration;
        m_Center        = _Dest;

        m_LAngle.AddRange(_AAngle.ToList<EltAngleBase>());
    }

    public ActionThunderAngle(float _duration, Vector2 _Dest, List<EltAngleBase> _lAngle)
    {
        m_Duration      = _duration;
        m_Center        = _Dest;

        m_LAngle.AddRange(_lAngle);
    }

    public ActionThunderAngle(float _duration, EltShapeBase _shape)
    {
        m_Duration      = _duration;
        // The center is the middle of the shape's face rect. Each listed element is cast to
        // EltAngleBase, so any other element type throws InvalidCastException.
        m_Center        = _shape.GetFaceRct().center;
        List<EltBase> lAngle = _shape.GetListAngle();
        if (lAngle != null)
        {
            for (int i = 0; i < lAngle.Count; i++)
            {
                m_LAngle.Add((EltAngleBase) lAngle[i]);
            }
        }
    }

    #endregion Instanciation

    #region GameLoop
    public override void StartAction()
    {
        // With no angles, the action never starts running, and the first Update_LL ends it.
        if (m_LAngle.Count <= 0)
        {
            return;
        }

        m_DoAction          = true;

        m_ActP              = new ActionParallel();

        for (int i = 0; i < m_LAngle.Count; i++)
        {
            ActionThunder ActT = new ActionThunder(m_Center, m_LAngle[i].m_Pnt, m_Duration);
            ActT.SetFadeOut(true, 0.3f);
            // A halo alpha of 0 hides the end sprites; the tint call below keeps that alpha
            // because it is not forced.
            ActT.SetSnapAlpha(0.0f);
            ActT.m_PlaySound = false;

            // Every beam takes its color from the first angle.
            ActT.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(m_LAngle[0].GetHSVAngle()));
            ActT.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(m_LAngle[0].GetHSVAngle()));

            m_ActP.AddAction(ActT);
        }

        m_ActP.StartAction();
    }

    public override bool Update_LL()
    {
        if (!m_DoAction || m_ActP == null)
        {
            EndAction();
            return false;
        }

        // Returns true on the frame the group finishes; the next call ends the action.
        m_DoAction = m_ActP.Update_LL();

        return true;
    }

    public override bool OnGUI()
    {
        if (m_ActP != null)
            m_ActP.OnGUI();

        return true;
    }

    public override void EndAction()
    {
      
    }

    #endregion GameLoop

    #region Abort
    public override void Abort()
    {
        if (m_ActP != null)
        {
            m_ActP.Abort();
            m_ActP = null;
        }

        base.Abort();
    }

    #endregion Abort

    #region Getter Setter
    public List<EltBase> GetLAngleBase()
    {
        // Built on the first call only, so angles added to m_LAngle later do not appear in the
        // returned list.
        if (m_LAngleBase == null)
        {
            m_LAngleBase = new List<EltBase>();

            for (int i = 0; i < m_LAngle.Count; i++)
            {
                m_LAngleBase.Add( (EltBase) m_LAngle[i]);
            }
        }

        return m_LAngleBase;
    }

    #endregion Getter Setter
}
