/*
 * Animates a goal icon that pops up near screen center and then flies to its slot in the goal
 * display. The constructor loads the icon and hides the goal in the goal manager. StartAction
 * blocks input and runs a series that grows the icon, holds it, plays a sound, moves it to the
 * target rect and shows the goal again. Update_LL and OnGUI drive the series, and EndAction shows
 * the goal and unblocks input at whatever point the series stopped.
 */
using UnityEngine;

using System.Xml.Serialization;
using System.Xml.Schema;


public class ActionShowGoal : ActionBase
{
    #region Member

    public float m_StartTime       = 0;
    public bool m_DoAction          = false;

    public CbGoalMgr.CbGoal m_CbGoal = null;
    public Texture2D m_Tex          = null;
    /// <summary>
    /// Hold time in seconds; the grow step and the move step each last a third of it, about 0.233
    /// s.
    /// </summary>
    public float m_Delay            = 0.7f;

    public ActionSerie m_ActS       = null;

    public Rect m_RLabel            = new Rect(0, 0, 0, 0);

    public Rect m_Rct0              = new Rect(0, 0, 0, 0);
    public Rect m_Rct1              = new Rect(0, 0, 0, 0);
    public Rect m_Rct2              = new Rect(0, 0, 0, 0);

    private float m_Offset          = 0.0f;
    int m_Index                     = 0;
    int m_CrtIndex                  = -1;

    string m_GoalSndName = "Std/Sound/Move";

    #endregion M/S

    public ActionShowGoal(CbGoalMgr.CbGoal _Goal, float _offset, int _Index = 0, int _CrtIndex = -1, bool _PlaySound = true)
    {
        m_CbGoal    = _Goal;
        m_Offset    = _offset;
        m_Index     = _Index;
        m_CrtIndex  = _CrtIndex;

        string ImgSrc = CbGoalMgr.ImageNameFromType(_Goal.m_CbDesc.m_Type, "Normal", _Goal.m_CbDesc.m_Nb);
        m_Tex = Resources.Load(ImgSrc, typeof(Texture2D)) as Texture2D;

        CbMgr.m_Inst.m_GoalMgr.SetShowGoal(m_CbGoal, false);
    }

    public override void StartAction()
    {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;

        m_StartTime     = Time.time;
        m_ActS          = new ActionSerie();

        // These rects keep a center point in x and y. m_Rct0 is a zero-size point at (512 +
        // offset, 384) that grows into the 200 by 200 m_Rct1 at the same place, and m_Rct2
        // likewise takes the target rect's center.
        m_Rct0          = new Rect(512 + m_Offset, 384, 0, 0);
        m_Rct1          = new Rect(512 + m_Offset, 384, 200, 200);
        var rct         = CbMgr.m_Inst.m_GoalMgr.GetGoalTargetRect(m_Index, m_CrtIndex);
        m_Rct2 = new Rect(rct.center.x, rct.center.y, rct.width, rct.height);
        m_DoAction      = true;

        var ActS0       = new ActionShowTexture(m_Rct0, m_Rct1, m_Tex, m_Delay / 3);
        var ActS1       = new ActionShowTexture(m_Rct1, m_Rct1, m_Tex, m_Delay);

        var ActS2       = new ActionShowTexture(m_Rct1, m_Rct2, m_Tex, m_Delay / 3);

        m_RLabel        = new Rect(m_Rct1);
        // With no offset, m_Rct1 sits at (512, 384), so the label rect lands at (552, 464).
        m_RLabel.x += m_Rct1.width * (0.2f);
        m_RLabel.y += m_Rct1.height * (0.4f);

        var actD        = new ActionDelegate();

        actD.StartActionEvent +=
            () =>
            {
                // The sound fires after the hold, and only when m_CrtIndex is below 1, which
                // covers the default -1 and 0.
                if (m_CrtIndex < 1)
                    GOMusicMgr.PlayClip2D(m_GoalSndName, 1, false);
            };

        var actP        = new ActionParallel();
        actP.AddAction(ActS1);

        //GUI tex simulation
        ActS0.m_DoPosCenteredZoom = ActS1.m_DoPosCenteredZoom = ActS2.m_DoPosCenteredZoom = true;

        m_ActS.AddAction(ActS0);
        m_ActS.AddAction(actP);
        m_ActS.AddAction(actD);
        m_ActS.AddAction(ActS2);

        // The last step of the series reveals the goal again once the icon has landed.
        var ActDFin     = new ActionDelegate();
        ActDFin.StartActionEvent
            += () =>
            {
                CbMgr.m_Inst.m_GoalMgr.SetShowGoal(m_CbGoal, true);
            };

        m_ActS.AddAction(ActDFin);

        m_ActS.StartAction();
    }

    public override bool Update_LL()
    {
        // Debug pour fin test demo ------------
        if (!PrefMgr.m_ProdVersion && Time.time > m_StartTime + 0.05f && MouseUtil.Inst.m_DoEmit && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp)
        {
            // Outside the production build, a mouse release more than 0.05 s after start ends the
            // action early.
            EndAction();
            return false;
        }

        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        // The series' result is kept for the next call. This call still returns true on the frame
        // the series finishes, and the following Update_LL ends the action.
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
        // Reached from both Update_LL and OnGUI, possibly more than once. Each call re-shows the
        // goal, so an early end does not leave it hidden.
        CbMgr.m_Inst.m_GoalMgr.SetShowGoal(m_CbGoal, true);

        CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;


        MouseUtil.Inst.CancelDrag();
    }
}
