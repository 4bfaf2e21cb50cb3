/*
 * Builds an on-screen debug panel from ButtonMgr buttons and turns it on and off through button
 * layers. Start puts a book-name field, a validate button and a 'Draw' menu of four toggles in the
 * 'DebugPanel' layer, with a close button alone in 'HidePanel'. Both show methods enable the close
 * layer, disable 'Main' and 'DebugConsole' and set m_IsFrozen. OnHidePanel reverses this, leaves
 * 'DebugConsole' untouched and resets the console flags. While m_ShowCommands is set, OnGUI lists
 * every registered console command.
 */
using UnityEngine;

/// <summary>
/// Classe qui gère le debug
/// </summary>
public class DebugModePanel : MonoSingleton<DebugModePanel>
{
    // BUTTON DECLARATION
    private ButtonValue<string>         m_BtSetBookName;
    private Button                      m_BtSetBookValidate;
    private Button                      m_BtHidePanel;

    // TEXTURES

    Texture2D                   m_ValidateTex;
    Texture2D                   m_CancelTex;

    // VARIABLES 
    private bool                m_ShowCommands;

    // Use this for initialization
    void Start () 
    {
        m_ValidateTex = Resources.Load("Std/Tex/Button/tick") as Texture2D;
        m_CancelTex = Resources.Load("Std/Tex/Button/cross") as Texture2D;

        // Stays empty when no book is loaded, so the field starts blank.
        string curBook = string.Empty;

        if(ChapterMgr.m_Inst.m_CurrentBook != null)
        {
            curBook = ChapterMgr.m_Inst.m_CurrentBook.m_BookName;
        }

        // The field and the validate button share the anchor (0.1, 0.2) and differ only by their
        // pixel insets.
        m_BtSetBookName = new ButtonValue<string>(curBook, "bookName", new Vector2(0.1f, 0.2f),new Vector2(200f, 50f), true, false);
        m_BtSetBookName.PixelInset = new Vector2(100f, 25f);

        m_BtSetBookValidate = new Button("bookValidate", new Vector2(0.1f, 0.2f), new Vector2(50f, 50f), m_ValidateTex, m_ValidateTex, null);
        m_BtSetBookValidate.PixelInset = new Vector2(225f, 25f);
        // Validation fires on press, while the menu toggles below react on release.
        m_BtSetBookValidate.InputDown += OnValidateBookName;

        ButtonMenu menuDebug = new ButtonMenu("Draw", new Vector2(0.1f, 0.1f), new Vector2(150f, 40f));

        MonoSingleton<ButtonMgr>.Instance.AddButton(menuDebug, "DebugPanel");

        // Toggle Pnt
        Button debugButton = new Button("TogglePnt", Vector2.zero, Vector2.zero);


        // Each toggle flips a static flag and never refers to debugButton, so reusing that
        // variable for the next button leaves this handler intact.
        debugButton.InputUp += () => 
        {
            SkinPntBase.m_ShowPnt = !SkinPntBase.m_ShowPnt;
        };

        menuDebug.AddButton(debugButton);

        // Toogle Head
        debugButton = new Button("ToggleHead", Vector2.zero, Vector2.zero);
        
        
        debugButton.InputUp += () => 
        {
            EltCharacterMgr.m_DrawEnabled = !EltCharacterMgr.m_DrawEnabled;
        };
        
        menuDebug.AddButton(debugButton);

        // Toogle Bk
        debugButton = new Button("ToggleBackGd", Vector2.zero, Vector2.zero);
        
        
        debugButton.InputUp += () => 
        {
            SkinBackGroundBase.m_DrawBackGround = !SkinBackGroundBase.m_DrawBackGround;
        };
        
        menuDebug.AddButton(debugButton);

        // Toogle Mesh
        debugButton = new Button("ToggleMesh", Vector2.zero, Vector2.zero);
        
        
        debugButton.InputUp += () => 
        {
            ShapeMgr.DebugDrawMesh();;
        };
        
        menuDebug.AddButton(debugButton);

        // Return to main :
        m_BtHidePanel = new Button("hidePanel", new Vector2(0f, 1f), new Vector2(50f, 50f), m_CancelTex, m_CancelTex, null);
        m_BtHidePanel.PixelInset = new Vector2(25f, -25f);
        m_BtHidePanel.InputDown += OnHidePanel;

        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtSetBookName, "DebugPanel");
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtSetBookValidate, "DebugPanel");
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtHidePanel, "HidePanel");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if(m_ShowCommands)
        {
            // Rects are given in reference-screen units and scaled by GUIUtil.AdaptToScreenR, and
            // the title is centred on the reference width.
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.RefScreen.x / 2 - 200f,50f,400f,50f)), "Command list", 3, TextAnchor.MiddleCenter);

            int lineNumber = 0;

            foreach (DebugConsoleMgr.ConsoleCode dCode in MonoSingleton<DebugConsoleMgr>.Instance.m_DConsoleCodeCallback.Values)
            {
                // Commands are stacked 30 units apart from y = 120, so the third lands at 120 + 2
                // * 30 = 180. Their order follows the enumeration of
                // m_DConsoleCodeCallback.Values.
                FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(150f,120f + lineNumber * 30f , 1000f,30f)), dCode.Name + " : " + dCode.Info, 2, TextAnchor.MiddleLeft);

                lineNumber++;
            }

        }
    }

    void OnValidateBookName()
    {
        string bookName = m_BtSetBookName.GetValue();

        // An unknown name gives null and the change is skipped, leaving the current book in place.
        BookPto pBook = BookPtoBk.Inst.GetBook(bookName);

        if(pBook != null)
        {
            ChapterMgr.m_Inst.SetBookAndLoadChapters(pBook);

            Debug.Log("book changed successfully!");
        }
        
    }

    /// <summary>
    /// Affiche le panel de debug
    /// </summary>
    public void OnShowHelpPanel()
    {
        // Shows only the close button and the command list, and the 'DebugPanel' menus keep
        // whatever state they had.
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("HidePanel", true);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("Main", false);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("DebugConsole", false);

        m_ShowCommands = true;
        // m_IsFrozen stays true until OnHidePanel clears it.
        ScBase.m_ScBaseInst.m_IsFrozen = true;
    }

    /// <summary>
    /// montre les menus du panel de debug
    /// </summary>
    public  void OnShowPanel()
    {
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("HidePanel", true);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("DebugPanel", true);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("Main", false);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("DebugConsole", false);
        ScBase.m_ScBaseInst.m_IsFrozen = true;
    }    

    /// <summary>
    /// Cache le panel de debug
    /// </summary>
    public void OnHidePanel() {
        // Hides both the close button and the menus, so it works after either show method.
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("HidePanel", false);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("DebugPanel", false);
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("Main", true);
        
        m_ShowCommands = false;
        MonoSingleton<DebugConsoleMgr>.Instance.ResetFlags();
        ScBase.m_ScBaseInst.m_IsFrozen = false;
    }
}
