using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-select scene for the current chapter: builds one BtLvls per level status of the current
/// avatar and draws them with the chapter name and coin counter.
/// </summary>
public class ScMenuLevel : ScBase
{
    #region attributes

    /// <summary>
    /// Scale applied to every button texture; a 300 px wide thumbnail is shown 100 px wide (300 *
    /// 0.333).
    /// </summary>
    public static float m_BtRatio = 0.333f;

    // Mouse related
    public MouseUtil m_Mouse;

    public PlPlayerAvatar m_Player;

    public ChapterStatus m_ChapStat;

    // fleche background
    private GUIRect m_GUIRectFg;

    private Texture2D m_TexForeground;

    // level to picture
    public static LevelPtoBk m_LvlPtoBk;

    public Vector2 m_Size = new Vector2(60, 60);

    // espace entre les etoiles
    public Vector2 m_Inter = new Vector2(40, 40);

    private List<BtLvls> m_LBt;

    private int m_NbLevelPerLine = 6;

    // the following is to manage the automatic return on last level played
    // -------------------------------------------------------------------
    private static bool m_IsFirstLaunch = true; // static var are not destroyed between scenes

    #endregion

    #region awake and start

    /// <summary>
    /// Order matters: InitStatus must run before the current chapter status is handed to StatusMgr,
    /// and ScStart relies on m_ChapStat being filled here.
    /// </summary>
    protected override void ScAwake()
    {
        m_LvlPtoBk = LevelPtoBk.Inst;

        base.ScAwake();

        InitStatus();  // on charge les status du joueur courant pour la zone courante

        // The StatusMgr entry and m_ChapStat point at the same ChapterStatus, so lock and star
        // changes made on this screen show up in both.
        StatusMgr.m_Inst.m_CurrentChapStat = m_ChapStat;  // par copie donc
        StatusMgr.m_Inst.InitDifficultyLvlList();

        // Background
        Texture2D bg = Resources.Load("Skin/Dragonbox/Background/" + ChapterMgr.m_Inst.m_CurrentChapter.m_BackgroundName) as Texture2D;
        if (bg != null)
        {
            GameObject.Find("Fond").GetComponent<GUITexture>().texture = bg;
        }

        // Foreground - does not fit the design anymore
        m_TexForeground = Resources.Load("Skin/Dragonbox/Foreground/" + ChapterMgr.m_Inst.m_CurrentChapter.m_ForegroundName) as Texture2D;
        if (m_TexForeground != null)
        {
            m_GUIRectFg = new GUIRect(new Vector2(0f, 0f), new Vector2(m_TexForeground.width, m_TexForeground.height), new Vector2(m_TexForeground.width / 2f, m_TexForeground.height / 2f));
        }
    }

    /// <summary>
    /// Initializations of the status of the current avatar and current chapter.
    /// Also updates the status of the levels of the current chapter.
    /// </summary>
    public void InitStatus()
    {
        // The current avatar is retrieved from the score screen after finishing a level.
        // Elsewhere, the current avatar gets initialized at the root (in the previous screen).
        m_Player = PlPlayerMgr.m_CurrentPlayerAvatar;

        string pn = m_Player.m_Name;
        ChapterPto cp = ChapterMgr.m_Inst.m_CurrentChapter;

        // Status for the avatar and chapter
        // ---------------------------------
        if (!StatusMgr.PlayerStatusExist(pn, cp))
        {
            // status of the player not found : creation + registration
            StatusMgr.CreatePlayerStatus(pn, ChapterMgr.m_Inst.m_CurrentChapter);
        }

        // Past the check above, a status for this avatar and chapter has just been created if it
        // did not exist, so this lookup is expected to find one.
        m_ChapStat = StatusMgr.GetChapterStatus(pn, cp);

        // Level status updates
        // -------------------
        UpdateLevelStatusList();

        // Level unlocking
        // ---------------
        if ((pn.ToUpper() == "VALROVIA") || (pn.ToUpper() == "ALLOPEN"))
        {
            for (int i = 0; i < m_ChapStat.m_LStatus.Count; i++)
            {
                m_ChapStat.m_LStatus[i].m_IsLocked = false;
            }
        }
    }

