/*
 * Loads books, chapters and levels from Resources and tracks which book, chapter and level are
 * current. Start builds three absolute folder paths under Application.dataPath. Every load strips
 * the dataPath + "/Resources/" prefix again, so the stores receive Resources-relative paths such
 * as "LD/Level/Segment". Loading book 0 at Start fills the book list, loads every chapter that
 * book names and makes its first chapter current. Levels are then loaded per chapter or per ID
 * through LevelPtoBk, reusing a stored level when GetLevelPto finds one. A separate builder
 * creates a fixed set of sample levels in code, laid out around a fixed centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last ChapterMgr that woke and is null before any Awake
    /// runs.
    /// </summary>
    public static ChapterMgr m_Inst;

    /// <summary>
    /// Absolute folder paths built in Start. Each method that turns them into load paths needs
    /// Start to have run first.
    /// </summary>
    private string m_ChaptersPtoPath;
    private string m_BooksPtoPath;
    private string m_LevelsPtoPath;

    /// <summary>
    /// Within this class, the current chapter is set by LoadChaptersPto and SetCurrentChapter, and
    /// the current level by LoadAndStoreCurrentLevel.
    /// </summary>
    public BookPto m_CurrentBook;
    public ChapterPto m_CurrentChapter;
    public LevelPto m_CurrentLevel;

    private Polydex m_Polydex = new Polydex();
    public static string m_ForcedSavePath = string.Empty;

    public ChapterMgr()
    { }

    public Polydex GetPolydex()
    {
        return m_Polydex;
    }

    void Awake()
    {
        m_Inst = this;
    }

    void Start()
    {
        // Example: with a dataPath of "/Proj/Assets" this gives
        // "/Proj/Assets/Resources/LD/Chapter", which the loaders reduce to "LD/Chapter".
        m_ChaptersPtoPath = Application.dataPath + "/Resources/LD/Chapter";
        m_BooksPtoPath = Application.dataPath + "/Resources/LD/Book";
        m_LevelsPtoPath = Application.dataPath + "/Resources/LD/Level";

        //Set the current Book
        LoadBook(0);
    }

    /// <summary>
    /// Call when load new Book
    /// </summary>
    public void LoadBook(int i)
    {
        LoadChaptersPto(i);
        if (BookPtoBk.Inst.m_LBook.Count == 0)
        {
            GenerateClassicBook();
        }

    }


    public void SetCurrentChapter(ChapterPto _chap)
    {
        // Chapters are compared by reference, so the menu slide position is reset only when a
        // different chapter object is set. The background is refreshed on every call, including a
        // repeat of the same chapter.
        if (m_CurrentChapter != _chap)
        {
            ScMenuLevel.ResetSlidePos();
        }
        m_CurrentChapter = _chap;
        SkinMgr.Inst.UpdateBackground();
    }

    //Called From Inspector 
    public void LoadChaptersPto(int i)
    {
        // The book list is reloaded from "LD/Book" each time a book is loaded.
        BookPtoBk.Inst.LoadListBook(m_BooksPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty), true);

        // Index i must lie within the loaded book list. The chosen book becomes current and its
        // chapters are loaded before its first chapter name is read below, so the book must name
        // at least one chapter.
        SetBookAndLoadChapters(BookPtoBk.Inst.m_LBook[i]);

        // The current chapter is the loaded book's first chapter.
        m_CurrentChapter = ChapterPtoBk.Inst.GetChapter(m_CurrentBook.m_LChapPtoNames[0]);
    }

    public void SetBookAndLoadChapters(BookPto _book)
    {
        m_CurrentBook = _book;
        // Each chapter the book names is loaded in list order from "LD/Chapter/<name>"; none is
        // made current here.
        for (int i = 0; i < m_CurrentBook.m_LChapPtoNames.Count; i++)
        {
            string Name = m_CurrentBook.m_LChapPtoNames[i];
            //"/LD/Chapter/"
            string Path = m_ChaptersPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty);
            Path = Path + "/" + Name;

            ChapterPtoBk.Inst.LoadChapter(Path, true);
        }

    }

    //Call in  LevelMgr.LevelStart()
    public void LoadCurrentChapterLevels()
    {
        // Empties LevelPtoBk's level list first, so levels of a previous chapter are dropped from
        // it. Each of this chapter's IDs is then loaded unless GetLevelPto already finds it.
        LevelPtoBk.Inst.m_LLevelPto.Clear();

        for (int i = 0; i < m_CurrentChapter.m_LLvlID.Count; i++)
        {
            string LvlName = m_CurrentChapter.m_LLvlID[i];

            if (LevelPtoBk.Inst.GetLevelPto(LvlName) == null)
            {
                //"/LD/Level/"
                string Path = m_LevelsPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty);
                Path = Path + "/" + LvlName;

                LevelPtoBk.Inst.LoadAndStoreLevel(Path, true);
            }
        }
    }

    public List<LevelPto> GetLLvlPtoFromChapter(ChapterPto _chap)
    {
        // Builds the result in the chapter's ID order. Found levels are reused, and others are
        // read with the static LevelPtoBk.LoadLevel rather than the Inst.LoadAndStoreLevel used by
        // LoadCurrentChapterLevels.
        List<LevelPto> LPlvl = new List<LevelPto>();
        for (int i = 0; i < _chap.m_LLvlID.Count; i++)
        {
            string LvlName = _chap.m_LLvlID[i];
            LevelPto Lvl = null;
            // The assignment inside the condition keeps the found level, so the lookup runs once
            // per ID.
            if ((Lvl = LevelPtoBk.Inst.GetLevelPto(LvlName)) == null)
            {
                //"/LD/Level/"
                string Path = m_LevelsPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty);
                Path = Path + "/" + LvlName;

                Lvl = LevelPtoBk.LoadLevel(Path, true);
            }
            LPlvl.Add(Lvl);
        }
        return LPlvl;
    }

    //Call from LevelMgr;
    public void LoadAndStoreCurrentLevel(string _LvlId)
    {
        // The current level is replaced on every call, whether the level came from the store or
        // was just loaded.
        m_CurrentLevel = LoadAndStoreLevelPto(_LvlId);
    }

    LevelPto LoadAndStoreLevelPto(string _LvlId)
    {
        // Returns the stored level when it is already loaded.
        if (LevelPtoBk.Inst.GetLevelPto(_LvlId) == null)
        {
            //"/LD/Level/"
            string Path = m_LevelsPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty);
            Path = Path + "/" + _LvlId;

            return LevelPtoBk.Inst.LoadAndStoreLevel(Path, true);
        }
        // On this path GetLevelPto runs a second time to return the same level it just found.
        return LevelPtoBk.Inst.GetLevelPto(_LvlId);
    }

    /// <summary>
    /// Always reads the level from Resources through the static loader and skips the store lookup
    /// that LoadAndStoreLevelPto does.
    /// </summary>
    public LevelPto LoadLevelPto(string _LvlId)
    {
        //"/LD/Level/"
        string Path = m_LevelsPtoPath.Replace(Application.dataPath + "/Resources/", string.Empty);
        Path = Path + "/" + _LvlId;

        return LevelPtoBk.LoadLevel(Path, true);
    }

    #region GENERATE CHAPTERPTO
    public void GenerateClassicBook()
    {
    }

    /// <summary>
    /// Shifts a point by (512, 384) so sample coordinates are given relative to that centre; for
    /// example, Centered(-100, -100) gives (412, 284).
    /// </summary>
    private Vector2 Centered(float x, float y)
    {
        return new Vector2(x + 512, y + 384);
    }

    /// <summary>
    /// Builds twelve sample levels in code. Each level gets a name, starting elements marked
    /// Starter, Target or Constructed, and the tool names it enables through ActiveTools. Levels
    /// are added in the order 1 to 9, 11, 10, 12, so the variable numbers do not match list
    /// positions.
    /// </summary>
    private List<LevelPto> CreateLevelsBase()
    {
        List<LevelPto> LstPtoLevel = new List<LevelPto>();

        LevelPto LvlPto1 = new LevelPto();
        LvlPto1.m_Name = "Segment";

        LvlPto1.m_LStartingElt.Add(new EltPoint(Centered(-100, -100), EltBase.State.Starter));
        LvlPto1.m_LStartingElt.Add(new EltPoint(Centered(100, 100), EltBase.State.Starter));
        // The target segment joins exactly the two starter points.
        LvlPto1.m_LStartingElt.Add(new EltLineSegment(Centered(-100, -100), Centered(100, 100),EltBase.State.Target));

        LvlPto1.ActiveTools(new string[] { "Segment" });

        LstPtoLevel.Add(LvlPto1);

        LevelPto LvlPto2 = new LevelPto();
        LvlPto2.m_Name = "A Dot";

        LvlPto2.m_LStartingElt.Add(new EltPoint(Centered(-100, -100), EltBase.State.Starter));
        LvlPto2.m_LStartingElt.Add(new EltPoint(Centered(100, 100), EltBase.State.Starter));
        LvlPto2.m_LStartingElt.Add(new EltPoint(Centered(-100, 100), EltBase.State.Starter));
        LvlPto2.m_LStartingElt.Add(new EltPoint(Centered(100, -100), EltBase.State.Starter));
        // The target point (0, 0) is where the two diagonals between the four starter corners
        // cross.
        LvlPto2.m_LStartingElt.Add(new EltPoint(Centered(0, 0), EltBase.State.Target));
       
        LvlPto2.ActiveTools(new string[] { "Segment" });
        LstPtoLevel.Add(LvlPto2);

        LevelPto LvlPto3 = new LevelPto();
        LvlPto3.m_Name = "Another Dot";

        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(-100, 0), EltBase.State.Starter));
        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(100, 0), EltBase.State.Starter));
        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(0, -50), EltBase.State.Starter));
        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(-40, 150), EltBase.State.Starter));
        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(40, 150), EltBase.State.Starter));
        LvlPto3.m_LStartingElt.Add(new EltPoint(Centered(0, 0), EltBase.State.Target));

        LvlPto3.ActiveTools(new string[] { "Segment" });
        LstPtoLevel.Add(LvlPto3);

        LevelPto LvlPto4 = new LevelPto();
        LvlPto4.m_Name = "2 Dots";

        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(-200, -100), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(200, 100), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(-200, 100), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(200, -100), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(0, -200), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(0, 200), EltBase.State.Starter));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(-100, 0), EltBase.State.Target));
        LvlPto4.m_LStartingElt.Add(new EltPoint(Centered(100, 0), EltBase.State.Target));

        LvlPto4.ActiveTools(new string[] { "Segment" });

        LstPtoLevel.Add(LvlPto4);

        LevelPto LvlPto5 = new LevelPto();
        LvlPto5.m_Name = "Triangle";

        LvlPto5.m_LStartingElt.Add(new EltPoint(Centered(150, 100), EltBase.State.Starter));
        LvlPto5.m_LStartingElt.Add(new EltPoint(Centered(-150, 100), EltBase.State.Starter));
        LvlPto5.m_LStartingElt.Add(new EltLineSegment(Centered(-150, 100), Centered(150, 100), EltBase.State.Target));
        LvlPto5.m_LStartingElt.Add(new EltLineSegment(Centered(150, 100), Centered(0, -159.8f), EltBase.State.Target));
        LvlPto5.m_LStartingElt.Add(new EltLineSegment(Centered(-150, 100), Centered(0, -159.8f), EltBase.State.Target));

        LvlPto5.ActiveTools(new string[] { "Segment", "Circle" });

        LstPtoLevel.Add(LvlPto5);

        LevelPto LvlPto6 = new LevelPto();
        LvlPto6.m_Name = "Mediatrice";

        LvlPto6.m_LStartingElt.Add(new EltPoint(Centered(100, 0), EltBase.State.Starter));
        LvlPto6.m_LStartingElt.Add(new EltPoint(Centered(-100, 0), EltBase.State.Starter));
        LvlPto6.m_LStartingElt.Add(new EltLineSegment(Centered(100, 0), Centered(-100, 0), EltBase.State.Starter));
        // The target line is vertical at x 0, halfway between the starter points at x -100 and
        // 100.
        LvlPto6.m_LStartingElt.Add(new EltLine(Centered(0, 173.2f), Centered(0, -173.21f), EltBase.State.Target));

        LvlPto6.ActiveTools(new string[] { "Segment", "Line", "Circle" });
        LstPtoLevel.Add(LvlPto6);

        LevelPto LvlPto7 = new LevelPto();
        LvlPto7.m_Name = "Perpendiculaire";

        LvlPto7.m_LStartingElt.Add(new EltPoint(Centered(0, 0), EltBase.State.Starter));
        LvlPto7.m_LStartingElt.Add(new EltPoint(Centered(100, 0), EltBase.State.Starter));
        LvlPto7.m_LStartingElt.Add(new EltLine(Centered(100, 0), Centered(-100, 0), EltBase.State.Starter));
        LvlPto7.m_LStartingElt.Add(new EltLine(Centered(0, -150), Centered(0, 150), EltBase.State.Target));

        LvlPto7.ActiveTools(new string[] { "Segment", "Line", "Circle" });

        LstPtoLevel.Add(LvlPto7);

        LevelPto LvlPto8 = new LevelPto();
        LvlPto8.m_Name = "Perpendiculaire2";

        LvlPto8.m_LStartingElt.Add(new EltPoint(Centered(0, -100), EltBase.State.Starter));
        LvlPto8.m_LStartingElt.Add(new EltPoint(Centered(100, 0), EltBase.State.Starter));
        LvlPto8.m_LStartingElt.Add(new EltLine(Centered(100, 0), Centered(-100, 0), EltBase.State.Starter));
        LvlPto8.m_LStartingElt.Add(new EltLine(Centered(0, -150), Centered(0, 150), EltBase.State.Target));

        LvlPto8.ActiveTools(new string[] { "Segment", "Line", "Circle" });

        LstPtoLevel.Add(LvlPto8);

        LevelPto LvlPto9 = new LevelPto();
        LvlPto9.m_Name = "Parallele";

        LvlPto9.m_LStartingElt.Add(new EltPoint(Centered(0, -100), EltBase.State.Starter));
        LvlPto9.m_LStartingElt.Add(new EltPoint(Centered(80, 0), EltBase.State.Starter));
        LvlPto9.m_LStartingElt.Add(new EltLine(Centered(100, 0), Centered(-100, 0), EltBase.State.Starter));
        LvlPto9.m_LStartingElt.Add(new EltLine(Centered(-200, -100), Centered(200, -100), EltBase.State.Target));
        LvlPto9.m_LStartingElt.Add(new EltParallel(Centered(-200, -100), Centered(200, -100), Centered(0, 0), EltBase.State.Starter));

        LvlPto9.ActiveTools(new string[] { "Segment", "Line", "Circle" });

        LstPtoLevel.Add(LvlPto9);

        LevelPto LvlPto11 = new LevelPto();
        LvlPto11.m_Name = "Carre";

        LvlPto11.m_LStartingElt.Add(new EltPoint(Centered(0, 0), EltBase.State.Starter));
        LvlPto11.m_LStartingElt.Add(new EltPoint(Centered(150, 0), EltBase.State.Starter));
        LvlPto11.m_LStartingElt.Add(new EltLine(Centered(100, 0), Centered(-100, 0), EltBase.State.Starter));

        LvlPto11.m_LStartingElt.Add(new EltLineSegment(Centered(0, -150), Centered(150, -150), EltBase.State.Target));
        LvlPto11.m_LStartingElt.Add(new EltLineSegment(Centered(0, 0), Centered(0, -150), EltBase.State.Target));
        LvlPto11.m_LStartingElt.Add(new EltLineSegment(Centered(150, 0), Centered(150, -150), EltBase.State.Target));

        LvlPto11.m_LStartingElt.Add(new EltParallel(Centered(150, 0), Centered(150, -150), Centered(0, -75), EltBase.State.Starter));
        LvlPto11.m_LStartingElt.Add(new EltParallel(Centered(0, -150), Centered(100, -150), Centered(50, 0), EltBase.State.Starter));

        LvlPto11.m_LStartingElt.Add(new EltLength(Centered(150, 0), Centered(150, -150), EltBase.State.Starter,true));
        LvlPto11.m_LStartingElt.Add(new EltLength(Centered(0, 0), Centered(0, -150), EltBase.State.Starter,true));
        LvlPto11.m_LStartingElt.Add(new EltAngleRight(Centered(150, 0), new Vector2(-150, 0), new Vector2(0, -150), EltBase.State.Constructed));
        // The square's four corners are the endpoints of the three target sides, marked
        // Constructed rather than Target.
        LvlPto11.m_LStartingElt.Add(new EltShapeQuadSquare(Centered(0, 0), Centered(150, 0), Centered(150, -150), Centered(0, -150), EltBase.State.Constructed));

        LvlPto11.ActiveTools(new string[] { "Segment", "Line", "Circle" });

        LstPtoLevel.Add(LvlPto11);

        LevelPto LvlPto10 = new LevelPto();
        LvlPto10.m_Name = "Bissectrice";

        LvlPto10.m_LStartingElt.Add(new EltPoint(Centered(-200, 0), EltBase.State.Starter));
        LvlPto10.m_LStartingElt.Add(new EltPoint(Centered(0, 0), EltBase.State.Starter));
        LvlPto10.m_LStartingElt.Add(new EltLineHalf(Centered(-200, 0), Centered(100, 0), EltBase.State.Starter));
        LvlPto10.m_LStartingElt.Add(new EltLineHalf(Centered(-200, 0), Centered(1200, 1000), EltBase.State.Starter));

        // The angle elements get their apex through Centered but their two directions as raw
        // vectors. Here (300, 0) and (1400, 1000) are the offsets from the apex (-200, 0) to the
        // half-line end points (100, 0) and (1200, 1000).
        LvlPto10.m_LStartingElt.Add(new EltAngleBase(Centered(-200, 0), new Vector2(300, 0), new Vector2(1400, 1000), EltBase.State.Constructed));
        LvlPto10.m_LStartingElt.Add(new EltAngleRight(Centered(0, 0), new Vector2(300, 0), new Vector2(0, 300), EltBase.State.Constructed));
        LvlPto10.m_LStartingElt.Add(new EltAngleFlat(Centered(200, 0), new Vector2(300, 0), new Vector2(0, 300), EltBase.State.Constructed));

        LvlPto10.m_LStartingElt.Add(new EltLineHalf(Centered(-200, 0), Centered(82, 90.4f), EltBase.State.Target));

        LvlPto10.ActiveTools(new string[] { "Segment", "HalfLine", "Line", "Circle" });

        LstPtoLevel.Add(LvlPto10);

        LevelPto LvlPto12 = new LevelPto();
        LvlPto12.m_Name = "Cercle Circonscrit";

        Vector2 Point1 = Centered(-200, 0);
        Vector2 Point2 = Centered(-50, -200);
        Vector2 Point3 = Centered(100, 100);

        LvlPto12.m_LStartingElt.Add(new EltPoint(Point1, EltBase.State.Starter));
        LvlPto12.m_LStartingElt.Add(new EltPoint(Point2, EltBase.State.Starter));
        LvlPto12.m_LStartingElt.Add(new EltPoint(Point3, EltBase.State.Starter));
        LvlPto12.m_LStartingElt.Add(new EltLineSegment(Point1, Point2, EltBase.State.Starter));
        LvlPto12.m_LStartingElt.Add(new EltLineSegment(Point3, Point2, EltBase.State.Starter));
        LvlPto12.m_LStartingElt.Add(new EltLineSegment(Point1, Point3, EltBase.State.Starter));

        LvlPto12.m_LStartingElt.Add(new EltCircle(Centered(-25, -25), Centered(150, 0), EltBase.State.Target));

        // Only this sample level enables the "Mediatrice" tool.
        LvlPto12.ActiveTools(new string[] { "Segment", "HalfLine", "Line", "Circle" ,"Mediatrice"});

        LstPtoLevel.Add(LvlPto12);
        return LstPtoLevel;
    }
    #endregion

    public ChapterPto GetLevelChapter(string _LevelName)
    {
        // Searches each book's chapters in order and returns the first chapter whose level IDs
        // contain the name, or null when none does. Each chapter is read again with
        // FileUtil.LoadJson from a fixed "LD/Chapter/" path rather than taken from ChapterPtoBk,
        // so every call rereads the files; each book name is logged along the way.
        foreach (BookPto Book in BookPtoBk.Inst.m_LBook)
        {
            Debug.Log("Book " + Book.m_BookName);
            foreach (string ChapName in Book.m_LChapPtoNames)
            {
                string Path = "LD/Chapter/" + ChapName;

                ChapterPto ChapPto = FileUtil.LoadJson<ChapterPto>(new ChapterPto(), Path, true);

                // A chapter that fails to load is logged as a warning and skipped, and the search
                // goes on.
                if (ChapPto == null)
                {
                    Debug.LogWarning(Path + " couldn't be loaded");
                    continue;
                }

                if (ChapPto.m_LLvlID.Contains(_LevelName))
                {
                    return ChapPto;
                }

            }

        }
        return null;
    }
}
