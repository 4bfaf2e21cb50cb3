/*
 * Shows a rotated handle image at the middle of a length element. It runs while that length is
 * contextible and the only current context element is a circle. StartAction sizes the image from
 * the length, snapshots the context list and records itself in a static list, stopping an older
 * running action on the same length. Update_LL follows the length's midpoint and stops once the
 * context differs from the snapshot, and OnGUI draws the image turned along the segment.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Xml.Serialization;

public class ActionShowLengthZoneOncircle : ActionBase
{
    private static Texture2D m_TexDeg = null;

    /// <summary>
    /// Running instances, shared by all. An entry stays until its EndAction runs or ClearCache
    /// empties the list.
    /// </summary>
    private static List<ActionShowLengthZoneOncircle> m_LActSLZOC = new List<ActionShowLengthZoneOncircle>();

    private bool m_DoAction                 = false;

    private EltLength m_Length              = null;
    private Material m_Mat                  = null;
    private List<EltBase> m_LCurrentContext = null;

    Rect m_RctZoneDeg                       = new Rect(0f, 0f, 0f, 0f);
    float m_Angle                           = 0.0f;


    #region Actions

    public ActionShowLengthZoneOncircle(EltLength _length, Material _mat = null)
    {
        m_Length = _length;
        m_Mat    = _mat;
    }

    public override void StartAction()
    {
        if (m_TexDeg == null)
        {
            m_TexDeg = Resources.Load("Images/poignee") as Texture2D;
        }

        if (m_Mat == null)
        {
            m_Mat = m_Length.m_SkinBase.GetMaterial();
        }

        // The handle is a third of the length wide and keeps the image's aspect ratio. A length of
        // 120 with a 64 by 32 image gives 40 by 20, centered on the midpoint.
        m_RctZoneDeg.width      = m_Length.GetLength() / 3;
        m_RctZoneDeg.height     = m_RctZoneDeg.width * m_TexDeg.height / m_TexDeg.width;

        m_RctZoneDeg.x          = m_Length.GetMidPos().x - m_RctZoneDeg.width / 2;
        m_RctZoneDeg.y          = m_Length.GetMidPos().y - m_RctZoneDeg.height / 2;

        // Copy of the context at start, which Update_LL compares against the live context on every
        // frame.
        m_LCurrentContext = new List<EltBase>();
        m_LCurrentContext.AddRange(CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext);

        m_DoAction              =   m_Length.GetState() == EltBase.State.Contextible &&
                                    CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1 &&
                                    CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltCircle;

        // RAZ des anciens actions qui tourne
        for (int i = 0; i < m_LActSLZOC.Count; i++ )
        {
            // Only the first running action on the same length is stopped; its next Update_LL or
            // OnGUI then calls EndAction, which removes it from the list.
            if ( m_LActSLZOC[i] != null )
            {
                if ( m_LActSLZOC[i].m_DoAction && m_LActSLZOC[i].m_Length == this.m_Length)
                {
                    m_LActSLZOC[i].m_DoAction = false;
                    break;
                }
            }
        }

        // Insert actionptr into Action Database
        if ( m_DoAction )
        {
            m_LActSLZOC.Add(this);
        }

        // Direction from P2 to P1 in degrees. A difference of (0, 1) gives atan2 = pi/2, which
        // converts to about 90.
        Vector2 PentePt     = (m_Length.m_P1 - m_Length.m_P2).normalized;
        m_Angle = Mathf.Atan2(PentePt.y, PentePt.x);
        m_Angle = (m_Angle * 180) / 3.14159f;
    }

    public void UpdateAngle()
    {
        Vector2 PentePt     = (m_Length.m_P1 - m_Length.m_P2).normalized;
        m_Angle = Mathf.Atan2(PentePt.y, PentePt.x);
        m_Angle = (m_Angle * 180) / 3.14159f;
    }

    public override bool Update_LL()
    {
        
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        // Only the position follows the midpoint; the size set in StartAction stays fixed.
        m_RctZoneDeg.x          = m_Length.GetMidPos().x - m_RctZoneDeg.width / 2;
        m_RctZoneDeg.y          = m_Length.GetMidPos().y - m_RctZoneDeg.height / 2;



        m_DoAction              = (m_Length.GetState() == EltBase.State.Contextible && EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, m_LCurrentContext));

        return true;

       
    }

    public override bool OnGUI()
    {
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        // Rotation
        Rect RectCurrentDeg = GUIUtil.AdaptRealToScreen(m_RctZoneDeg);

        // The opposite rotation afterwards undoes the turn for later GUI drawing.
        if (m_Angle != 0.0f)
        {
            GUIUtility.RotateAroundPivot(m_Angle, RectCurrentDeg.center);
        }

        if ( m_Mat != null && m_TexDeg != null )
            Graphics.DrawTexture(RectCurrentDeg, m_TexDeg, null);

        // Back to normal
        if (m_Angle != 0.0f)
        {
            GUIUtility.RotateAroundPivot(-m_Angle, RectCurrentDeg.center);
        }
        
        return true;
    }

    public override void EndAction()
    {
        m_LActSLZOC.Remove(this);
    }

    public override void Abort()
    {
        m_DoAction = false;
        base.Abort();
    }

    public static void ClearCache()
    {
        if(m_LActSLZOC != null)
        {
            m_LActSLZOC.Clear();
        }
    }

    #endregion Actions
}