    /// <summary>
    /// Updates the status (stars, locked, etc) of the levels.
    /// </summary>
    public void UpdateLevelStatusList()
    {
        // the current chapter from the *Level* levels list
        List<string> ll = ChapterMgr.m_Inst.m_CurrentChapter.m_LLvlID;
        // The rebuilt list follows the chapter's level order, so a status whose ID is no longer in
        // the chapter is dropped and m_Index always equals the level's position.
        List<LevelStatus> l = new List<LevelStatus>(); // new status list for level - will replace the current status list


        for (int i = 0; i < ll.Count; i++) // Begin with Level file because we know that all levels are stored in those file names
        {
            bool found = false;
            // Chapter level IDs may carry a subdirectory prefix, while statuses are stored under
            // the bare ID, so the prefix is removed before matching.
            string id = ChapterPto.RemoveLevelIdSubDir(ll[i]);
            // go through Status level to see if there is correspondance
            for (int j = 0; j < m_ChapStat.m_LStatus.Count && !found; j++)
            {
                // Only the first status with a matching ID is kept; later duplicates are dropped
                // when the list is replaced.
                if (m_ChapStat.m_LStatus[j].m_ID == id)
                {
                    found = true;
                    LevelStatus ls = m_ChapStat.m_LStatus[j];
                    ls.m_Index = i;
                    l.Add(ls);
                }
            }

            if (!found)
            {
                // status for that level not found -> we create a new one and set it to unstar, unlock
                LevelStatus ls = new LevelStatus();
                ls.m_ID = id;
                ls.m_Index = i;
                l.Add(ls);
            }
        }
        // The list is emptied and refilled in place instead of being reassigned, so holders of
        // this same list object see the new contents.
        m_ChapStat.m_LStatus.Clear();
        m_ChapStat.m_LStatus.AddRange(l);
    }

    /// <summary>
    /// Sorts by difficulty and breaks ties by chapter position, giving a stable order for levels of
    /// equal difficulty.
    /// </summary>
    private static int CompareByDifficulty(LevelStatus _LS1, LevelStatus _LS2)
    {
        int c = _LS1.m_Difficulty.CompareTo(_LS2.m_Difficulty);

        if (c == 0)
        {
            return _LS1.m_Index.CompareTo(_LS2.m_Index);
        }
        return c;
    }

    #endregion

    #region start

