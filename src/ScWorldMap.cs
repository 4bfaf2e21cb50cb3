/*
 * Builds the chapter-and-level world map for the current player's difficulty. ScStart picks a
 * level-position prefab and a book, gathers level roots won in the two other books, then either
 * starts the intro cinematic or calls SetupMap. SetupMap walks each chapter: GetChapterStatus
 * creates a backdrop plane and the player status, ComputeAllLevelOfChapter and CreateLevelIcon
 * spawn the level buttons, and chapters whose buttons are all closed are darkened and clouded.
 * Static fields such as GoToChapter, JustFinishChapter, counter and PreviousButtonState survive
 * scene reloads and link successive button creations, so the order of those calls matters. Update
 * ticks the shared ActionMgr that fades buttons while ChapterSelect scrolls, and consumes
 * GoToChapter once to move the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ScWorldMap : ScBase
{
    /// <summary>
    /// Chapter index to jump to on start, or -1 for none. Update acts on it once and then resets it
    /// to -1.
    /// </summary>
    static public int GoToChapter = -1;
    static public int CurrentChapterNumber = -1;
    /// <summary>
    /// 1-based ordinal of the next button inside a chapter. SetupMap resets it to 1 per chapter,
    /// and CreateLevelIcon uses it as the label and increments it.
    /// </summary>
    static public int counter = 1; //position

    /// <summary>
    /// Chapters with an index below this count as done (at or below it in CreateLevelIcon). The
    /// value -1 turns this off, and it must be -1 for the intro to play automatically.
    /// </summary>
    static public int m_ChapMinHack = -1;
    /// <summary>
    /// Set when returning after finishing a chapter. It enables pop animations, the laser on the
    /// next chapter and the delayed scroll in Update, which clears it.
    /// </summary>
    static public bool JustFinishChapter = false;
    static public bool EnableWorldMap = true;

    private bool m_ShowCloud = true;
    private bool m_Lastlevelisfinish = true;
    /// <summary>
    /// Every button created, in creation order across chapters. Buttons destroyed for hidden
    /// chapters stay in the list as destroyed references, which Unity compares equal to null, hence
    /// the null checks in the fade and GetLevels code.
    /// </summary>
    private List<BT_Level> LAllMapLevel = new List<BT_Level>();
    public GameObject m_Prefab_BTLevel;
    public ChapterSelect m_ChapterSelect;

    /// <summary>
    /// State of the most recently created button. CreateLevelIcon reads it to decide whether the
    /// next button opens, and it carries over from one chapter to the first button of the next.
    /// </summary>
    static public BT_Level.LvState PreviousButtonState = BT_Level.LvState.Finished;

    public GameObject Prefab_Cloud;
    public GameObject ChapterPlane;
    public float m_SceneStartTime;

    public GameObject m_FakeScreen;

    public GameObject LvlPosEasy;
    public GameObject LvlPosNormal;
    public GameObject LvlPosHard;

    string m_LevelsStatsPath;

    public GameObject m_Maelstrom;
    public GameObject m_Boss;

    public GameObject m_DifficultyChoice;
    private Texture2D m_TexTuto;
    public GameObject TopTowerWithFlower;

    private bool m_Spread = false;
    /// <summary>
    /// One flag per chapter, true when all of that chapter's buttons were closed.
    /// ComputeAficionados looks for the first true entry.
    /// </summary>
    private bool[] m_ShowAficionados = new bool[7] { false, false, false, false, false, false,false};
    /// <summary>
    /// Level IDs, with their difficulty suffix stripped, that were won in the other two books.
    /// </summary>
    private List<string> m_LOtherDone;

    /// <summary>
    /// Static and recreated in each ScStart; Update ticks it every frame.
    /// </summary>
    static public ActionMgr m_ActMgr;

    /// <summary>
    /// Single serie to which every fade action is appended.
    /// </summary>
    ActionSerie m_ActLevels;
    
    /// <summary>
    /// Loads, in turn, the two books not used by the current difficulty (Normal shows book 1, Hard
    /// book 3, Easy book 2). It collects the IDs of levels won there, plus every level of chapters
    /// below m_ChapMinHack. IDs from the second book are added only when not already present.
    /// Because loading a book replaces ChapterMgr's current book, ScStart calls this before loading
    /// the book it actually shows.
    /// </summary>
    public List<string> GetListOfLevelDoneInOtherBook()
    {
        List<string> finish = new List<string>();

        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Normal) ChapterMgr.m_Inst.LoadBook(3);
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Hard) ChapterMgr.m_Inst.LoadBook(1);
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Easy) ChapterMgr.m_Inst.LoadBook(1);
        
        List<string> LChap = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames;
        List<ChapterPto> LchapPto = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);
                  
        for (int c = 0; c < LChap.Count; c++)
        {
            ChapterStatus chap = GetChapterStatus(c, LchapPto);

            for (int i = 0; i < chap.m_LStatus.Count; i++)
            {
                if (chap.m_LStatus[i].m_IsWon || c < m_ChapMinHack)
                {
                    finish.Add(chap.m_LStatus[i].m_ID);
                }
            }
        }
        
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Normal) ChapterMgr.m_Inst.LoadBook(2);
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Hard) ChapterMgr.m_Inst.LoadBook(2);
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Easy) ChapterMgr.m_Inst.LoadBook(3);
        
        LChap = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames;
        LchapPto = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);

        for (int c = 0; c < LChap.Count; c++)
        {
            ChapterStatus chap = GetChapterStatus(c, LchapPto);

            for (int i = 0; i < chap.m_LStatus.Count; i++)
            {
                if (!finish.Contains(chap.m_LStatus[i].m_ID))
                    if (chap.m_LStatus[i].m_IsWon || c < m_ChapMinHack)
                    {
                        finish.Add(chap.m_LStatus[i].m_ID);
                    }
            }
        }
    
        // Suffixes are stripped only after both passes, so one root can appear twice when the two
        // books tag it differently.
        for (int c = 0; c < finish.Count; c++)
        {
            finish[c] = GetLevelRoot(finish[c]);   
        }

        return finish;
    }

    /// <summary>
    /// Strips one trailing four-letter tag ("Faci", "Easy" or "Hard") so a level can be matched
    /// across books. For example, "Forest3Hard" becomes "Forest3"; a name without a tag is returned
    /// unchanged.
    /// </summary>
    string GetLevelRoot(string _name)
    {
        if (_name.EndsWith("Faci"))
        {
            return _name.Remove(_name.Length - 4, 4);
        }

        if (_name.EndsWith("Easy"))
        {
            return _name.Remove(_name.Length - 4, 4);
        }

        if (_name.EndsWith("Hard"))
        {
            return _name.Remove(_name.Length - 4, 4);
        }

        return _name;
    }

    /// <summary>
    /// True when the level's root is among the levels won in the other books. It needs
    /// m_LOtherDone, which ScStart fills.
    /// </summary>
    bool LevelIsDoneWithOtherDifficulty(string _name)
    {
        string nameToFind = GetLevelRoot(_name);
        return m_LOtherDone.Contains(nameToFind);
    }

    protected override void ScStart()
    {
        // Created before any fade is queued, since StartScrolling and EndScrolling append to it.
        m_ActLevels = new ActionSerie();

        if (PrefMgr.IsSchoolVersion())
        {
            m_DifficultyChoice.SetActive(false);
        }

        // A fresh manager per scene start, replacing the static one left by any earlier load.
        m_ActMgr = new ActionMgr();

        base.ScStart();
        // After finishing a chapter, the fake screen is stretched over the view and its collider
        // enabled.
        if (JustFinishChapter)
        {
            this.SetFullScreen();
        }

        m_TexTuto = Resources.Load<Texture2D>("Images/Badges/Badge");

        m_SceneToLoadBackOnReturn = "ScWorldMap";

        // Must run before the book for the current difficulty is loaded below, because it loads
        // other books itself and leaves one of them current.
        m_LOtherDone = GetListOfLevelDoneInOtherBook();

        GameObject data = GameObject.Find("Data");
       
        GameObject LevelComponent = null;
       
        // Picks the level-position prefab and the book that match the chosen difficulty.
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Normal)
        {
            LevelComponent = Instantiate(LvlPosNormal) as GameObject; 
            ChapterMgr.m_Inst.LoadBook(1);
        }
        else if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Hard)
        {
            LevelComponent = Instantiate(LvlPosHard) as GameObject;
            ChapterMgr.m_Inst.LoadBook(3);
        }
        else if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Easy)
        {
            LevelComponent = Instantiate(LvlPosEasy) as GameObject;
            ChapterMgr.m_Inst.LoadBook(2);
        }

        LevelComponent.name = "LevelPosition";
        LevelComponent.transform.parent = data.transform;

        List<string> LChap = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames;
        List<ChapterPto> LchapPto = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);

        // The status of chapter 0 decides whether the intro cinematic plays.
        ChapterStatus chap = GetChapterStatus(0, LchapPto);

        string avatarName = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;

        bool alopen = false;

        // Two avatar names, compared case-insensitively, mark every level as open and stop the
        // automatic intro.
        if (avatarName.ToUpper() == "ALLOPEN") alopen = true;
        if (avatarName.ToUpper() == "VALROVIA") alopen = true;
      
        // The intro runs when forced. It also runs when auto-play is on, nothing is unlocked,
        // m_ChapMinHack is -1, and the first level of chapter 0 is won neither here nor in another
        // book. The map itself is not built on this path.
        if (Cinematic_Intro.Force || (!alopen && m_ChapMinHack == -1 && Cinematic_Intro.AutoPlay && !chap.m_LStatus[0].m_IsWon && !LevelIsDoneWithOtherDifficulty(chap.m_LStatus[0].m_ID)))
        {
           
            Cinematic_Intro.Instance = GameObject.Find("Cinematic_Intro").GetComponent<Cinematic_Intro>();
        

            Cinematic_Intro.Instance.Init();
           
        }
        else
        {
            // Otherwise the intro object is hidden, AutoPlay is re-armed for later visits, and the
            // map is built.
            Cinematic_Intro.Instance = GameObject.Find("Cinematic_Intro").GetComponent<Cinematic_Intro>();
            Cinematic_Intro.Instance.gameObject.SetActive(false);
            Cinematic_Intro.AutoPlay = true;

            EnableWorldMap = true;
                              
            SetupMap();

            // Must follow SetupMap, which fills m_ShowAficionados.
            ComputeAficionados();

            ChapterMgr.m_Inst.GetPolydex().Init();
                      
            m_SceneStartTime = Time.time;

            // Snaps the camera straight to the requested chapter; Update repeats this and then
            // clears GoToChapter.
            if (GoToChapter != -1)
            {
                m_ChapterSelect.Target = GoToChapter;
                Camera.main.transform.position = m_ChapterSelect.LTarget[GoToChapter].transform.position;
            }

            if (AmbianceMgr.Instance != null)
            {
                AmbianceMgr.Instance.OnStartTower(m_ChapterSelect.Target);

            }

            // A finished game replaces the boss and maelstrom with the flowered tower top, unless
            // the player has just come back from a chapter.
            if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished && !JustFinishChapter)
            {
                m_Boss.SetActive(false);
                m_Maelstrom.SetActive(false);
                TopTowerWithFlower.SetActive(true);
            }
           
            // Fades are tied to scrolling only from here on; the intro path never subscribes.
            m_ChapterSelect.m_ActStartScrolling += new Action(this.StartScrolling);
            m_ChapterSelect.m_ActEndScrolling += new Action(this.EndScrolling);

            // Called last so that LAllMapLevel already holds every button.
            InitLevelsFade();
        }
    }
    
    #region Action

    /// <summary>
    /// Fades every button outside the player's last played chapter from alpha 1 to 0.5 over 0.25
    /// seconds and makes them unclickable. Buttons of the last played chapter stay fully visible.
    /// </summary>
    void InitLevelsFade()
    {
        List<BT_Level> LVisibleLevels = new List<BT_Level>();
         LVisibleLevels.AddRange(LAllMapLevel);
        LVisibleLevels.RemoveAll(_bt => _bt.m_CurrentChapterNumber == PlPlayerMgr.m_CurrentPlayer.m_LastChapterPlayed);
        m_ActLevels.AddAction(ComputeLevelsFadeAction(LVisibleLevels, false, 1, 0.5f, 0.25f));
        m_ActMgr.Add(m_ActLevels);
    }

    /// <summary>
    /// When scrolling starts, the current target chapter's buttons fade to 0.5 and stop accepting
    /// clicks. EndScrolling reverses this for the new target, going from 0.5 to 1 and clickable
    /// again.
    /// </summary>
    void StartScrolling()
    {
        m_ActLevels.AddAction(ComputeLevelsFadeAction(GetLevels(m_ChapterSelect.Target), false, 1, 0.5f, 0.25f));
        m_ActMgr.Add(m_ActLevels);
    }

    void EndScrolling()
    {
        m_ActLevels.AddAction(ComputeLevelsFadeAction(GetLevels(m_ChapterSelect.Target), true, 0.5f, 1, 0.25f));
        m_ActMgr.Add(m_ActLevels);
    }

    /// <summary>
    /// Builds a serie of two steps. The first is an instant step that sets m_Clickable on every
    /// button. The second is a linear interpolation from _start to _end over _time that writes each
    /// value as the buttons' alpha. Null entries, including buttons destroyed after creation, are
    /// skipped.
    /// </summary>
    public ActionBase ComputeLevelsFadeAction(List<BT_Level> _LBt, bool _clickable,float _start, float _end, float _time)
    {
        ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, _start, _end, _time);

        ActionSerie l = new ActionSerie();

        ActionDelegate Act = new ActionDelegate();

        Act.StartActionEvent += delegate
        {
            foreach (BT_Level bt in _LBt)
            {
                if (bt != null)
                {
                    bt.m_Clickable = _clickable;
                }
            }
        };

        ActI.m_UpdateValue += delegate
        {
            foreach (BT_Level bt in _LBt)
            {
                if (bt != null)
                {
                    bt.SetAlpha(ActI.GetValue());
                }
            }
        };

        l.AddAction(Act);
        l.AddAction(ActI);
         
        return l;
    }

    #endregion

    #region Map

    /// <summary>
    /// Copies LAllMapLevel and drops the buttons whose chapter number is among the given ones;
    /// params lets callers pass any number of chapters.
    /// </summary>
    public List<BT_Level> GetLevelsWithout(params int[] _chapters)
    {
        List<int> LChapToRemove = _chapters.ToList();

        List<BT_Level> LBt = new List<BT_Level>();
        LBt.AddRange(LAllMapLevel);

        LBt.RemoveAll(_bt => LChapToRemove.Contains(_bt.m_CurrentChapterNumber));

       return LBt;
    }

    /// <summary>
    /// Buttons of one chapter, skipping destroyed entries.
    /// </summary>
    public List<BT_Level> GetLevels(int _chapter)
    {
        List<BT_Level> LBt = new List<BT_Level>();

        foreach (BT_Level bt in LAllMapLevel)
        {
            if (bt != null)
            {
                if (bt.m_CurrentChapterNumber == _chapter)
                {
                    LBt.Add(bt);
                }
            }
        }

        return LBt;
    }

    /// <summary>
    /// Scales the fake screen from the camera's orthographic size and aspect ratio, then enables
    /// its collider. For example, size 35 at 16:9 gives x about 12.44 and z 7.
    /// </summary>
    public void SetFullScreen()
    {
        float screenRation = (float)Screen.width / (float)Screen.height;
        m_FakeScreen.transform.localScale = new Vector3(Camera.main.orthographicSize * 0.2f * screenRation, 1, Camera.main.orthographicSize * 0.2f);
        m_FakeScreen.GetComponent<Collider>().enabled = true;
    }

     /// <summary>
     /// Darkens chapter c (0-based). It turns off the HSV effect on background child "C" + (c + 1)
     /// and tints it near black at half alpha, then hides object "B" + (c + 1) if it exists.
     /// </summary>
     void ForceChapterToBlack(int c)
    {
        GameObject BackGroundObj = GameObject.Find("BackGround");
        GameObject chap = BackGroundObj.transform.Find("C" + (c + 1)).gameObject;
        chap.GetComponent<HSVEffect>().enabled = false;
        chap.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.05f, 0.05f, 0.05f, 0.5f));

        GameObject back = GameObject.Find("B" + ((c + 1)));
        if (back != null)
        {
            back.SetActive(false);
        }
    }

    /// <summary>
    /// Builds buttons, clouds and curves for every chapter of the current book, then moves the
    /// camera to the last chapter the player reached.
    /// </summary>
    void SetupMap()
    {
        List<string> LChap = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames;
        List<ChapterPto> LchapPto = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);

      
        m_Lastlevelisfinish = true;
    
        // Stays 0 unless some chapter is visible; then it is the last played chapter, capped at 6.
        int LastChapter = 0;

        for (int c = 0; c < LChap.Count; c++)
        {            
            // Button labels restart at 1 in each chapter.
            counter = 1;

            ChapterStatus chap = GetChapterStatus(c, LchapPto);

            // Both flags are per chapter. ComputeAllLevelOfChapter clears m_ShowCloud as soon as
            // one button is not Closed.
            m_ShowCloud = true;
            m_Spread = false;

            GameObject obj = GameObject.Find("Chapter_" + (c));
            
            // Chapters without a "Chapter_c" scene object get no buttons, cloud or curve, although
            // GetChapterStatus has already run for them.
            if (obj == null)
            {
                continue;
            }
           
            ComputeAllLevelOfChapter(chap, c, LchapPto);

            // True here means every button in this chapter is closed, so the chapter is still
            // hidden.
            m_ShowAficionados[c] = m_ShowCloud;

            bool initCurve = true;
            if (m_ShowCloud)
            {
                ForceChapterToBlack(c);
                initCurve = false;
            }
            else
            {
                LastChapter = Mathf.Min(PlPlayerMgr.m_CurrentPlayer.m_LastChapterPlayed, 6);
            }

            if (m_ChapterSelect.LTarget.Count >= c)
            {
                GameObject back = GameObject.Find("B" + (c));

                if (back)
                {                    
                    Transform pivot = back.transform.Find("Cross_Pivot");
                    
                    Transform uf = pivot.Find("UltraLaser");                    
                    
                    // On return from a finished chapter, the chapter just above it gets an active,
                    // sounding laser and a spreading cloud, and is darkened as if hidden. For
                    // example, GoToChapter 2 targets c = 3, and index 6 takes the laser when
                    // GoToChapter + 1 is 7.
                    if (GoToChapter != -1 && JustFinishChapter)
                    {
                        if ((GoToChapter + 1) == (c) || ((GoToChapter + 1) == 7 && (c) == 6))
                        {
                            uf.gameObject.SetActive(true);
                            uf.GetComponent<AudioSource>().Play();    

                            m_ShowCloud = true;
                            m_Spread = true;
                            ForceChapterToBlack(c);
                            initCurve = false;
                        }
                        else
                        {
                            uf.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        uf.gameObject.SetActive(false);                      
                    }
                }
            }

            // The last chapter never gets a cloud.
            if (c == LChap.Count - 1)
            {
                m_ShowCloud = false;
            }

            InitCloud(c, m_ShowCloud, m_Spread);

            if (initCurve)
            {
                InitCurve(c);
            }
            else
            {
                // This chapter's buttons are destroyed when no curve is shown. If
                // ComputeAllLevelOfChapter already emptied Lgo, the loop does nothing.
                while (Lgo.Count != 0)
                {
                    GameObject.DestroyImmediate(Lgo[0]);
                    Lgo.Remove(Lgo[0]);
                }
            }
        }

        // Walking backwards, once a Finished button is met, every earlier button visited is forced
        // to Finished as well.
        bool nextIsFinish = false;

        for (int c = LAllMapLevel.Count - 1; c != 0; c--)
        {
            if (LAllMapLevel[c].m_State == BT_Level.LvState.Finished)
            {
                nextIsFinish = true;
            }

            if (nextIsFinish)
            {
                if (LAllMapLevel[c] != null)
                {
                    LAllMapLevel[c].UpdateState(BT_Level.LvState.Finished, false, LAllMapLevel[c].m_minimized);
                }
            }
        }

        //Start move
        m_ChapterSelect.Target = LastChapter;
        Camera.main.transform.position = m_ChapterSelect.LTarget[LastChapter].transform.position;
    }

    void Update()
    {
        if (m_ActMgr != null)
        {
            // Drives the fade actions queued on m_ActMgr.
            m_ActMgr.Update();
        }

        // After a chapter was just finished, the jump waits 2 seconds from scene start; otherwise
        // it runs on the first frame.
        if (Time.time > m_SceneStartTime + 2f || !JustFinishChapter)
        {
            if (GoToChapter != -1)
            {
                m_ChapterSelect.Target = GoToChapter;
                Camera.main.transform.position = m_ChapterSelect.LTarget[GoToChapter].transform.position;
                // A plain jump uses 100. A just-finished chapter lowers this to 25 and points the
                // target one chapter higher.
                m_ChapterSelect.ScrollSpeed = 100;

                if (JustFinishChapter)
                {
                    m_ChapterSelect.ScrollSpeed = 25;
                   
                    //Je sors d'un donjon
                    m_ChapterSelect.Target = GoToChapter + 1;
                    AmbianceMgr.Instance.OnFloorChanged(m_ChapterSelect.Target);

                    m_FakeScreen.GetComponent<Collider>().enabled = true;
                    
                    //demarre le game party
                    PartyGame.Instance.StartGame(GoToChapter + 1);
                }

                // Resetting the statics makes this block run once per scene entry.
                CurrentChapterNumber = -1;
                GoToChapter = -1;
                JustFinishChapter = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds one chapter's buttons with JustFinishChapter briefly true, so CreateLevelIcon plays
    /// the pop animation when GoToChapter is -1, and then shows the chapter's curve. Indices 7 and
    /// above are ignored. m_Lastlevelisfinish is reset to true first, as SetupMap does.
    /// </summary>
    public void ActivateChapter(int _c)
    {
        if (_c >= 7) return;

        m_Lastlevelisfinish = true;

        List<ChapterPto> LchapPto = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);

        List<string> LChap = ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames;

        ChapterStatus chap = GetChapterStatus(_c, LchapPto);

        JustFinishChapter = true;

        ComputeAllLevelOfChapter(chap, _c, LchapPto);

        JustFinishChapter = false;

        InitCurve(_c);
    }

    /// <summary>
    /// Instantiates a button under "Levels" at (x, y), gives it its chapter and level status, and
    /// shows the tutorial picto when the level has one. It labels the button with counter and picks
    /// its state. A level is Finished when it is won here or in another book, when the avatar
    /// unlocks everything, or when _chapnum is at most m_ChapMinHack. Otherwise it is Open after a
    /// Finished button; after any other state it is Closed if locked or if lockAll is false, else
    /// Open. For example, levels won, unwon, unwon give Finished, Open, Closed.
    /// </summary>
    BT_Level CreateLevelIcon(string LevelName, float x, float y, LevelStatus lvStat, ChapterPto chapStat, ChapterStatus status, bool lockAll, int _chapnum, bool minimized)
    {
        minimized = false;
        GameObject btLevel = GameObject.Instantiate(m_Prefab_BTLevel) as GameObject;
        btLevel.transform.parent = GameObject.Find("Levels").transform;
        btLevel.transform.position = new Vector3(x, y, 0);

        btLevel.GetComponent<BT_Level>().m_ChapStatus = status;
        btLevel.GetComponent<BT_Level>().m_ChapStat = chapStat;
        btLevel.GetComponent<BT_Level>().m_LvlStat = lvStat;
        btLevel.GetComponent<BT_Level>().m_CurrentChapterNumber = _chapnum;

        bool hastuto = chapStat.LevelHasTuto(lvStat.m_ID);

        Renderer btlevelTutoRenderer = btLevel.transform.Find("PictoTuto").transform.GetComponent<Renderer>();

        btlevelTutoRenderer.enabled = hastuto;

        if (hastuto)
        {
            btlevelTutoRenderer.materials[0].SetTexture("_MainTex", m_TexTuto);
        }
        btLevel.GetComponent<BT_Level>().Counter = counter.ToString();

        string avatarName = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;

        if (LevelIsDoneWithOtherDifficulty(lvStat.m_ID) || lvStat.m_IsWon || avatarName.ToUpper() == "ALLOPEN" || avatarName.ToUpper() == "VALROVIA" || _chapnum <= m_ChapMinHack)
        {
            btLevel.GetComponent<BT_Level>().UpdateState(BT_Level.LvState.Finished, false, minimized);
        }
        else
        {
            if (PreviousButtonState != BT_Level.LvState.Finished)
            {
                // Within this branch the level is not won, so the test reduces to: locked, or
                // lockAll is false.
                if (lvStat.m_IsLocked || (!lockAll && !lvStat.m_IsWon))
                {
                    btLevel.GetComponent<BT_Level>().UpdateState(BT_Level.LvState.Closed, false, minimized);
                }
                else
                {
                    btLevel.GetComponent<BT_Level>().UpdateState(BT_Level.LvState.Open, false, minimized);
                }
            }
            else btLevel.GetComponent<BT_Level>().UpdateState(BT_Level.LvState.Open, false, minimized);
        }
     
        // Pops with this button's ordinal only when a chapter was just finished and no jump is
        // pending; otherwise Pop gets false and 0.
        if (JustFinishChapter == true && GoToChapter == -1)
        {
            btLevel.GetComponent<BT_Level>().gameObject.GetComponent<BT_Level_Popping>().Pop(true,counter);
        }
        else
        {
            btLevel.GetComponent<BT_Level>().gameObject.GetComponent<BT_Level_Popping>().Pop(false, 0);           
        }

        // ComputeAllLevelOfChapter restores counter after its loop.
        counter++;

        return btLevel.GetComponent<BT_Level>();
    }

    #region Maelstrom

    /// <summary>
    /// Places chapter plane i with its centre at y = 35.1 + 70.2 * i (i = 2 gives 175.5) and gives
    /// it the material "chap_" + (i + 1) from Resources.
    /// </summary>
    void CreateChapter(int i)
    {
        GameObject go = Instantiate(ChapterPlane) as GameObject;

        float ScreenHeigt = 70.2f;

        go.transform.position = new Vector3(0, ScreenHeigt * 0.5f + ScreenHeigt * i, 0);

        Material mtFromDisk = Resources.Load("Images/WorldMap/Materials/chap_" + Convert.ToString(i + 1), typeof(Material)) as Material;

        go.GetComponent<Renderer>().material = mtFromDisk;
    }

    /// <summary>
    /// Level markers are children of "Chapter_c" named "index#levelID". Returns the first child
    /// whose part after '#' equals s, or null if there is none.
    /// </summary>
    Transform FindLevelPosition(int c, string s)
    {
        GameObject obj = GameObject.Find("Chapter_" + (c));

        for (int toto = 0; toto < obj.transform.childCount; toto++)
        {
            Transform tmp = obj.transform.GetChild(toto);

            if (tmp.name.Contains("#"))
            {
                string[] tab = tmp.name.Split('#');
                
                if (tab[1] == s)
                {
                    return obj.transform.GetChild(toto);
                }
            }
        }

        return null;

    }

    /// <summary>
    /// True when c is within the chapter targets and chap lists a level with ID tofind; LchapPto is
    /// not consulted.
    /// </summary>
    public bool IsLevelPositionOnChapter(ChapterStatus chap, int c, List<ChapterPto> LchapPto, string tofind)
    {
        for (int i = 0; i < chap.m_LStatus.Count; i++)
        {
            if (c < m_ChapterSelect.LTarget.Count)
            {
                if (chap.m_LStatus[i].m_ID == tofind)
                {
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// For a level with no marker, derives a position from its neighbours' markers and adds a
    /// marker "NNN#ID" under the chapter so later lookups find it. A middle level takes the
    /// midpoint and the average index: neighbours "004#A" at (10, 20) and "006#B" at (30, 40) give
    /// (20, 30) and "005#ID". The first level sits 10 left of the next one with that index minus 1.
    /// The last sits 10 left of the previous one with that index plus 1. A missing neighbour
    /// returns (0, 0) and adds no marker.
    /// </summary>
    Vector2 ComputeLevelPosition(ChapterStatus chap, int c, int i)
    {
        Vector2 pos = Vector2.zero;

        int NewLevelIndex = 0;

        Debug.Log("Merci de placer le niveau " + chap.m_LStatus[i].m_ID + "(chap : " + (c + 1) + ")");

        if (i > 0 && i < chap.m_LStatus.Count - 1)
        {
            Transform Prev = FindLevelPosition(c, chap.m_LStatus[i - 1].m_ID);
            Transform Next = FindLevelPosition(c, chap.m_LStatus[i + 1].m_ID);

            if (Prev == null || Next == null) return pos;
            
            pos.x = Prev.position.x;
            pos.y = Prev.position.y;

            pos.x += Next.position.x;
            pos.y += Next.position.y;

            NewLevelIndex += int.Parse(Prev.name.Split('#')[0]);
            NewLevelIndex += int.Parse(Next.name.Split('#')[0]);
            // Integer division truncates, so indices 4 and 7 give 5.
            NewLevelIndex /= 2;

            pos /= 2;
        }
        else if (i == 0)
        {
            Transform Next = FindLevelPosition(c, chap.m_LStatus[i + 1].m_ID);

            if (Next == null) return pos;
            pos.x = Next.position.x;
            pos.y = Next.position.y;

            pos.x -= 10;

            NewLevelIndex += int.Parse(Next.name.Split('#')[0]);
            NewLevelIndex -= 1;
        }
        else if (i == chap.m_LStatus.Count - 1)
        {
            Transform Prev = FindLevelPosition(c, chap.m_LStatus[i - 1].m_ID);

            if (Prev == null) return pos;
            pos.x = Prev.position.x;
            pos.y = Prev.position.y;

            pos.x -= 10;

            NewLevelIndex += int.Parse(Prev.name.Split('#')[0]);
            NewLevelIndex += 1;
        }

        GameObject chapter = GameObject.Find("Chapter_" + (c));


        GameObject newPos = new GameObject();
        newPos.transform.position = new Vector3(pos.x, pos.y, 0);
        newPos.name = NewLevelIndex.ToString("000") + "#" + chap.m_LStatus[i].m_ID;
        newPos.transform.parent = chapter.transform;
        
        return pos;
    }
   
    #region Cloud

    /// <summary>
    /// Shows the curve of chapter c by enabling the renderer of foreground child "C" + (c + 1).
    /// </summary>
    void InitCurve(int c)
    {
        GameObject obj = GameObject.Find("ForeGround");

        Transform tra = obj.transform.Find("C" + (c + 1));

        tra.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// For a hidden chapter within the target range, spawns a cloud named "CloudChap_c" at that
    /// chapter's target, offset in y by target.y - 2 * first target.y and in z by 1. For example, a
    /// first target at y 10 and a chapter target at y 50 give y 80. With spread, each CloudScript
    /// disperses toward object "Spread_" + (c + 1), kept at the cloud's depth.
    /// </summary>
    void InitCloud(int c, bool showCloud, bool spread)
    {
        if (showCloud)
        {
            if (m_ChapterSelect.LTarget.Count > c)
            {
                GameObject offset = m_ChapterSelect.LTarget[0];
                GameObject pos = m_ChapterSelect.LTarget[c % m_ChapterSelect.LTarget.Count];
                GameObject cloud = Instantiate(Prefab_Cloud) as GameObject;

                cloud.transform.position = pos.transform.position + new Vector3(0, (pos.transform.position.y - (offset.transform.position.y * 2)), 1);

                cloud.name = "CloudChap_" + c;

                if (spread)
                {
                    CloudScript[] LCScript = cloud.GetComponentsInChildren<CloudScript>();

                    for (int i = 0; i < LCScript.Length; i++)
                    {
                        Vector3 vPos = GameObject.Find("Spread_" + (c + 1)).transform.position;
                        vPos.z = cloud.transform.position.z;
                        LCScript[i].Dispersion = vPos;
                    }
                }
            }
        }
    }
    #endregion

    #region Chapter

    /// <summary>
    /// Instantiates chapter c's backdrop plane whenever c is within the target range. It then
    /// creates the player's status for the chapter when missing, first making it ChapterMgr's
    /// current chapter, and returns the stored status.
    /// </summary>
    ChapterStatus GetChapterStatus(int c, List<ChapterPto> LchapPto)
    {
        if (m_ChapterSelect.LTarget.Count > c)
        {
            CreateChapter(c);
        }

        string avatarName = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;

        if (!StatusMgr.PlayerStatusExist(avatarName, LchapPto[c]))
        {
            ChapterMgr.m_Inst.SetCurrentChapter(LchapPto[c]);
            StatusMgr.CreatePlayerStatus(avatarName, ChapterMgr.m_Inst.m_CurrentChapter);
        }
        return StatusMgr.GetChapterStatus(avatarName, LchapPto[c]);
    }

    #endregion

    /// <summary>
    /// Buttons made by the latest ComputeAllLevelOfChapter call, kept so that SetupMap can destroy
    /// them.
    /// </summary>
    List<GameObject> Lgo;
    /// <summary>
    /// Spawns one button per level of chapter c, at its marker or at a derived position, and
    /// appends each to LAllMapLevel and Lgo. Chapters outside the target range get none. If every
    /// button ends up Closed, all of them are destroyed at once. counter is restored on exit, so
    /// labels depend only on the caller's reset.
    /// </summary>
    private void ComputeAllLevelOfChapter(ChapterStatus chap, int c, List<ChapterPto> LchapPto)
    {
        int saveCounter = counter;
        GameObject obj = GameObject.Find("Chapter_" + (c));

        if (obj)
        {
            // Runs before any marker lookup for this chapter.
            obj.GetComponent<LinkChildWithLineRenderer>().RemoveUselessLevelPosition(chap, c, LchapPto);
        }
       

        Lgo = new List<GameObject>();
        int lastNormalIndexForIndice = 0;

        for (int i = 0; i < chap.m_LStatus.Count; i++)
        {
            if (c < m_ChapterSelect.LTarget.Count)
            {
                Vector3 MaelstromPosition = m_ChapterSelect.LTarget[c].transform.position;
                Transform pos = FindLevelPosition(c, chap.m_LStatus[i].m_ID);

                Vector2 finalPos = Vector2.zero;
                if (pos != null)
                {
                    finalPos.x = pos.position.x;
                    finalPos.y = pos.position.y;                   
                }
                else
                {
                    finalPos = ComputeLevelPosition(chap, c, i);
                }

                // The index resets on every tutorial level and wraps after 4, so only tutorial
                // levels and every fifth following ordinary level pass isminimized false. For
                // example, a tutorial followed by five ordinary levels gives 0, 1, 2, 3, 4, 0.
                bool isminimized = true;
                bool hastuto = LchapPto[c].LevelHasTuto(chap.m_LStatus[i].m_ID);

                if (hastuto == true)
                {
                    lastNormalIndexForIndice = 0;
                }
                else
                {
                    lastNormalIndexForIndice++;
                }

                if (lastNormalIndexForIndice > 4)
                {
                    lastNormalIndexForIndice = 0;
                }

                if (lastNormalIndexForIndice == 0)
                {
                    isminimized = false;
                }

                BT_Level tmp = CreateLevelIcon("NAME", finalPos.x, finalPos.y, chap.m_LStatus[i], LchapPto[c], chap, m_Lastlevelisfinish, c, isminimized);

                // Decides the next button's state, including the first button of the next chapter.
                PreviousButtonState = tmp.m_State;

                LAllMapLevel.Add(tmp);

                Lgo.Add(tmp.gameObject);                
                
                if(tmp.m_State != BT_Level.LvState.Closed)
                {
                    m_ShowCloud = false;
                }
                
                // Becomes lockAll for the next button.
                if (chap.m_LStatus[i].m_IsWon)
                {
                    m_Lastlevelisfinish = true;
                }
                else
                {
                    m_Lastlevelisfinish = false;
                }
            }
        }
      
        // A chapter whose buttons are all Closed keeps none of them, though the destroyed buttons
        // remain in LAllMapLevel.
        if (m_ShowCloud)
        {
            while (Lgo.Count != 0)
            {
                GameObject.DestroyImmediate(Lgo[0]);
                Lgo.Remove(Lgo[0]);
            }
        }

        counter = saveCounter;
    }

    /// <summary>
    /// With a finished game, Aficionado1 to Aficionado6 are all shown. Otherwise, if chapter k is
    /// the first hidden one, the first k - 1 are shown (k = 3 shows Aficionado1 and Aficionado2),
    /// and Aficionado7 depends on the finished game or the unlock names. The unlock names show
    /// everything except right after finishing a chapter.
    /// </summary>
    void ComputeAficionados()
    {
        int maxAficionadosToPrint = 0;
        
        String avatarName = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;
        bool cheat = avatarName.ToUpper() == "VALROVIA" || avatarName.ToUpper() == "ALLOPEN";

        if (JustFinishChapter)
        {
            cheat = false;
        }

        if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished)
        {
            for (int i = 0; i <(m_ShowAficionados.Length) -1; i++)
            {
                GameObject Aficionado = GameObject.Find("Aficionado" + (i + 1).ToString());
                Aficionado.SetActive(true);
            }
        }
        else
        {

            for (int i = 0; i < m_ShowAficionados.Length; i++)
            {
                if (m_ShowAficionados[i] == true)
                {
                    maxAficionadosToPrint = i - 1;
                    break;
                }
            }


            for (int i = 0; i < (m_ShowAficionados.Length) - 1; i++)
            {
                GameObject Aficionado = GameObject.Find("Aficionado" + (i + 1).ToString());
                if (i < maxAficionadosToPrint || cheat)
                {
                    Aficionado.SetActive(true);
                }
                else
                {
                    Aficionado.SetActive(false);
                }
            }

            GameObject.Find("Aficionado7").SetActive(PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished || cheat);

            if (JustFinishChapter)
            {
                // GameObject.Find returns only active objects, so this finds Aficionado7 only if
                // it was just activated above.
                if (GameObject.Find("Aficionado7"))
                {
                    GameObject.Find("Aficionado7").SetActive(false);
                }
            }
        }
    }

    #endregion
}
#endregion
