/*
 * Runs an editor screen with three tabbed pages (books, chapters and levels) for the text files
 * under Resources/LD, where the user picks an item, edits what it contains and saves or deletes
 * it. Start builds everything in order: InitializeScene creates a container per page, the tab
 * strip, reloaded pto lists, one button per pto and one slider per page; the three Init*Page
 * methods then fill the containers, and the Apply buttons come last. The selection lives in three
 * static fields set by the pto buttons' click handlers. m_Mode picks the page that Update
 * advances, OnGUI draws and whose container is open. Creating or deleting a file calls Start
 * again, so the lists are rebuilt from disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScChapterEdition : MonoBehaviour
{
    #region Enums
    /// <summary>
    /// The active page. Update, OnGUI and the containers' BTUpdate handlers all switch on this
    /// value, so exactly one page is advanced, drawn and open at a time.
    /// </summary>
    public enum Mode
    {
        Book,
        Chapter,
        Level
    };
    #endregion Enums

    #region Attributes
    //! The rect of the screen
    public Rect m_RctScreen = new Rect(0, 0, 0, 0);

    //! The current screen mode
    public Mode m_Mode;

    //! Apply it
    public Button m_BtApply;
    /// <summary>
    /// Created in Start; writes every loaded book and every loaded chapter, whatever is currently
    /// selected.
    /// </summary>
    public Button m_BtApplyAll;

    //! Open the level page once the scene is started
    public static bool m_StartOnLevelPage;

    public bool m_LvlHide;

    #region Container
    /// <summary>
    /// One container per page, created in InitializeScene and filled by InitBookPage, InitChapPage
    /// and InitLevelPage; their open state follows m_Mode each update.
    /// </summary>
    private ButtonContainer m_BTBookCtn;
    private ButtonContainer m_BTChapterCtn;
    private ButtonContainer m_BTLevelCtn;
    #endregion Container

    // Sliders List Button

    //! The bok list
    private List<BookPto> m_LBooks = new List<BookPto>();

    //! The chapter list
    private List<ChapterPto> m_LChapters = new List<ChapterPto>();

    //! The level list
    private List<LevelPto> m_LLevels = new List<LevelPto>();

    #region Reference
    //! The mouse input reference
    private MouseUtil m_Mouseutil = null;

    //! The reference for the BookPtoBk
    private BookPtoBk m_BootkBk = null;

    //! The reference for the ChapterPtoBk
    private ChapterPtoBk m_ChapBk = null;

    //! The reference for the LevelPtoBk
    private LevelPtoBk m_LvlBk = null;
    #endregion Reference

    //! The size of the button
    public Vector2 m_Size = Vector2.zero;

    //! The interval between the button
    public Vector2 m_Inter = Vector2.zero;

    //! The interval between the levels
    public Vector2 m_InterLevels = Vector2.zero;

    #region Sliders
    //! The slider for the books
    private Sliders m_SliderBook = null;

    //! The slider for the chapters
    private Sliders m_SliderChap = null;

    //! The slider for the levels
    private Sliders m_SliderLevel = null;
    #endregion Sliders
    #region Buttons
    //! The button for accessing the book page
    private Button m_BTBook = null;
    //! The button for accessing the chapter page
    private Button m_BTChapter = null;
    //! The button for accessing the level page
    private Button m_BTLevel = null;
    #endregion Buttons
    #region Book
    /// <summary>
    /// Button that wraps one BookPto. Clicking it makes it the current book; Draw adds the book
    /// name as a label below the icon.
    /// </summary>
    public class ButtonBook : Button
    {
        //! The reference of the book this button represent
        public BookPto m_Book;
        //! Save the real pos of the bookname
        public Rect m_RctName = new Rect(0, 0, 0, 0);
        //! Construct from a book pto
        public ButtonBook(BookPto _Bkpto)
        {
            m_Book = _Bkpto;
            m_BtName = m_Book.m_BookName;
            this.Size = new Vector2(60, 60);
            this.Position = Vector2.zero;
            this.Scale = Vector2.one;
            m_Texture = (Texture2D)Resources.Load("Std/Tex/Button/Book");
            m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/Book");
            m_SelfDraw = false;
            // Stores this button in the static m_BtCurrentBk, which Apply, the book's chapter
            // menu, Delete and DrawBook all read, and resets the label to the book's current name.
            this.InputUp += delegate() { m_BtCurrentBk = this; m_BtCurrentBk.m_BtName = m_Book.m_BookName; };
        }

        /// <summary>
        /// Used to draw elements of the book
        /// </summary>
        public override void Draw()
        {
            // The base button is drawn first so the name label is painted over it.
            base.Draw();
            // Update & scale RctName
            m_RctName = GetRect();
            // Moving the rect down by half its height puts the label's centre on the button's
            // bottom edge, e.g. a 60x60 button at y 100 gives a label rect at y 130 whose centre
            // is at 160; ZoomRect then scales it 1.5 in x and 1 in y.
            m_RctName.y += m_RctName.height / 2;
            m_RctName = GeometryUtil.ZoomRect(m_RctName, 1.5f, 1f);
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(m_RctName, false), m_Book.m_BookName, 0, TextAnchor.MiddleCenter, false, true);
        }
    }
    #endregion Book
    #region Chapter
    /// <summary>
    /// Button that wraps one ChapterPto; built and drawn like ButtonBook but with the folder
    /// texture and the chapter name.
    /// </summary>
    public class ButtonChapter : Button
    {
        //! The reference of the chapter this button represent
        public ChapterPto m_Chap;
        //! Save the real pos of the chapter name
        public Rect m_RctName = new Rect(0, 0, 0, 0);

        //! Contruct from a Chapter Pto
        public ButtonChapter(ChapterPto _ChapPto)
        {
            m_Chap = _ChapPto;
            m_BtName = _ChapPto.m_ChapterName;
            this.Size = new Vector2(60, 60);
            this.Position = Vector2.zero;
            this.Scale = Vector2.one;
            m_Texture = (Texture2D)Resources.Load("Std/Tex/Button/Folder");
            m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/Folder");
            m_SelfDraw = false;
            // Stores this button in the static m_BtCurrentCp, read by Apply, the chapter's level
            // menu, Delete and DrawChap.
            this.InputUp += delegate() { m_BtCurrentCp = this; };
        }

        /// <summary>
        /// Used to draw the element of the chapter
        /// </summary>
        public override void Draw()
        {
            base.Draw();
            // Update & scale RctName
            m_RctName = GetRect();
            m_RctName.y += m_RctName.height / 2;
            // Same label placement as ButtonBook: centre on the bottom edge, widened 1.5 times.
            m_RctName = GeometryUtil.ZoomRect(m_RctName, 1.5f, 1f);
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(m_RctName, false), m_Chap.m_ChapterName, 0, TextAnchor.MiddleCenter, false, true);
        }
    }
    #endregion Chapter
    #region Level
    /// <summary>
    /// Button that wraps one LevelPto; built and drawn like ButtonBook but with the file texture
    /// and the level name.
    /// </summary>
    public class ButtonLevel : Button
    {
        //! The reference of the level this button represent
        public LevelPto m_Lvl;
        //! Save the real pos of the level name
        public Rect m_RctName = new Rect(0, 0, 0, 0);

        public ButtonLevel(LevelPto _Lvlpto)
        {
            m_Lvl = _Lvlpto;
            m_BtName = _Lvlpto.m_Name;
            this.Size = new Vector2(60, 60);
            this.Position = Vector2.zero;
            this.Scale = Vector2.one;
            m_Texture = (Texture2D)Resources.Load("Std/Tex/Button/File");
            m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/File");
            m_SelfDraw = false;
            // Stores this button in the static m_BtCurrentLv, read by the level page's Delete and
            // Editor buttons and DrawLevel.
            this.InputUp += delegate() { m_BtCurrentLv = this; };
        }

        /// <summary>
        /// Used to draw the element of the level
        /// </summary>
        public override void Draw()
        {
            base.Draw();
            // Update & scale RctName
            m_RctName = GetRect();
            m_RctName.y += m_RctName.height / 2;
            m_RctName = GeometryUtil.ZoomRect(m_RctName, 1.5f, 1f);
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(m_RctName, false), m_Lvl.m_Name, 0, TextAnchor.MiddleCenter, false, true);
        }
    }
    #endregion Level

    //! The list of book button
    public List<ButtonBook> m_LBookButtons = new List<ButtonBook>();

    //! The list of chapter button
    public List<ButtonChapter> m_LChapterButtons = new List<ButtonChapter>();

    //! The list of level button
    public List<ButtonLevel> m_LevelsButtons = new List<ButtonLevel>();

    //! The width of the button
    private Vector2 m_ButtonSize = new Vector2(150, 25);

    #endregion Attributes

    #region Methods

    /// <summary>
    /// Called once the script is constructed
    /// </summary>
    void Start()
    {
        // InitializeScene must run first: it creates the three containers that the Init*Page
        // methods clear and fill, and the tab buttons that the end of Start clicks.
        InitializeScene();
        InitBookPage();
        InitChapPage();
        InitLevelPage();
        // Apply All doesn't depend on the selection, so unlike Apply it stays visible.
        m_BtApplyAll = new Button("Apply All", new Vector2(0.85f, 0.85f), new Vector2(80, 80));
        m_BtApplyAll.InputUp += ApplyAll;
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtApplyAll, string.Empty);
        m_BtApply = new Button("Apply", new Vector2(0.75f, 0.85f), new Vector2(80, 80));
        m_BtApply.InputUp += Apply;
        m_BtApply.BTUpdate += delegate()
        {
            // Apply is shown only when a book or chapter is selected; a level selection alone
            // doesn't show it, and Apply has no Level branch.
            m_BtApply.IsVisible = m_BtCurrentBk != null || m_BtCurrentCp != null;
        };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtApply, string.Empty);
        // Static, so another scene can set it before this one loads. It is cleared after one use
        // because Start runs again after every create or delete, and each rebuild would otherwise
        // jump to the level tab.
        if (m_StartOnLevelPage)
        {
            m_BTLevel.SimulClickedUp();
            m_StartOnLevelPage = false;
        }
    }

    /// <summary>
    /// Static so the nested button classes' click handlers can set them without a reference to this
    /// component. They also keep their value across scene loads, so InitializeScene and the tab
    /// handlers reset them.
    /// </summary>
    public static ButtonBook m_BtCurrentBk = null;
    public static ButtonChapter m_BtCurrentCp = null;
    public static ButtonLevel m_BtCurrentLv = null;

    /// <summary>
    /// Save book pto as a txt file
    /// </summary>
    /// <param name="_Pto"></param>
    private void SaveBookPto(BookPto _Pto)
    {
        // The file name is the book name, so the book is written to
        // Assets/Resources/LD/Book/<name>.txt inside the project.
        string lpto = _Pto.Serialize();
        FileUtil.SaveTxtInFile(lpto, Application.dataPath + "/Resources/LD/Book/" + _Pto.m_BookName + ".txt");
    }

    /// <summary>
    /// Save chapter pto as a txt file
    /// </summary>
    /// <param name="_Pto"></param>
    private void SaveChapterPto(ChapterPto _Pto)
    {
        // Written to LD/Chapter/<chapter name>.txt, like SaveBookPto does for books.
        string lpto = _Pto.Serialize();
        FileUtil.SaveTxtInFile(lpto, Application.dataPath + "/Resources/LD/Chapter/" + _Pto.m_ChapterName + ".txt");
    }

    /// <summary>
    /// Update the tutoinfo list of a chapter from its levelpto List
    /// </summary>
    /// <param name="_Pto"></param>
    private void UpdateTutoInfo(ref ChapterPto _Pto)
    {
        // Cleared first so the list is rebuilt from the current level IDs rather than added to,
        // and saving twice doesn't duplicate entries.
        _Pto.m_LLevelTutoInfo.Clear();
        List<string> LLvlID = _Pto.m_LLvlID;
        for (int i = 0; i < LLvlID.Count; i++)
        {
            string lvlid = LLvlID[i];
            string path = Application.dataPath + "/Resources/LD/Level/" + lvlid + ".txt";

            // Each level is loaded by its ID, which may carry a directory prefix. For example, IDs
            // ["A", "World1/B"] where only B has tuto name "T1" leave one entry (World1/B, T1).
            LevelPto lvlpto = ChapterMgr.m_Inst.LoadLevelPto(lvlid);
            if(lvlpto.m_TutoName != string.Empty)
                _Pto.m_LLevelTutoInfo.Add(new LevelTutoInfo(lvlid, lvlpto.m_TutoName));
        }
    }

    /// <summary>
    /// Fix a chapter level pto name (with proper path)
    /// </summary>
    /// <param name="_Pto"></param>
    public void FixLevelPath(ref ChapterPto _Pto)
    {
        List<string> LLvlID = _Pto.m_LLvlID;

        for (int i = 0; i < LLvlID.Count; i++)
        {
            string lvlid = LLvlID[i];
            string path = Application.dataPath + "/Resources/LD/Level/";
            string FilePath = path + lvlid + ".txt";
        }
    }

    /// <summary>
    /// Selected the action to be performed with the selected book/chapter
    /// </summary>
    public void Apply()
    {
        // Book mode only re-serialises the selected book. Chapter mode first refreshes the
        // chapter's tuto info and then saves. Level mode writes nothing.
        if (m_Mode == Mode.Book)
        {
            if (m_BtCurrentBk != null)
            {
                SaveBookPto(m_BtCurrentBk.m_Book);
            }
        }
        else if (m_Mode == Mode.Chapter)
        {
            if (m_BtCurrentCp != null)
            {
                FixLevelPath(ref m_BtCurrentCp.m_Chap);
                // Tuto info is rebuilt from m_LLvlID just before serialising, so reorders, adds
                // and removes made in the level menu are reflected in the saved file.
                UpdateTutoInfo(ref m_BtCurrentCp.m_Chap);
                SaveChapterPto(m_BtCurrentCp.m_Chap);
            }
        }
    }

    /// <summary>
    /// Apply On All Chapter and Book
    /// </summary>
    public void ApplyAll()
    {
        // Books are written straight to LD/Book/<name>.txt, the same path SaveBookPto uses.
        for (int i = 0; i < m_LBookButtons.Count; i++)
        {
            string lpto = m_LBookButtons[i].m_Book.Serialize();
            FileUtil.SaveTxtInFile(lpto, Application.dataPath + "/Resources/LD/Book/" + m_LBookButtons[i].m_Book.m_BookName + ".txt");
        }

        for (int i = 0; i < m_LChapterButtons.Count; i++)
        {
            // Each chapter gets the same refresh-then-save sequence as Apply in Chapter mode.
            ChapterPto lvlpto = m_LChapterButtons[i].m_Chap;
            FixLevelPath(ref lvlpto);
            UpdateTutoInfo(ref lvlpto);
            SaveChapterPto(lvlpto);
        }
    }

    /// <summary>
    /// Initialize the book page with all its elements
    /// </summary>
    public void InitBookPage()
    {
        // The container is emptied first, so it holds only the widgets added below.
        this.m_BTBookCtn.m_LButton.Clear();
        #region Menu New book
        // New-book menu: a text field, prefilled with "BookX", and a create button beneath it.
        ButtonMenu BtNewBook = new ButtonMenu("NewBook", new Vector2(0.1f, 0.5f), this.m_ButtonSize);
        this.m_BTBookCtn.AddButton(BtNewBook);
        BtNewBook.Orientation = ButtonMenu.ORIENTATION.VERTI;
        ButtonValue<string> BtName = new ButtonValue<string>("BookX", "BkName", Vector2.zero, Vector2.zero);
        Button BTSave = new Button("CrtBk", Vector2.zero, Vector2.zero);
        BTSave.InputUp += delegate()
        {
            string name = BtName.GetValue();
            //check if book already existing
            for (int i = 0; i < BookPtoBk.Inst.m_LBook.Count; i++)
            {
                if (BookPtoBk.Inst.m_LBook[i].m_BookName == name)
                    return;
            }
            BookPto bootpto = new BookPto();
            bootpto.m_BookName = name;
            // Writes a book that has only a name, then re-runs Start so the banks reload from disk
            // and the new book gets its own button. The rebuild also returns the screen to the
            // Book tab.
            FileUtil.SaveTxtInFile(bootpto.Serialize(), Application.dataPath + "/Resources/LD/Book/" + name + ".txt");
            Start();
        };
        BtNewBook.AddButton(BtName);
        BtNewBook.AddButton(BTSave);
        #endregion Menu New book
        #region Menu List Chapter
        // Lists the chapter names of the selected book, each with Up, Down and Remove, followed by
        // an add row; m_MaxElement limits it to 9 elements.
        ButtonMenu BtLChp = new ButtonMenu("Book", new Vector2(0.4f, 0.55f), this.m_ButtonSize);
        BtLChp.m_MaxElement = 9;
        BtLChp.Orientation = ButtonMenu.ORIENTATION.VERTI;
        // Greyed out while no book is selected. Its label follows the selected book's name, and
        // the comparison avoids reassigning the string every frame.
        BtLChp.BTUpdate += delegate()
        {
            BtLChp.IsGreyed = m_BtCurrentBk == null;
            // Update the name of the bt
            if (m_BtCurrentBk != null)
            {
                if(BtLChp.m_BtName != m_BtCurrentBk.m_Book.m_BookName)
                    BtLChp.m_BtName = m_BtCurrentBk.m_Book.m_BookName;
            }
        };
        BtLChp.InputUp += delegate()
        {
            // Opening rebuilds the children from m_LChapPtoNames; closing clears both child lists.
            if (BtLChp.GetIsOpen())
            {
                BtLChp.m_LButton.Clear();
                for (int i = 0; i < m_BtCurrentBk.m_Book.m_LChapPtoNames.Count; i++)
                {
                    // One submenu per chapter name; its own name is the chapter name, which the
                    // Up, Down and Remove handlers use as the key.
                    ButtonMenu BtM = new ButtonMenu(m_BtCurrentBk.m_Book.m_LChapPtoNames[i], Vector2.zero, Vector2.zero);
                    BtLChp.AddButton(BtM);
                    Button BtUp = new Button("Up");
                    Button BtDown = new Button("Down");
                    Button BtRemove = new Button("Remove");
                    // Finds this submenu's position j among the menu's children and swaps its
                    // chapter name with the one above, looking up both positions in the book with
                    // GetIndex. For example, [A,B,C] with Up on B gives j=1, index1=0 (A) and
                    // index2=1 (B), so the list becomes [B,A,C].
                    BtUp.InputUp += delegate()
                    {
                        for (int j = 0; j < BtLChp.m_LButton.Count; j++)
                        {
                            if (BtLChp.m_LButton[j] == BtM)
                            {
                                // The first entry has nothing above it, so j=0 does nothing.
                                if (j > 0)
                                {                                    
                                    string prevname = BtLChp.m_LButton[j - 1].m_BtName;
                                    string nextnname = BtLChp.m_LButton[j].m_BtName;
                                     int index1 = m_BtCurrentBk.m_Book.GetIndex(prevname);
                                     int index2 = m_BtCurrentBk.m_Book.GetIndex(nextnname);
                                     if (index1 >= 0)
                                     {                                        
                                         m_BtCurrentBk.m_Book.m_LChapPtoNames[index1] = BtLChp.m_LButton[j].m_BtName;
                                         m_BtCurrentBk.m_Book.m_LChapPtoNames[index2] = prevname;
                                         // After the children are cleared, the two simulated
                                         // clicks run the menu's InputUp handler again. Its open
                                         // branch rebuilds the list in the new order, and the
                                         // entry now at index1 is then clicked so the moved
                                         // chapter's submenu is open.
                                         BtLChp.m_LShortButton.Clear();
                                         BtLChp.m_LButton.Clear();                                        
                                         BtLChp.SimulClickedUp();
                                         BtLChp.SimulClickedUp();
                                         BtLChp.m_LButton[index1].SimulClickedUp(); // could reTrigger renanming
                                     }
                                }
                            }
                        }
                    };
                    // Mirror of Up: swaps this chapter with the one below. For example, [A,B,C]
                    // with Down on A gives j=0, index1=1 (B) and index2=0 (A), so the list becomes
                    // [B,A,C].
                    BtDown.InputUp += delegate()
                    {
                        // The menu's last child is the add row, so stopping at Count-2 leaves out
                        // both it and the last chapter, which has nothing below to swap with.
                        for (int j = 0; j < BtLChp.m_LButton.Count-2; j++)
                        {
                            if (BtLChp.m_LButton[j] == BtM)
                            {
                                string nextname = BtLChp.m_LButton[j + 1].m_BtName;
                                string prevname = BtLChp.m_LButton[j].m_BtName;
                                int index1 = m_BtCurrentBk.m_Book.GetIndex(nextname);
                                int index2 = m_BtCurrentBk.m_Book.GetIndex(prevname);
                                if (index1 >= 0)
                                {                                    
                                    m_BtCurrentBk.m_Book.m_LChapPtoNames[index1] = BtLChp.m_LButton[j].m_BtName;
                                    m_BtCurrentBk.m_Book.m_LChapPtoNames[index2] = nextname;
                                    BtLChp.m_LShortButton.Clear();
                                    BtLChp.m_LButton.Clear();
                                    BtLChp.SimulClickedUp();
                                    BtLChp.SimulClickedUp();
                                    BtLChp.m_LButton[index1].SimulClickedUp(); // could reTrigger renanming
                                }
                            }
                        }
                    };
                    BtRemove.InputUp += delegate()
                    {
                        for (int j = 0; j < BtLChp.m_LButton.Count; j++)
                        {
                            if(BtLChp.m_LButton[j] == BtM)
                            {
                                // List.Remove drops the first occurrence of this name from the
                                // book; the two simulated clicks then rebuild the menu without it.
                                m_BtCurrentBk.m_Book.m_LChapPtoNames.Remove(BtM.m_BtName);
                                BtLChp.SimulClickedUp();
                                BtLChp.SimulClickedUp();
                            }
                        }
                    };
                    BtM.AddButton(BtUp);
                    BtM.AddButton(BtDown);
                    BtM.AddButton(BtRemove);
                }
                // Add row: a text field for a chapter name and an Add button.
                ButtonMenu Btm = new ButtonMenu("BtmAdd",Vector2.zero, Vector2.zero);
                ButtonValue<string> BtSzChapter = new ButtonValue<string>("ChapName", "BtSzC", Vector2.zero, Vector2.zero);
                Button BTAdd = new Button("Add");
                BTAdd.InputUp += delegate()
                {
                    string AddValue = BtSzChapter.GetValue();
                    bool exist = false;
                        // The name is appended only if a chapter with exactly that name is loaded
                        // in ChapterPtoBk. Otherwise nothing changes.
                        for (int j = 0; j < ChapterPtoBk.Inst.m_LChapter.Count; j++)
                        {
                            if (ChapterPtoBk.Inst.m_LChapter[j].m_ChapterName == AddValue)
                            {
                                exist = true;
                            }
                        }
                        if (exist)
                        {
                            m_BtCurrentBk.m_Book.m_LChapPtoNames.Add(AddValue);
                            BtLChp.SimulClickedUp();
                            BtLChp.SimulClickedUp();
                        }
                };
                Btm.AddButton(BtSzChapter);
                Btm.AddButton(BTAdd);
                BtLChp.AddButton(Btm);
            }
            else
            {
                BtLChp.m_LButton.Clear();
                BtLChp.m_LShortButton.Clear();
            }
        };
        this.m_BTBookCtn.AddButton(BtLChp);
        #endregion Menu List Chapter
        #region Delete Book
        // Deletes the selected book's file. DestroyAsset is given a project-relative "Assets/..."
        // path rather than the dataPath-based path used for saving.
        Button BTDelBk = new Button("Delete", new Vector2(0.65f, 0.45f), new Vector2(80, 80));
        BTDelBk.InputUp += delegate()
        {
            FileUtil.DestroyAsset("Assets/Resources/LD/Book/" + m_BtCurrentBk.m_Book.m_BookName + ".txt");
            m_BtCurrentBk = null;
            // The selection is cleared before Start rebuilds, so no button refers to the deleted
            // book.
            Start();
        };
        BTDelBk.BTUpdate += delegate()
        {
            // Greyed out while no book is selected.
            BTDelBk.IsGreyed = m_BtCurrentBk == null;
        };
        m_BTBookCtn.AddButton(BTDelBk);
        #endregion Delete Book
    }

    /// <summary>
    /// Initialize the chapter page with all its elements
    /// </summary>
    public void InitChapPage()
    {
        // Builds the chapter page the same way as the book page, with chapters in place of books
        // and level IDs in place of chapter names.
        this.m_BTChapterCtn.m_LButton.Clear();
        #region Menu New Chapter
        ButtonMenu BtNewChap = new ButtonMenu("NewChap", new Vector2(0.1f, 0.5f), this.m_ButtonSize);
        this.m_BTChapterCtn.AddButton(BtNewChap);
        BtNewChap.Orientation = ButtonMenu.ORIENTATION.VERTI;
        ButtonValue<string> BtName = new ButtonValue<string>("ChapX", "ChapName", Vector2.zero, Vector2.zero);
        Button BTSave = new Button("Crtchap", Vector2.zero, Vector2.zero);
        BTSave.InputUp += delegate()
        {
            string name = BtName.GetValue();
            //check if chapter already existing
            for (int i = 0; i < ChapterPtoBk.Inst.m_LChapter.Count; i++)
            {
                if (ChapterPtoBk.Inst.m_LChapter[i].m_ChapterName == name)
                    return;
            }
            ChapterPto Chappto = new ChapterPto();
            Chappto.m_ChapterName = name;
            // Writes an empty chapter to LD/Chapter/<name>.txt after the same duplicate-name check
            // as for books.
            FileUtil.SaveTxtInFile(Chappto.Serialize(), Application.dataPath + "/Resources/LD/Chapter/" + name + ".txt");
            Start();
            // Start's rebuild selects the Book tab, so the Chapters tab is clicked again to stay
            // on this page.
            m_BTChapter.SimulClickedUp();
        };
        BtNewChap.AddButton(BtName);
        BtNewChap.AddButton(BTSave);
        #endregion Menu New Chapter
        #region Menu List Level
        // Lists the selected chapter's level IDs with Up, Down and Remove each, followed by an add
        // row.
        ButtonMenu BtLLvl = new ButtonMenu("Chapter", new Vector2(0.4f, 0.55f), this.m_ButtonSize);
        BtLLvl.Orientation = ButtonMenu.ORIENTATION.VERTI;
        BtLLvl.m_MaxElement = 9;
        // Greyed out while no chapter is selected; its label follows the chapter name.
        BtLLvl.BTUpdate += delegate()
        {
            BtLLvl.IsGreyed = m_BtCurrentCp == null;
            // Update the name of the bt
            if (m_BtCurrentCp != null)
            {
                if (BtLLvl.m_BtName != m_BtCurrentCp.m_Chap.m_ChapterName)
                    BtLLvl.m_BtName = m_BtCurrentCp.m_Chap.m_ChapterName;
            }
        };
        // Opening rebuilds the children from m_LChapPtoNames' counterpart, m_LLvlID; closing
        // clears both child lists.
        BtLLvl.InputUp += delegate()
        {
            if (BtLLvl.GetIsOpen())
            {
                BtLLvl.m_LButton.Clear();
                for (int i = 0; i < m_BtCurrentCp.m_Chap.m_LLvlID.Count; i++)
                {
                    ButtonMenu BtM = new ButtonMenu(m_BtCurrentCp.m_Chap.m_LLvlID[i], Vector2.zero, Vector2.zero);
                    BtLLvl.AddButton(BtM);
                    Button BtUp = new Button("Up");
                    Button BtDown = new Button("Down");
                    Button BtRemove = new Button("Remove");
                    // Swaps this level ID with the one above inside m_LLvlID, using the same index
                    // lookup and worked example as the book's Up handler.
                    BtUp.InputUp += delegate()
                    {
                        for (int j = 0; j < BtLLvl.m_LButton.Count; j++)
                        {
                            if (BtLLvl.m_LButton[j] == BtM)
                            {
                                if (j > 0)
                                {
                                    string prevname = BtLLvl.m_LButton[j - 1].m_BtName;
                                    string nextname = BtLLvl.m_LButton[j].m_BtName;
                                    int index1 = m_BtCurrentCp.m_Chap.GetIndex(prevname);
                                    int index2 = m_BtCurrentCp.m_Chap.GetIndex(nextname);
                                    if (index1 >= 0)
                                    {
                                        m_BtCurrentCp.m_Chap.m_LLvlID[index1] = BtLLvl.m_LButton[j].m_BtName;
                                        m_BtCurrentCp.m_Chap.m_LLvlID[index2] = prevname;
                                        BtLLvl.SimulClickedUp();
                                        BtLLvl.SimulClickedUp();
                                        BtLLvl.m_LButton[index1].SimulClickedUp(); // could reTrigger renanming
                                    }
                                }
                            }
                        }
                    };
                    BtDown.InputUp += delegate()
                    {
                        // Same Count-2 bound as the book menu: the add row and the last level are
                        // left out.
                        for (int j = 0; j < BtLLvl.m_LButton.Count-2; j++)
                        {
                            if (BtLLvl.m_LButton[j] == BtM)
                            {
                                string nextname = BtLLvl.m_LButton[j + 1].m_BtName;
                                string prevname = BtLLvl.m_LButton[j].m_BtName;
                                int index1 = m_BtCurrentCp.m_Chap.GetIndex(nextname);
                                int index2 = m_BtCurrentCp.m_Chap.GetIndex(prevname);
                                if (index1 >= 0)
                                {                                    
                                    m_BtCurrentCp.m_Chap.m_LLvlID[index1] = BtLLvl.m_LButton[j].m_BtName;
                                    m_BtCurrentCp.m_Chap.m_LLvlID[index2] = nextname;
                                    BtLLvl.SimulClickedUp();
                                    BtLLvl.SimulClickedUp();
                                    BtLLvl.m_LButton[index1].SimulClickedUp(); // could reTrigger renanming
                                }
                            }
                        }
                    };
                    // Removes the first occurrence of this level ID, then stops after the first
                    // matching submenu.
                    BtRemove.InputUp += delegate()
                    {
                        for (int j = 0; j < BtLLvl.m_LButton.Count; j++)
                        {
                            if (BtLLvl.m_LButton[j] == BtM)
                            {
                                m_BtCurrentCp.m_Chap.m_LLvlID.Remove(BtM.m_BtName);
                                BtLLvl.SimulClickedUp();
                                BtLLvl.SimulClickedUp();
                                break;
                            }
                        }
                    };
                    BtM.AddButton(BtUp);
                    BtM.AddButton(BtDown);
                    BtM.AddButton(BtRemove);
                }
                ButtonMenu Btm = new ButtonMenu("BtmAdd", Vector2.zero, Vector2.zero);
                ButtonValue<string> BtSzChapter = new ButtonValue<string>("LevelName", "BtSzC", Vector2.zero, Vector2.zero);
                Button BTAdd = new Button("Add");
                // Looks the typed name up in the level bank by m_Name. If the level lives in a
                // directory, the stored ID becomes "dir/name", e.g. level L3 in World1 is stored
                // as "World1/L3", and a level without a directory stays "L3".
                BTAdd.InputUp += delegate()
                {
                    string AddValue = BtSzChapter.GetValue();
                    string dirname = string.Empty;
                    bool exist = false;
                    for (int j = 0; j < LevelPtoBk.Inst.m_LLevelPto.Count; j++)
                    {
                        // The loop doesn't stop at the first match, so if several levels share the
                        // name, the last one's directory is used.
                        if (LevelPtoBk.Inst.m_LLevelPto[j].m_Name == AddValue)
                        {
                            exist = true;
                            dirname = LevelPtoBk.Inst.m_LLevelPto[j].m_DirName;
                        }
                    }
                    if (exist)
                    {
                        if (dirname != string.Empty)
                            AddValue = dirname + "/" + AddValue;
                        m_BtCurrentCp.m_Chap.m_LLvlID.Add(AddValue);
                        BtLLvl.SimulClickedUp();
                        BtLLvl.SimulClickedUp();
                    }
                };
                Btm.AddButton(BtSzChapter);
                Btm.AddButton(BTAdd);
                BtLLvl.AddButton(Btm);
            }
            else
            {
                BtLLvl.m_LButton.Clear();
                BtLLvl.m_LShortButton.Clear();
            }
        };
        this.m_BTChapterCtn.AddButton(BtLLvl);
        #endregion Menu List Level
        #region Delete Chapter
        // Deletes the selected chapter's file, clears the selection, rebuilds and returns to the
        // Chapters tab.
        Button BTDelBk = new Button("Delete", new Vector2(0.65f, 0.45f), new Vector2(80, 80));
        BTDelBk.InputUp += delegate()
        {
            FileUtil.DestroyAsset("Assets/Resources/LD/Chapter/" + m_BtCurrentCp.m_Chap.m_ChapterName + ".txt");
            m_BtCurrentCp = null;
            Start();
            m_BTChapter.SimulClickedUp();
        };
        BTDelBk.BTUpdate += delegate()
        {
            BTDelBk.IsGreyed = m_BtCurrentCp == null;
        };
        m_BTChapterCtn.AddButton(BTDelBk);
        #endregion Delete Chapter
    }

    /// <summary>
    /// Initialize the level page with all it's elements
    /// </summary>
    public void InitLevelPage()
    {
        // The level page holds only two actions: delete the selected level, or open it in the
        // editor scene.
        this.m_BTLevelCtn.m_LButton.Clear();
        #region Delete Level
        Button BTDelLvl = new Button("Delete", new Vector2(0.4f, 0.75f), new Vector2(80, 80));
        BTDelLvl.InputUp += delegate()
        {
            // Rebuilds the relative path the same way level IDs are formed, so "World1" and "L3"
            // give Assets/Resources/LD/Level/World1/L3.txt.
            string lvlpath = m_BtCurrentLv.m_Lvl.m_Name;
            if (m_BtCurrentLv.m_Lvl.m_DirName != string.Empty)
                lvlpath = m_BtCurrentLv.m_Lvl.m_DirName + "/" + lvlpath;
            FileUtil.DestroyAsset("Assets/Resources/LD/Level/" + lvlpath + ".txt");
            m_BtCurrentLv = null;
            Start();
            m_BTLevel.SimulClickedUp();
        };
        BTDelLvl.BTUpdate += delegate()
        {
            BTDelLvl.IsGreyed = m_BtCurrentLv == null;
        };
        m_BTLevelCtn.AddButton(BTDelLvl);
        #endregion Delete Level
        #region Go To Editor
        Button BTEdit = new Button("Editor", new Vector2(0.65f, 0.85f), new Vector2(80, 80));
        BTEdit.InputUp += delegate()
        {
            // With no level selected, null is passed on to the editor.
            LevelPto lpto = null;
            if(m_BtCurrentLv != null)
            {
                lpto = m_BtCurrentLv.m_Lvl;
            }
            MonoSingleton<ButtonMgr>.Instance.ClearAllBt(false, false); // used to reset BTUpdate etc.
            MonoSingleton<ButtonMgr>.Instance.ClearCache();
            // DIRTY But used to try a Editor but could be great tool for falling ...
            ScEditor.m_Ptotoload = lpto;
            Application.LoadLevel("ScEditor");
        };
        m_BTLevelCtn.AddButton(BTEdit);
        #endregion Go To Editor
    }

    /// <summary>
    /// Reset all types of current book /chapter/ level
    /// </summary>
    private void ResetCurrentBt()
    {
        // Called on every tab click, so a selection made on one page isn't still acted on by
        // another page's buttons.
        m_BtCurrentBk = null;
        m_BtCurrentCp = null;
        m_BtCurrentLv = null;
    }

    /// <summary>
    /// Initialize the scene : page containers, tabs, loaded ptos, buttons and sliders
    /// </summary>
    public void InitializeScene()
    {
        // The level selection is also cleared later in this method, when the Books tab click runs
        // ResetCurrentBt.
        m_BtCurrentBk = null;
        m_BtCurrentCp = null;
        // Layout constants in pixels: buttons are 60x60, spaced 100 apart on the book and chapter
        // sliders and 40 apart on the level grid.
        m_InterLevels = new Vector2(40, 40);
        m_Size = new Vector2(60, 60);
        m_Inter = new Vector2(100, 100);
        m_RctScreen = ScreenMgr.ScreenStandard;
        // The page background starts at y 80, leaving the top band, which holds the tabs and the
        // 80-high BACK button, uncovered.
        m_RctScreen.y = 80;
        // Run before anything here is registered, so a rebuild from Start adds its buttons to a
        // manager that has just been cleared.
        MonoSingleton<ButtonMgr>.Instance.ClearAllBt(true, false);

        #region Containers
        // Each page container covers the whole standard screen, centred. Its BTUpdate handler
        // opens it only when m_Mode names its page.
        m_BTBookCtn = new ButtonContainer("m_BTBookCtn", new Vector2(0.5f, 0.5f), GeometryUtil.GetSizeFromRect(ScreenMgr.ScreenStandard), true);
        m_BTBookCtn.m_ForcePos = false;
        m_BTChapterCtn = new ButtonContainer("m_BTChapterCtn", new Vector2(0.5f, 0.5f), GeometryUtil.GetSizeFromRect(ScreenMgr.ScreenStandard), true);
        m_BTChapterCtn.m_ForcePos = false;
        m_BTLevelCtn = new ButtonContainer("m_BTLevelCtn", new Vector2(0.5f, 0.5f), GeometryUtil.GetSizeFromRect(ScreenMgr.ScreenStandard), true);
        m_BTLevelCtn.m_ForcePos = false;
        m_BTBookCtn.BTUpdate += delegate()
        {
            m_BTBookCtn.SetOpenValue(m_Mode == Mode.Book);
        };
        m_BTChapterCtn.BTUpdate += delegate()
        {
            m_BTChapterCtn.SetOpenValue(m_Mode == Mode.Chapter);
        };
        m_BTLevelCtn.BTUpdate += delegate()
        {
            m_BTLevelCtn.SetOpenValue(m_Mode == Mode.Level);
        };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BTBookCtn, string.Empty);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BTChapterCtn, string.Empty);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BTLevelCtn, string.Empty);
        #endregion Containers

        #region Tabs
        // Tab colours match the page backgrounds drawn in DrawBook, DrawChap and DrawLevel.
        m_BTBook = new Button("Books");
        m_BTBook.m_Texture = m_BTBook.m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/blue");
        m_BTChapter = new Button("Chapters");
        m_BTChapter.m_Texture = m_BTChapter.m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/red");
        m_BTLevel = new Button("Levels");
        m_BTLevel.m_Texture = m_BTLevel.m_ClickedTexture = (Texture2D)Resources.Load("Std/Tex/Button/green");
        // Each tab sets the mode, enlarges itself to 1.3, restores the other two to 1 and clears
        // every selection.
        m_BTBook.InputUp += delegate()
        {
            m_Mode = Mode.Book;
            m_BTBook.Scale = new Vector2(1.3f, 1.3f);
            m_BTChapter.Scale = new Vector2(1, 1);
            m_BTLevel.Scale = new Vector2(1, 1);
            ResetCurrentBt();
        };
        m_BTChapter.InputUp += delegate()
        {
            m_Mode = Mode.Chapter;
            m_BTBook.Scale = new Vector2(1, 1);
            m_BTChapter.Scale = new Vector2(1.3f, 1.3f);
            m_BTLevel.Scale = new Vector2(1, 1);
            ResetCurrentBt();
        };
        m_BTLevel.InputUp += delegate()
        {
            m_Mode = Mode.Level;
            m_BTBook.Scale = new Vector2(1, 1);
            m_BTChapter.Scale = new Vector2(1, 1);
            m_BTLevel.Scale = new Vector2(1.3f, 1.3f);
            ResetCurrentBt();
        };
        // Horizontal strip near the top-left with 20 pixels between tabs.
        ButtonContainer BtTabs = new ButtonContainer("Onglets", new Vector2(0, 0.07f), new Vector2(200, 60), true);
        BtTabs.PixelInset = Vector2.zero;
        BtTabs.Orientation = ButtonMenu.ORIENTATION.HORI;
        BtTabs.InterBt = new Vector2(20, 0);
        BtTabs.AddButton(m_BTBook);
        BtTabs.AddButton(m_BTChapter);
        BtTabs.AddButton(m_BTLevel);
        // Every build, including each re-run of Start, opens on the Books page.
        m_BTBook.SimulClickedUp();
        MonoSingleton<ButtonMgr>.Instance.AddButton(BtTabs, string.Empty);
        #endregion Tabs

        #region Load ptos
        // Every list is emptied first so a rebuild doesn't keep buttons or ptos from the previous
        // build.
        m_LBookButtons.Clear();
        m_LBooks.Clear();
        m_LChapterButtons.Clear();
        m_LChapters.Clear();
        m_LevelsButtons.Clear();
        m_LLevels.Clear();

        m_BootkBk = BookPtoBk.Inst;
        // Each bank is cleared and then reloaded from its Resources folder, so files written or
        // deleted since the last build are picked up.
        m_BootkBk.m_LBook.Clear();
        m_BootkBk.LoadListBook("LD/Book", true);
        m_ChapBk = ChapterPtoBk.Inst;
        m_ChapBk.m_LChapter.Clear();
        m_ChapBk.LoadListChapter("LD/Chapter", true);
        m_LvlBk = LevelPtoBk.Inst;
        m_LvlBk.m_LLevelPto.Clear();
        m_LvlBk.LoadListLevel("LD/Level", true);

        // The page lists copy the bank lists' contents as they are right after loading.
        m_LBooks.AddRange(m_BootkBk.m_LBook);
        m_LChapters.AddRange(m_ChapBk.m_LChapter);
        m_LLevels.AddRange(m_LvlBk.m_LLevelPto);
        #endregion Load ptos

        #region Pto buttons
        for (int i = 0; i < m_LBooks.Count; i++)
        {
            // Buttons are built in the same order as the ptos, so m_LBookButtons[i] wraps
            // m_LBooks[i].
            m_LBookButtons.Add(new ButtonBook(m_LBooks[i]));
            m_LBookButtons[i].InputUp += delegate()
            {
                // Besides setting the current book, a click closes and reopens the book page
                // container.
                m_BTBookCtn.SetOpenValue(false);
                m_BTBookCtn.SetOpenValue(true);
            };
        }
        for (int i = 0; i < m_LChapters.Count; i++)
        {
            m_LChapterButtons.Add(new ButtonChapter(m_LChapters[i]));
            m_LChapterButtons[i].InputUp += delegate()
            {
                m_BTChapterCtn.SetOpenValue(false);
                m_BTChapterCtn.SetOpenValue(true);
            };
        }
        for (int i = 0; i < m_LLevels.Count; i++)
        {
            m_LevelsButtons.Add(new ButtonLevel(m_LLevels[i]));
            m_LevelsButtons[i].InputUp += delegate()
            {
                m_BTLevelCtn.SetOpenValue(false);
                m_BTLevelCtn.SetOpenValue(true);
            };
        }
        #endregion Pto buttons

        #region Sliders
        m_Mouseutil = MouseUtil.Inst;
        m_SliderBook = new Sliders(m_Mouseutil);
        // Book and chapter sliders are a single row, 800 pixels wide, centred at 25% of the screen
        // height.
        m_SliderBook.Init(new Vector2(0.5f, 0.25f), new Vector2(800, 160), m_LBookButtons.Count, m_Size, m_Inter);
        m_SliderBook.m_ComputePos += UpdateBookButtons;
        m_SliderBook.m_DrawFunc += DrawBookSlid;

        m_SliderChap = new Sliders(m_Mouseutil);
        m_SliderChap.Init(new Vector2(0.5f, 0.25f), new Vector2(800, 150), m_LChapterButtons.Count, m_Size, m_Inter);
        m_SliderChap.m_ComputePos += UpdateChapButtons;
        m_SliderChap.m_DrawFunc += DrawChapSlid;

        m_SliderLevel = new Sliders(m_Mouseutil);
        // The level slider is sized for at most 50 buttons. Every level button is still positioned
        // and drawn, wrapping into rows of 50 in UpdateLevelButtons.
        m_SliderLevel.Init(new Vector2(0.5f, 0.4f), new Vector2(800, 400), Mathf.Min(m_LevelsButtons.Count, 50), m_Size, m_InterLevels);
        m_SliderLevel.m_ComputePos += UpdateLevelButtons;
        m_SliderLevel.m_DrawFunc += DrawLevelSlid;
        #endregion Sliders
    }

    #region Sliders

    //! Draw all elements of the books page
    private void DrawBookSlid()
    {
        for (int i = 0; i < m_LBookButtons.Count; i++)
        {
            m_LBookButtons[i].Draw();
        }
    }

    //! Update all the books buttons
    private void UpdateBookButtons(Vector2 _pos, Rect _rct)
    {
        // Runs each frame through the slider's m_ComputePos with the slider's scroll position and
        // input rect.
        for (int i = 0; i < m_LBookButtons.Count; i++)
        {
            m_LBookButtons[i].Update();
            Vector2 v2 = Vector2.zero;
            // Centre of button i: for _pos.x 200 with 60-pixel buttons and a 100-pixel gap, i=2
            // gives 200 + 160*2 + 30 = 550, and y sits 30 below _pos.y. It is then converted to a
            // screen percentage.
            v2.x = _pos.x + (m_Size.x + m_Inter.x) * i + m_Size.x / 2;
            v2.y = _pos.y + m_Size.y / 2;

            m_LBookButtons[i].PixelInset = Vector2.zero;
            m_LBookButtons[i].Position = ScreenMgr.m_Inst.PixelToPctgScreen(v2);
            // Set the rect input of the plan
            m_LBookButtons[i].m_InputableRect = _rct;
        }
    }

    //! Draw all elements of the chapter page
    private void DrawChapSlid()
    {
        for (int i = 0; i < m_LChapterButtons.Count; i++)
        {
            m_LChapterButtons[i].Draw();
        }
    }

    //! Update all the elements of the chapter page
    private void UpdateChapButtons(Vector2 _pos, Rect _rct)
    {
        for (int i = 0; i < m_LChapterButtons.Count; i++)
        {
            m_LChapterButtons[i].Update();
            Vector2 v2 = Vector2.zero;
            // Same single-row layout as the book buttons.
            v2.x = _pos.x + (m_Size.x + m_Inter.x) * i + m_Size.x / 2;
            v2.y = _pos.y + m_Size.y / 2;

            m_LChapterButtons[i].PixelInset = Vector2.zero;
            m_LChapterButtons[i].Position = ScreenMgr.m_Inst.PixelToPctgScreen(v2);
            // Set the rect input of the plan
            m_LChapterButtons[i].m_InputableRect = _rct;
        }
    }

    //! Draw level element
    private void DrawLevelSlid()
    {
        for (int i = 0; i < m_LevelsButtons.Count; i++)
        {
            m_LevelsButtons[i].Draw();
        }
    }

    //! Update level Buttons
    private void UpdateLevelButtons(Vector2 _pos, Rect _rct)
    {
        for (int i = 0; i < m_LevelsButtons.Count; i++)
        {
            m_LevelsButtons[i].Update();
            Vector2 v2 = Vector2.zero;

            // Levels fill rows of 50: x goes back by one full row width for each completed row,
            // and y moves down one step. With 60-pixel buttons and 40-pixel gaps, i=53 gives x =
            // _pos.x + 330 (column 3) and y = _pos.y + 60 - height/2 + 100 (row 1).
            v2.x = _pos.x + (m_Size.x + m_InterLevels.x) * i + m_Size.x / 2;
            v2.x -= (int)(i / 50) * ((m_Size.x + m_InterLevels.x) * 50);
            v2.y = _pos.y + m_Size.y / 1;
            v2.y -= _rct.height / 2;
            v2.y += (int)(i / 50) * (m_Size.y + m_InterLevels.y);

            // Unlike books and chapters, level placement is written as a pixel inset rather than a
            // screen-percentage position.
            m_LevelsButtons[i].PixelInset = v2;
            m_LevelsButtons[i].m_InputableRect = _rct;
        }
    }
    #endregion Sliders

    /// <summary>
    /// Update all the elements of the interface
    /// </summary>
    void Update()
    {
        // Only the active page's slider is advanced; the other two stay frozen until their tab is
        // chosen.
        switch (m_Mode)
        {
            case Mode.Book: UpBook(); break;
            case Mode.Chapter: UpChap(); break;
            case Mode.Level: UpLevel(); break;
        }
    }

    private void UpdateLChapter()
    {
        if (ChapterMgr.m_Inst.m_CurrentBook != null)
        {
        }
    }

    /// <summary>
    /// Draw the interface
    /// </summary>
    void OnGUI()
    {
        // Only the active page is drawn. The BACK button below is drawn on every page and loads
        // the "Init" scene.
        switch (m_Mode)
        {
            case Mode.Book: DrawBook(); break;
            case Mode.Chapter: DrawChap(); break;
            case Mode.Level: DrawLevel(); break;
        }

#region Global_Interface
        #region BackButton
        if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(0, 0, 80, 80), false), "BACK"))
        {
            Application.LoadLevel("Init");
        }
        #endregion BackButton
#endregion Global_Interface
    }

    //! Create a new book pto
    private void CreateNewBook(string _name)
    {
        // Writes a book that has only a name, like the NewBook menu does, but without checking the
        // bank for an existing name before re-running Start.
        BookPto bootpto = new BookPto();
        bootpto.m_BookName = _name;
        FileUtil.SaveTxtInFile(bootpto.Serialize(), Application.dataPath + "/Resources/LD/Book/" + bootpto.m_BookName + ".txt");
        Start(); // reload all book pto and buttons
    }

    /// <summary>
    /// Update the book page
    /// </summary>
    public void UpBook()
    {
        // Scrolls and repositions the book buttons through UpdateBookButtons.
        m_SliderBook.Update();
    }

    /// <summary>
    /// Update the chapter page
    /// </summary>
    public void UpChap()
    {
        m_SliderChap.Update();
    }

    /// <summary>
    /// Update the level page
    /// </summary>
    public void UpLevel()
    {
        m_SliderLevel.Update();
    }

    #region Draw_Pages

    /// <summary>
    /// Draw the book page
    /// </summary>
    public void DrawBook()
    {
        // Background first, then the slider's buttons, then a larger preview of the selected book.
        // Rects are in standard-screen pixels scaled by AdaptToScreenR.
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctScreen, false), (Texture2D)Resources.Load("Std/Tex/Background/blue"));

        m_SliderBook.Draw();

        if (m_BtCurrentBk != null)
        {
            // The preview is a 100x100 icon at (370, 300) with the name drawn just to its right.
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(370, 300, 100, 100), false), (Texture2D)Resources.Load("Std/Tex/Button/Book"));
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(470, 325, 100, 40), false), m_BtCurrentBk.m_Book.m_BookName, 0, TextAnchor.MiddleCenter, false, true);
        }
        
    }

    /// <summary>
    /// Draw the chapter page
    /// </summary>
    public void DrawChap()
    {
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctScreen, false), (Texture2D)Resources.Load("Std/Tex/Background/red"));

        m_SliderChap.Draw();

        if (m_BtCurrentCp != null)
        {
            // Chapter preview at the same place as the book preview, with the folder icon.
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(370, 300, 100, 100), false), (Texture2D)Resources.Load("Std/Tex/Button/Folder"));
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(470, 325, 100, 40), false), m_BtCurrentCp.m_Chap.m_ChapterName, 0, TextAnchor.MiddleCenter, false, true);
        }
        
    }

    /// <summary>
    /// Draw the level page
    /// </summary>
    public void DrawLevel()
    {
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctScreen, false), (Texture2D)Resources.Load("Std/Tex/Background/green"));

        m_SliderLevel.Draw();

        if (m_BtCurrentLv != null)
        {
            // The level preview sits lower and further left, at (170, 520), below the taller level
            // grid.
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(170, 520, 100, 100), false), (Texture2D)Resources.Load("Std/Tex/Button/File"));
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(270, 545, 100, 40), false), m_BtCurrentLv.m_Lvl.m_Name, 0, TextAnchor.MiddleCenter, false, true);
        }
        
    }
    #endregion Draw_Pages
    #endregion Methods
}