    protected override void ScStart()
    {
        ScWorldMap.EnableWorldMap = false;
        ScTower.m_ModeToLoad = ScTower.Mode.Chapter;

        MouseUtil.m_SpecialMoveMouseInput = 2;
        MouseUtil.m_SpecialMoveNbrTouch = 2;

        // create buttons
        m_LBt = new List<BtLvls>();
        // One button per level status, in chapter order; button i belongs to m_LStatus[i].
        for (int i = 0; i < m_ChapStat.m_LStatus.Count; i++)
        {
            BtLvls b = new BtLvls(m_ChapStat.m_LStatus[i]);
            m_LBt.Add(b);
        }

        // pos of the buttons
        Vector2 offset = new Vector2(200f, 250f); // Top left corner decalage
        Vector2 betweenSpace = new Vector2(40, 60); // Space between two levels
        for (int i = 0; i < m_LBt.Count; i++)
        {
            BtLvls bt = m_LBt[i];
            // Grid of 6 per row starting at (200, 250); button 7 (i = 6) goes to column 0, row 1,
            // one button height plus 60 below the first.
            bt.PixelInset = offset + new Vector2(i % m_NbLevelPerLine * (bt.GetRect().width + betweenSpace.x), Mathf.FloorToInt(i / m_NbLevelPerLine) * (bt.GetRect().height + betweenSpace.y));
        }

        m_Mouse = MouseUtil.Inst;

        CreateScBackButton("ScMenuChapter");

        // The first button gives the display size, so a chapter with no levels fails here.
        m_Size = new Vector2(m_LBt[0].m_Texture.width, m_LBt[0].m_Texture.height);
        m_Size = m_Size * 0.8f; // Taille affichage

        if (m_IsFirstLaunch)
        {
            // Only cleared here and set back by ResetSlidePos; being static, it keeps its value
            // across scene loads.
            m_IsFirstLaunch = false; // Juste pour pas se revoir tout de suite en retournant en arriere, vu qu'il ne change jamais
        }

        GameObject fond = GameObject.Find("Fond") as GameObject;
        if (fond != null)
        {
            GUITexture tf = fond.GetComponent<GUITexture>();
            // Stretches the background over the whole screen, centred on the GUITexture's origin.
            tf.pixelInset = new Rect(-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Returns 0 when no level is current, and -1 when the current level is not in this chapter.
    /// </summary>
    private int GetCurrentLevelStatusIndex()
    {
        if (StatusMgr.m_Inst.m_CurrentLevelStat == null)
        {
            return 0;
        }
        LevelStatus ls = StatusMgr.m_Inst.m_CurrentLevelStat;
        for (int i = 0; i < m_LBt.Count; i++)
        {
            BtLvls b = m_LBt[i];
            if (b.m_LvlStat.m_ID == ls.m_ID)
            {
                return i;
            }
        }
        return -1;
    }

    public static void ResetSlidePos()
    {
        m_IsFirstLaunch = true;
    }

    #endregion

    #region update functions

    /// <summary>
    /// Lays buttons out in rows of 25, each row one button size plus spacing below the previous one
    /// and shifted back to the left edge; e.g. i = 25 starts row 1 at column 0.
    /// </summary>
    private void UpPos(Vector2 _pos, Rect _rct)
    {
        for (int i = 0; i < m_LBt.Count; i++)
        {
            Vector2 v = Vector2.zero;

            v.x = _pos.x + (m_Size.x + m_Inter.x) * i + m_Size.x / 2;
            v.x = v.x - ((int)(i / 25)) * ((m_Size.x + m_Inter.x) * 25);
            v.y = _pos.y + m_Size.y / 2;
            v.y = v.y - _rct.height / 4;
            v.y = v.y + ((int)(i / 25)) * (m_Size.y + m_Inter.y);

            m_LBt[i].PixelInset = v;
            m_LBt[i].m_InputableRect = _rct;
        }
    }

    protected override void ScUpdate()
    {
    }

    #endregion

    #region drawing functions

    protected override void ScOnGUI()
    {
        FontMgr.SetStyle("Slappy");
        // The rectangle is in reference-screen coordinates and is converted to the actual screen
        // size.
        FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(262f, 50f, 500f, 160f), false), ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName, Color.black, 4, TextAnchor.MiddleCenter, false, true);

        for (int i = 0; i < m_LBt.Count; i++)
        {
            m_LBt[i].Draw();
        }

        if (m_TexForeground != null)
        {
            GUI.DrawTexture(m_GUIRectFg.ScreenRect, m_TexForeground);
        }

        DrawCoinsCounter();

        FontMgr.SetBasicStyle();
    }

    #endregion

    #region private class BtLvls

    /// <summary>
    /// Levels menu buttons 
    /// </summary>
    internal class BtLvls : Button
    {
        #region attributes

        public LevelStatus m_LvlStat;

        private Texture2D m_TexOn;

        private Texture2D m_TexOff;

        private Texture2D m_TexTuto;

        private Texture2D m_TexCadenas;

        private Texture2D m_TexLockCoin;

        private bool m_HasTuto;

        private List<bool> m_LStar = new List<bool>();

        private List<Rect> m_LRStar = new List<Rect>();

        private Rect m_RctTuto = new Rect(0, 0, 0, 0);

        private Rect m_RctDifficulty = new Rect(0, 0, 0, 0);

        private Rect m_RLock = new Rect(0, 0, 0, 0);

        private Rect m_RLockCoin = new Rect(0, 0, 0, 0);

        private Rect m_RLockLabel = new Rect(0, 0, 0, 0);

        private bool m_IsLDTextureFound = true;

        #endregion

        #region constructor

        /// <summary>
        /// Creates a level button and registers it with ButtonMgr; clicks are handled by ButtonMgr,
        /// not by Draw.
        /// </summary>
        public BtLvls(LevelStatus _LvlStat)
        {
            m_LvlStat = _LvlStat;
            m_LStar.Add(m_LvlStat.m_Stars1);
            m_LStar.Add(m_LvlStat.m_Stars2);
            m_LStar.Add(m_LvlStat.m_Stars3);

            m_LRStar.Add(new Rect(0, 0, 0, 0));
            m_LRStar.Add(new Rect(0, 0, 0, 0));
            m_LRStar.Add(new Rect(0, 0, 0, 0));

            // this is to get the corresponding badge
            // we compare the badge level name with the badge file name
            m_HasTuto = ChapterMgr.m_Inst.m_CurrentChapter.LevelHasTuto(_LvlStat.m_ID);

            // textures
            m_TexOn = (Texture2D)Resources.Load("Images/Buttons/StarOk");
            m_TexOff = (Texture2D)Resources.Load("Images/Buttons/StarEmpty");

            string bgName = "Images/Badges/Badge";
            if (m_HasTuto)
            {
                string bn = ChapterMgr.m_Inst.m_CurrentChapter.GetTutoName(_LvlStat.m_ID);
                bgName = TutoBk.GetBadgeTexPath(bn);
            }
            // A missing tutorial badge texture falls back to the default badge, so m_TexTuto is
            // never null when drawing.
            m_TexTuto = Resources.Load<Texture2D>(bgName);
            if (m_TexTuto == null)
            {
                // Badge does not exist, we put a default badge
                m_TexTuto = Resources.Load<Texture2D>("Images/Badges/Badge");
            }

            m_TexCadenas = (Texture2D)Resources.Load("Images/Buttons/cadenas");
            m_TexLockCoin = Resources.Load("Skin/Mario/piece") as Texture2D;
            m_RLock.width = m_TexCadenas.width * m_BtRatio;
            m_RLock.height = m_TexCadenas.height * m_BtRatio;
            m_RLockCoin.width = m_TexLockCoin.width * m_BtRatio;
            m_RLockCoin.height = m_TexLockCoin.height * m_BtRatio;
            m_RLockLabel.width = 200f * m_BtRatio;
            m_RLockLabel.height =  50f * m_BtRatio;


            // initialisations
            m_BtName = "Level" + _LvlStat.m_ID;
            Position = Vector2.zero;
            Scale = Vector2.one;

            // Uses the level's own thumbnail when there is one; otherwise a generic frame, with
            // the level ID printed over it in Draw.
            m_Texture = (Texture2D)Resources.Load("LD/LevelScreen/" + _LvlStat.m_ID);
            if (m_Texture == null)
            {
                // texture in level data screen dir unavailable, take background texture
                m_IsLDTextureFound = false;
                m_Texture = (Texture2D)Resources.Load("Images/Buttons/tableauLvl");

            }
            m_ClickedTexture = m_Texture;
            Size = new Vector2(m_Texture.width, m_Texture.height) * m_BtRatio;
            // The button is drawn by ScMenuLevel.ScOnGUI through Draw, not by itself.
            m_SelfDraw = false;

            MonoSingleton<ButtonMgr>.Instance.AddButton(this);
            

            // input event output : we go in the level
            InputUp += () =>
            {
                // Clicks are ignored while a scene change is already under way, so a level cannot
                // be started twice.
                if (ScBase.m_ScBaseInst.IsLeavingScene())
                {
                    return;
                }

                if (IsGreyed)
                {
                    ScBase.PlayLockedSound();
                }
                else if (IsCoinsLocked)
                {
                    Debug.Log("level locked");
                    // A coin lock opens only when the player has at least the price; otherwise the
                    // click does nothing. The unlock is saved straight away so the coins spent are
                    // not lost.
                    if (m_LvlStat.CoinsPrice <= PlPlayerMgr.m_CurrentPlayer.m_NbCoins)
                    {
                        PlPlayerMgr.m_CurrentPlayer.DecreaseCoins(m_LvlStat.CoinsPrice);
                        m_LvlStat.m_IsLocked = false;
                        IsCoinsLocked = false;
                        ScPlayLevel.SaveChapterProgress();
                    }
                }
                else
                {
                    // Let's load and store the selected level
                    StatusMgr.m_Inst.LoadAndSetCrtLevel(m_LvlStat);

                    ScBase.PlayLoadLevelSound();

                    // go to level game
                    ScBase.m_ScBaseInst.LoadLevel("ScPlayLevel", true);
                }
            };
        }

        #endregion

        #region public method

        /// <summary>
        /// To modify the three stars
        /// </summary>
        /// <param name="_s1"></param>
        /// <param name="_s2"></param>
        /// <param name="_s3"></param>
        public void SetStars(bool _s1, bool _s2, bool _s3)
        {
            m_LStar[0] = _s1;
            m_LStar[1] = _s2;
            m_LStar[2] = _s3;
        }

        #endregion

        #region drawing functions

        public override void Draw()
        {
            // Buttons outside m_InputableRect are neither drawn nor flagged as locked.
            if (!GeometryUtil.RctCrossRct(GetRect(), m_InputableRect))
            {
                return;
            }

            // Lock flags are set while drawing, so a locked button only becomes clickable as such
            // after it has been drawn once; a price above 0 means coin unlock, otherwise the
            // button is greyed out.
            if (m_LvlStat.m_IsLocked)
            {
                if (m_LvlStat.CoinsPrice > 0)
                {
                    IsCoinsLocked = true;
                }
                else
                {
                    IsGreyed = true;
                }

            }

            base.Draw();

            // Stars

            // center button on x and y
            Rect RB = GetRect();

            float starsNumberRectWidth = m_LRStar.Count * m_TexOff.width * m_BtRatio;
            
            // Only the first star's rectangle is positioned; the other two keep their zero-sized
            // rectangles, so only one star is visible.
            for (int i = 0; i < 1; i++) // hack code set only 1 star
            {
                Rect r = m_LRStar[i];

                r.x = RB.center.x - starsNumberRectWidth / 2 + i * m_TexOff.width * m_BtRatio;
                r.y = RB.yMax + 10;

                r.width = m_TexOff.width * m_BtRatio;
                r.height = m_TexOff.height * m_BtRatio;

                m_LRStar[i] = r;
            }


            m_RctTuto.x = RB.x;
            m_RctTuto.y = RB.y + RB.height;
            m_RctTuto.width = m_TexTuto.width * m_BtRatio;
            m_RctTuto.height = m_TexTuto.height * m_BtRatio;
            m_RctTuto.x = m_RctTuto.x + m_RctTuto.width / 2;
            m_RctTuto.y = m_RctTuto.y - m_RctTuto.height / 4;

            m_RctDifficulty = m_RctTuto;
            m_RctDifficulty.x = m_RctDifficulty.x - m_RctTuto.width / 2;
            m_RctDifficulty.y = m_RctDifficulty.y + m_RctTuto.height;

            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_LRStar[0], false), m_LStar[0] ? m_TexOn : m_TexOff);
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_LRStar[1], false), m_LStar[1] ? m_TexOn : m_TexOff);
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_LRStar[2], false), m_LStar[2] ? m_TexOn : m_TexOff);

            if (m_LvlStat.m_IsLocked)
            {
                m_RLock.x = RB.center.x - m_TexCadenas.width / 2f * m_BtRatio;
                m_RLock.y = RB.center.y - m_TexCadenas.height / 2f * m_BtRatio;

                // Coin icon and price label offsets are fixed reference pixels from the padlock
                // corner.
                m_RLockCoin.x = m_RLock.x + 30;
                m_RLockCoin.y = m_RLock.y + 115;
                m_RLockLabel.x = m_RLockCoin.x + m_TexLockCoin.width + 8;
                m_RLockLabel.y = m_RLockCoin.y - 8;

                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RLock, false), m_TexCadenas);
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RLockCoin, false), m_TexLockCoin);
                FontMgr.GUILabel(GUIUtil.AdaptToScreenR(m_RLockLabel, false), "x " + m_LvlStat.CoinsPrice, Color.white, 2, TextAnchor.MiddleLeft, false, true);
            }

            // Tuto badge
            if (m_HasTuto)
            {
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctTuto, false), m_TexTuto);
            }


            // Not firewoks version, display number
            if (!PrefMgr.m_ProdVersion || !m_IsLDTextureFound)
            {
                FontMgr.GUILabel(GUIUtil.AdaptToScreenR(RB, false), m_LvlStat.m_ID, Color.black, 2, TextAnchor.MiddleCenter, false, true);
            }
        }
        #endregion
    }
    #endregion
}
