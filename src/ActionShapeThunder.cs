/*
 * Plays a looping four-frame thunder animation over a shape's character body. The constructor cuts
 * the loaded sheet into frame rects, StartAction arms the action, and Update_LL steps the frame
 * index every 0.07 seconds. OnGUI draws the current frame into the body rect, scaled around the
 * character's pivot. Abort clears the running flag, so the next Update_LL ends the action.
 */
using UnityEngine;
using System.Collections.Generic;


using System.Xml.Serialization;


public class ActionShapeThunder : ActionBase
{
    #region Member

    /// <summary>
    /// Set by StartAction and cleared by Abort; Update_LL returns false once it is false.
    /// </summary>
    private bool m_DoAction = false;
    public EltShapeBase m_Shape     = null;

    Vector2 m_Pt1 = Vector2.zero;
    Vector2 m_Pt2 = Vector2.zero;


    private float m_Angle           = 0.0f;


    Texture2D m_TexThunder          = null;

    Rect m_RctFace                  = new Rect(0, 0, 0, 0);

    int m_ImgCnt                    = 4;
    Rect m_SubRct                      = new Rect(0, 0, 0, 0);

    /// <summary>
    /// Index into m_LTexAnimRect, cycled from 0 to 3 by Update_LL and read by OnGUI to pick the
    /// frame to draw.
    /// </summary>
    int m_CurTexAnimIndex           = 0;
    float m_LastTexAnimDate         = 0.0f;
    float m_TexAnimFrameDuration    = 0.07f;
    List<Rect> m_LTexAnimRect       = null;
    int m_NbrLigne                  = 2;
    int m_NbrCol                    = 2;

    #endregion M/S*/

    #region Init
    public ActionShapeThunder(EltShapeBase _shape)
    {
        m_Shape     = _shape;

        m_TexThunder = Resources.Load("Skin/ShapesHead/inZeGame/TriangleIso/Eclair") as Texture2D;
        m_SubRct.width = m_TexThunder.width / m_ImgCnt;
        m_SubRct.height = m_TexThunder.height;

        // Build TexAnimRect
        m_LTexAnimRect = new List<Rect>();
        m_LTexAnimRect.Clear();

        // Frames form a 2 by 2 grid in normalized texture coordinates: i=0 gives (0,0), i=1 gives
        // (0.5,0), i=2 wraps to row 1 at (0,0.5), and i=3 gives (0.5,0.5).
        float Width = 1f / m_NbrCol;
        float Height =  1f / m_NbrLigne;
        int k = 0;
        int l = 0;
        for (int i = 0; i < m_ImgCnt; i++)
        {
            // A new row starts each time i reaches a nonzero multiple of the column count.
            if ((i != 0) && ((i % m_NbrCol) == 0))
            {
                k += 1;
                l = 0;
            }

            m_LTexAnimRect.Add(new Rect((l) * Width, (k) * Height, Width, Height));
            l++;
        }
    }

    public EltShapeBase     GetShape()
    {
        return m_Shape;
    }
    #endregion Init

    #region Game Loop

    public override void StartAction()
    {

        m_DoAction = true;

        m_RctFace = m_Shape.GetFaceRct();
    }

    public override bool Update_LL()
    {
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        //Anim

        if ((Time.time - m_LastTexAnimDate) > m_TexAnimFrameDuration)
        {
            // Advances at most one frame per call once more than 0.07 s have passed, wrapping from
            // 3 back to 0.
            m_LastTexAnimDate = Time.time;
            m_CurTexAnimIndex += 1;
            if (m_CurTexAnimIndex == m_ImgCnt)
                m_CurTexAnimIndex = 0;
        }

        return true;
    }

    public override void EndAction()
    {

    }

    #endregion Game Loop

    #region Draw

    public override bool OnGUI()
    {
        BugFix.FailIf(m_Shape == null, "null m_Shape");
        BugFix.FailIf(m_Shape.GetCharacter() == null, "null m_Shape.GetCharacter()");

        // The matrix is saved so that the scale applied around the body pivot does not carry over
        // to later GUI drawing; it is restored after the draw.
        Matrix4x4 backupMat = GUI.matrix;

        Vector2 pivot           = m_Shape.GetCharacter().GetBodyPivot();
        Vector2 GlobalScale     = m_Shape.GetCharacter().GetGlobalScale();

        // A zero scale is left unapplied, and the texture is then drawn at its unscaled size.
        if (GlobalScale != Vector2.zero)
            GUIUtility.ScaleAroundPivot(GlobalScale, pivot);

        if (m_Shape != null)
            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen( m_Shape.GetCharacter().m_RBody), m_TexThunder, m_LTexAnimRect[m_CurTexAnimIndex], 0, 0, 0, 0);

        GUI.matrix = backupMat;

        return true;
    }

    public override void Abort()
    {
        m_DoAction = false;
        base.Abort();
    }
    #endregion Draw
}
