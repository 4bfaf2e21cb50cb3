/*
 * Plays a "New Trick" announcement made of a cinematic overlay, a banner and a badge picked from
 * the current level's tutorial name. A single series first runs three textures in parallel through
 * in, hold and out phases. It then moves the badge to the polydex. OnGUI draws the series and adds
 * the caption during the hold phase.
 */
using UnityEngine;

public class ActionNewPower : ActionBase
{
    Rect m_RectLabel;
    Texture2D m_Tex;
    Texture2D m_TexCinematic;
    Texture2D m_TexBadge;
    ActionSerie m_ActionSerie;

    /// <summary>
    /// Length of the in, hold and out phases plus the badge move: 0.25 + 2.0 + 0.333 = 2.583.
    /// </summary>
    public static float GetTotalAnimDuration()
    {
        return ActionNewPower.m_FadeDuration + ActionNewPower.m_Duration + ActionNewPower.m_BadgeMoveDuration;
    }

    bool m_DoAction;

    static float m_FadeDuration = 0.25f;
    static float m_Duration = 2.0f;
    static float m_BadgeMoveDuration = 0.333f;

    public ActionNewPower()
    {
        
        m_Tex = Resources.Load<Texture2D>("Images/Tutorial/banner");
        m_TexCinematic = Resources.Load<Texture2D>("Images/Tutorial/cinematic");
        string badgeName = ChapterMgr.m_Inst.m_CurrentChapter.GetTutoName(StatusMgr.m_Inst.m_CurrentLevelStat.m_ID);
        m_TexBadge = Resources.Load<Texture2D>(TutoBk.GetBadgeTexPath(badgeName));

        float width = 450;
        // A 450-wide rect centered on the reference screen width, e.g. x = 960/2 − 225 = 255 for a
        // reference width of 960, then adapted to the screen.
        m_RectLabel = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.RefScreen.x/2 - width/2, 18, width, 120), false);

        m_ActionSerie = new ActionSerie();

        // The badge starts horizontally centered at 18% of the reference height and ends with its
        // center on the polydex center, since half its size is subtracted.
        Vector2 whereBadgeStart = new Vector2(GUIUtil.RefScreen.x/2 - m_TexBadge.width/2f, GUIUtil.RefScreen.y * 0.18f);
        Vector2 whereBadgeEnd = ChapterMgr.m_Inst.GetPolydex().GetCenter() - new Vector2(m_TexBadge.width/2f, m_TexBadge.height/2f);


        // The three phases use the argument pairs 0,1 then 1,1 then 1,0 with the fade, hold and
        // fade durations.
        ActionParallel actpInit = new ActionParallel();
        ActionShowTexture actShowCinemaInit = new ActionShowTexture(Vector2.zero, new Vector2(2, 2), 0, 1, m_TexCinematic, ActionNewPower.m_FadeDuration);
        ActionShowTexture actShowBannerInit = new ActionShowTexture(new Vector2(GUIUtil.RefScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 0, 1, m_Tex, m_FadeDuration);
        ActionShowTexture actMoveBadgeInit = new ActionShowTexture(whereBadgeStart, Vector2.one, 0, 1, m_TexBadge, m_FadeDuration);
        actpInit.AddAction(actShowCinemaInit);
        actpInit.AddAction(actShowBannerInit);
        actpInit.AddAction(actMoveBadgeInit);
        m_ActionSerie.AddAction(actpInit);

        ActionParallel actp = new ActionParallel();
        ActionShowTexture actShowCinema = new ActionShowTexture(Vector2.zero, new Vector2(2, 2), 1, 1, m_TexCinematic, m_Duration);
        ActionShowTexture actShowBanner = new ActionShowTexture(new Vector2(GUIUtil.RefScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 1, 1, m_Tex, m_Duration);
        ActionShowTexture actMoveBadge = new ActionShowTexture(whereBadgeStart, Vector2.one, 1, 1, m_TexBadge, m_Duration);
        actp.AddAction(actShowCinema);
        actp.AddAction(actShowBanner);
        actp.AddAction(actMoveBadge);
        m_ActionSerie.AddAction(actp);

        ActionParallel actpEnd = new ActionParallel();
        ActionShowTexture actShowCinemaEnd = new ActionShowTexture(Vector2.zero, new Vector2(2, 2), 1, 0, m_TexCinematic, m_FadeDuration);
        ActionShowTexture actShowBannerEnd = new ActionShowTexture(new Vector2(GUIUtil.RefScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 1, 0, m_Tex, m_FadeDuration);
        ActionShowTexture actMoveBadgeEnd = new ActionShowTexture(whereBadgeStart, Vector2.one, m_TexBadge, m_FadeDuration);
        actpEnd.AddAction(actShowCinemaEnd);
        actpEnd.AddAction(actShowBannerEnd);
        actpEnd.AddAction(actMoveBadgeEnd);
        m_ActionSerie.AddAction(actpEnd);
        // After the fade-out the badge travels from its start point to the polydex.
        ActionShowTexture actMoveBadge2 = new ActionShowTexture(whereBadgeStart, whereBadgeEnd, Vector2.one, m_TexBadge, m_BadgeMoveDuration);
        m_ActionSerie.AddAction(actMoveBadge2);
    }


    public override void StartAction()
    {
        m_DoAction = true;
        m_ActionSerie.StartAction();
    }

    public override void EndAction()
    {
        
    }

    public override bool Update_LL()
    {
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }
        m_ActionSerie.Update_LL();
        bool res =  m_ActionSerie.Update_LL();
        // m_DoAction drops once the series ends or the current tutorial reports it can be
        // interrupted; this frame still returns true, and the next call ends the action.
        m_DoAction = res && !(ScPlayLevel.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto.CanBeInterrupted();
        return true;
    }

    public override bool OnGUI()
    { 
        if (!m_DoAction)
        {
            return false;
        }
        m_ActionSerie.OnGUI();
        // The caption is drawn only while the series reports step 1.
        if (m_ActionSerie.GetCurrentAction() == 1)
        {
            FontMgr.SetStyle("Slappy");
            FontMgr.GUILabel(m_RectLabel, "New Trick !!", 3, TextAnchor.MiddleCenter);
            FontMgr.SetBasicStyle();
        }
        return true;
    }
}
