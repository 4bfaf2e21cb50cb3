/*
 * Shows a full-size popup image at the center of the standard screen for ten seconds while input
 * is blocked. StartAction builds a series that grows the image from a zero-size point, holds it,
 * plays a sound and shrinks it back to the center. Update_LL and OnGUI drive that series until it
 * ends, and EndAction releases input and cancels any mouse drag.
 */
using UnityEngine;

using System.Xml.Serialization;
using System.Xml.Schema;


public class ActionShowTuto : ActionBase
{
    #region Member

    public float         m_StartTime    = 0;
    public bool          m_DoAction     = false;

    public CbGoalMgr.CbGoal m_CbGoal    = null;
    public Texture2D     m_Tex          = null;
    public float         m_Delay        = 0.7f;

    public ActionSerie   m_ActS         = null;

    public Rect          m_RLabel       = new Rect(0, 0, 0, 0);

    public Rect          m_Rct0         = new Rect(0, 0, 0, 0);
    public Rect          m_Rct1         = new Rect(0, 0, 0, 0);
    public Rect          m_Rct2         = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Static, so the clip is loaded once and shared by every instance.
    /// </summary>
    private static AudioClip m_GoalSnd  = null;

    string m_GoalSndName = "Std/Sound/Move";

    #endregion M/S

    public ActionShowTuto()
    {
        string ImgSrc = string.Empty;
        m_Tex = Resources.Load("Images/Popup/" + ImgSrc, typeof(Texture2D)) as Texture2D;

        if (m_GoalSnd == null)
            m_GoalSnd = Resources.Load(m_GoalSndName) as AudioClip;
    }


    public override void StartAction()
    {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;

        m_StartTime     = Time.time;
        m_ActS          = new ActionSerie();

        // All three rects hold the screen center in x and y; only the size changes, from 0 by 0 to
        // 1024 by 768 and back.
        m_Rct0          = new Rect(ScreenMgr.ScreenStandard.center.x, 
                                   ScreenMgr.ScreenStandard.center.y, 
                                   0, 
                                   0);

        m_Rct1          = new Rect(ScreenMgr.ScreenStandard.center.x, 
                                   ScreenMgr.ScreenStandard.center.y,
                                   1024, 
                                   768);

        m_Rct2          = new Rect(ScreenMgr.ScreenStandard.center.x,
                                   ScreenMgr.ScreenStandard.center.y,
                                   0,
                                   0);

        m_DoAction      = true;

        var ActS0       = new ActionShowTexture(m_Rct0, m_Rct1, m_Tex, m_Delay / 3);
        // The hold lasts a fixed 10 s, while growing and shrinking take m_Delay / 3, about 0.233 s
        // each, for roughly 10.47 s in all.
        var ActS1       = new ActionShowTexture(m_Rct1, m_Rct1, m_Tex, 10);

        var ActS2       = new ActionShowTexture(m_Rct1, m_Rct2, m_Tex, m_Delay / 3);

        m_RLabel        = new Rect(m_Rct1);
        m_RLabel.x      += m_Rct1.width * (0.2f);
        m_RLabel.y      += m_Rct1.height * (0.4f);

        var actD        = new ActionDelegate();

        actD.StartActionEvent +=
            () =>
            {
                // Runs when the series reaches it, after the hold and before the shrink; nothing
                // plays if the clip did not load.
                if (m_GoalSnd != null)
                    GOMusicMgr.PlayClip2D(m_GoalSnd, 1, false);
            };

        var actP        = new ActionParallel();
        actP.AddAction(ActS1);

        //GUI tex simulation
        ActS0.m_DoPosCenteredZoom = ActS1.m_DoPosCenteredZoom = ActS2.m_DoPosCenteredZoom = true;

        m_ActS.AddAction(ActS0);
        m_ActS.AddAction(actP);
        m_ActS.AddAction(actD);
        m_ActS.AddAction(ActS2);

        m_ActS.StartAction();
    }

    public override bool Update_LL()
    {
        // Debug pour fin test demo ------------
        if (!PrefMgr.m_ProdVersion && Time.time > m_StartTime + 0.05f && MouseUtil.Inst.m_DoEmit && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
        {
            // Outside the production build, a mouse release after the first 0.05 s skips the
            // popup.
            EndAction();
            return false;
        }

        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        // Returns true even on the frame the series finishes; the next call sees m_DoAction false
        // and ends the action.
        m_DoAction = m_ActS.Update_LL();
        return true;
    }


    public override bool OnGUI()
    {
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        m_ActS.OnGUI();

        return true;
    }

    public override void EndAction()
    {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;

        MouseUtil.Inst.CancelDrag();
    }
}
