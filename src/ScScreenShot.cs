/*
 * Loads every level of every chapter of books 1 to LAST_NUM_BOOK one at a time and saves a PNG of
 * each under Data/Book<n>/Chap<m>/. StartScreenshooting opens a book, and ChangeChapter selects
 * its next chapter and appends that chapter's level statuses to LLvStatusUpdated. Update then runs
 * a timed cycle: load a level, capture it, load the next. After the last book it quits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VALROVIA.Shared.Utils;
/// <summary>
/// screenshot du factor en sortie de prod
/// la resolution X et Y de l'image est déterminée dans player setting pour l'ios. Pour le PC c'est le resolution player setting resolution and presentation qu'il faut modifier
/// </summary>
/// 
public class ScScreenShot : ScBase
{
    /// <summary>
    /// Passed as the superSize multiplier to Application.CaptureScreenshot, so 2 saves images at
    /// twice the player resolution.
    /// </summary>
    public int screenshot_factor = 2;
    List<ChapterPto> m_Lchap = null;
    public ChapterStatus m_ChapStat = new ChapterStatus();
    List<LevelStatus> LLvStatusUpdated = new List<LevelStatus>();
    int m_NumBook = 1;
    /// <summary>
    /// Starts at -1 because ChangeChapter increments before use, so the first call selects chapter
    /// index 0.
    /// </summary>
    int m_NumChap = -1;
    float m_StartTime ;
    private static int LAST_NUM_BOOK = 2;
    float m_Delay = 3;
    bool m_ScreenDone;
    int m_CurrentLevel;
    bool m_AllScreenDone;
    /// <summary>
    /// Keeps this object alive across scene loads so its Update keeps driving the cycle.
    /// </summary>
    void Awake()
    {
        //on ne détruit pas le niveau
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        PrefMgr.EnsureLoaded();
        ScIntro.AwakeAllMgr();
        ScPlayLevel.m_LevelNameSize = 3;
        StartScreenshooting();
    }
 
    void StartScreenshooting()
    {
        LLvStatusUpdated.Clear();
        ChapterMgr.m_Inst.LoadBook(m_NumBook);
        m_Lchap = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);
        ChangeChapter();
    }

    public void CreateEmtpyChapterStatus()
    {
        List<string> LIdLevel = ChapterMgr.m_Inst.m_CurrentChapter.m_LLvlID;
        for (int i = 0; i < LIdLevel.Count; i++)
        {
            string LevelIdWithoutDir = ChapterPto.RemoveLevelIdSubDir(LIdLevel[i]);
            LevelStatus LvlStatus = new LevelStatus();
            LvlStatus.m_ID = LevelIdWithoutDir;
            LvlStatus.m_Index = i;
            // LLvStatusUpdated is cleared only when a book starts. Each chapter's levels are
            // appended after the previous ones, and m_CurrentLevel keeps counting across the book:
            // after a ten-level first chapter, the second chapter's first file is Lv11.
            LLvStatusUpdated.Add(LvlStatus);
        }
        m_ChapStat.m_LStatus.Clear();
        m_ChapStat.m_LStatus.AddRange(LLvStatusUpdated);
    }
 
    void ChangeChapter()
    {
        m_NumChap++;
        if (m_NumChap < m_Lchap.Count)
        {
            ChapterMgr.m_Inst.SetCurrentChapter(m_Lchap[m_NumChap]);
            CreateEmtpyChapterStatus();
            FileUtil.CreateDirectory("Data");
            FileUtil.CreateDirectory("Data/Book"+m_NumBook);
            FileUtil.CreateDirectory("Data/Book" + m_NumBook + "/Chap"+ m_NumChap);
        }
    }

    void Update()
    {
        if (m_AllScreenDone)
            return;
        // Captures once per level, 0.5 s before the next load. m_CurrentLevel already points one
        // past the loaded entry, so a value of 1 writes Lv01_<id>.png for entry 0. When it is 0,
        // nothing has been loaded yet.
        if (Time.time > m_StartTime + m_Delay - 0.5f && !m_ScreenDone)
        {
            if (m_CurrentLevel>0 && m_CurrentLevel <= LLvStatusUpdated.Count)
            {
                string NumLevelFormat = (""+ m_CurrentLevel).PadLeft(2, '0');
                string fileName = "Data/Book" + m_NumBook + "/Chap" + m_NumChap + "/Lv"+ NumLevelFormat + "_" + LLvStatusUpdated[m_CurrentLevel-1].m_ID + ".png";
                Application.CaptureScreenshot(fileName , screenshot_factor);
                Debug.Log(fileName);
                m_ScreenDone = true;
            }

        }

        // m_StartTime is reset on each load. A level loaded at t is captured after t+2.5 and
        // replaced after t+3.
        if (Time.time > m_StartTime + m_Delay)
        {
            if (m_CurrentLevel<LLvStatusUpdated.Count)
            {  
                StatusMgr.m_Inst.LoadAndSetCrtLevel(LLvStatusUpdated[m_CurrentLevel]);

                Debug.Log("Start Level "+ LLvStatusUpdated[m_CurrentLevel].m_ID);
                m_CurrentLevel++;
                m_StartTime = Time.time;
                m_StartLeavingScene = false;
                LoadLevel("ScPlayLevel", false);
                m_ScreenDone = false;
            }
            else 
            {
                // A chapter change leaves m_StartTime alone, so the new chapter's first level
                // loads on the next frame.
                if (m_NumChap < m_Lchap.Count - 1)
                {
                    ChangeChapter();
                }
                else  {
                    if (m_NumBook < LAST_NUM_BOOK)
                    {
                        m_NumBook++;
                        m_NumChap = -1;
                        m_CurrentLevel = 0;
                        StartScreenshooting();
                    }
                    else {
                        BatchModeExit.quit();
                        m_AllScreenDone = true;
                    }
                }
            }
        }

    }

	void OnGUI () 
    {
        if (m_AllScreenDone)
        {
            BatchModeExit.quit();
            GUI.Label(new Rect(100, 100, 300, 100), "ScreenShoot END ");
        }

    }
	
}
