/*
 * Exercises UI widgets and file access from a test scene. Start builds a vertical, draggable
 * ButtonMenu of value buttons of several types, plus a read-only sliding int button, and registers
 * both with the ButtonMgr singleton. OnGUI draws a file browser over the persistent data folder
 * with Up, Del and scene buttons, and a second browser over the Resources folder through
 * ParseResources. CreateEmptyStatus writes a sample ChapterStatus.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class ScTest : MonoBehaviour
{
    public ChapterStatus m_ChapStat;

    ButtonValue<int> m_intBT;
    ButtonValue<string> m_SzBT;
    ButtonValue<bool> m_BoolBT;
    ButtonValue<float> m_floatBT;
    ButtonValue<GUIUtil.ResizeType> m_EnumBT;
    ButtonValue<LevelPto> m_LevelPtoBT;
    ButtonMenu BTC;

    ButtonSlideValue<int> m_btSlide;
    ButtonValue<int> m_intBT2;

    DirectoryInfo Di;
    string m_Path = string.Empty;
    DirectoryInfo m_DiResources;

    RealRect m_RctR;
    public ActionMgr m_ActM;

    public SkinLineBase.Coin m_C;

    void Awake()
    {
        Di = new DirectoryInfo(Application.persistentDataPath);
        // In the editor Application.dataPath is the Assets folder, so this points at the project's
        // Resources folder.
        m_DiResources = new DirectoryInfo(Application.dataPath + "/Resources/"); 
        m_RctR = new RealRect(new Rect(724, 468, 50, 50));

        m_C = new SkinLineBase.Coin(new Vector2(200, 400), false);

        m_ActM = new ActionMgr();
    }


    void Start()
    {
        m_intBT = new ButtonValue<int>(1, "BtInt", Vector2.zero, Vector2.zero);
        m_floatBT = new ButtonValue<float>(2.34f, "BtFloat", Vector2.zero, Vector2.zero);
        m_BoolBT = new ButtonValue<bool>(true, "BtBool", Vector2.zero, Vector2.zero);
        m_SzBT = new ButtonValue<string>("coucou", "BtSz", Vector2.zero, Vector2.zero);
        m_EnumBT = new ButtonValue<GUIUtil.ResizeType>(GUIUtil.ResizeType.None, "Enum", Vector2.zero, Vector2.zero);
        m_LevelPtoBT = new ButtonValue<LevelPto>(new LevelPto(), "BtPto", Vector2.zero, Vector2.zero);
        BTC = new ButtonMenu("BTC", new Vector2(0.3f, 0.5f), new Vector2(150, 50));
        BTC.AddButton(m_intBT);
        BTC.AddButton(m_BoolBT);
        BTC.AddButton(m_floatBT);
        BTC.AddButton(m_SzBT);
        BTC.AddButton(m_EnumBT);
        BTC.AddButton(m_LevelPtoBT);
        BTC.Orientation = ButtonMenu.ORIENTATION.VERTI;
        MonoSingleton<ButtonMgr>.Instance.AddButton(BTC);

        m_intBT2 = new ButtonValue<int>(1, "BtInt2", Vector2.zero, Vector2.zero);
        m_intBT2.m_WriteEnabled = false;

        for (int i = 0; i < 5; i++)
            m_intBT2.AddTex(i, (Texture2D)Resources.Load("Std/Tex/Dialog/Fun" + i));



        m_btSlide = new ButtonSlideValue<int>(m_intBT2, 2, 0, 4, 300f, "truc", new Vector2(0.6f, 0.5f), new Vector2(80, 80));

        MonoSingleton<ButtonMgr>.Instance.AddButton(m_btSlide);

        Button.SetDragable(BTC, true, true);
        

        // The list is a reference type, so the Add inside AddToToto is seen here and the log
        // prints 1.
        List<string> T = new List<string>();
        AddToToto(T);


        Debug.Log(T.Count);

    }

    void AddToToto(List<string> _titi)
    {
        _titi.Add("Yo");
    }

    void Update()
    {
        m_ActM.Update();
    }

    /// <summary>
    /// Builds one locked status per level of the current chapter, or 10 when no chapter is set,
    /// with IDs "0", "1" and so on, then unlocks the first two. The unlock needs at least two
    /// entries; with fewer, the indexing throws before anything is saved.
    /// </summary>
    public void CreateEmptyStatus()
    {
        m_ChapStat = new ChapterStatus();

        int nblvl = 10;
        if (ChapterMgr.m_Inst.m_CurrentChapter != null)
        {
            nblvl = ChapterMgr.m_Inst.m_CurrentChapter.m_LLvlID.Count;
        }

        for (int i = 0; i < nblvl; ++i)
        {
            LevelStatus lvs = new LevelStatus();
            lvs.m_ID = "" + i;
            lvs.m_IsLocked = true;
            m_ChapStat.m_LStatus.Add(lvs);
        }
        // Le débloque pour les tests
        m_ChapStat.m_LStatus[0].m_IsLocked = false;
        m_ChapStat.m_LStatus[1].m_IsLocked = false;

        // Di moves with the browser, so the file lands in whichever folder is being viewed, not
        // always the persistent data folder.
        FileUtil.SaveTxtInFile(m_ChapStat.Serialize(), Di.FullName + "/Test.txt");
    }

    void OnGUI()
    {
        
        GUI.Label(new Rect(10, 120, 300, 40), Di.FullName);
        GUI.Label(new Rect(10, 160, 300, 40), Di.Name);
        GUI.Label(new Rect(10, 200, 300, 40), m_Path);
        GUI.Label(new Rect(10, 240, 300, 40), "Zoom : " + GUIUtil.m_ZoomFactor);
        GUI.Label(new Rect(10, 280, 300, 40), "ZoomPos : " + GUIUtil.m_ZoomPos);
        GUI.Label(new Rect(10, 320, 300, 40), "f");


        if (GUI.Button(new Rect(0, 0, 100, 100), ""))
        {
            
        }
        if (GUI.Button(new Rect(100, 0, 100, 100), ""))
        {
            
        }
        
        if (GUI.Button(new Rect(200, 0, 100, 100), "Up"))
        {
            // Up from the filesystem root has no parent, so the browser stays at the root.
            if (Di.Parent != null)
                Di = Di.Parent;
        }
        // m_Path holds the last clicked file or the folder last entered. Entering a folder and
        // then pressing Del deletes the folder being viewed.
        if (GUI.Button(new Rect(300, 0, 100, 100), "Del"))
        {
            if (File.Exists(m_Path))
            {
                File.Delete(m_Path);
            }
            else if (Directory.Exists(m_Path))
            {
                // Moves out of the folder before deleting it so the browser does not list a
                // removed directory; at the filesystem root it stays there.
                if (Di.Parent != null)
                    Di = Di.Parent;
                FileUtil.DestroyDirectory(m_Path);
            }
        }

        if (GUI.Button(new Rect(400, 0, 100, 100), "ScInit"))
            Application.LoadLevel("Init");
        if (GUI.Button(new Rect(500, 0, 100, 100), "ScIntro"))
            Application.LoadLevel("Intro");
        
        // Unity calls OnGUI several times per frame, and each call reads the listings from disk
        // again, so they follow any change to Di or to the folder.
        List<DirectoryInfo> LDi = Di.GetDirectories().ToList();
        List<FileInfo> LFi = Di.GetFiles().ToList();

        // Rows are 40 px apart from y 150, so entry 3 sits at y 270. Folders use the column at x
        // 100 and files the one at x 200.
        for (int i = 0; i < LDi.Count; i++)
        {
            if (GUI.Button(new Rect(100, 150 + i * 40, 100, 40), LDi[i].Name))
            {
                Di = LDi[i];
                m_Path = Di.FullName;
                // Returns right after changing Di so the file loop below does not draw the old
                // folder's listing.
                return;
            }
        }

        for (int i = 0; i < LFi.Count; i++)
        {
            if (GUI.Button(new Rect(200, 150 + i * 40, 100, 40), LFi[i].Name))
            {
            	m_Path = LFi[i].FullName;
				return;
            }
        }

        // Passed by ref, so navigation inside ParseResources replaces the m_DiResources field
        // itself.
        ParseResources(ref m_DiResources);
        MouseUtil.Inst.Draw();

        GUIUtil.GUIDrawRect(m_RctR.ScreenRect, Color.green);
        m_C.Draw();

        
        m_ActM.OnGUI();
	}

    /// <summary>
    /// Analyse et permet d'obtenir le contenu des ressources sous forme de DirectoryInfo par récursive contenue dans le paramètre .
    /// </summary>
    /// <param name="_DiRes"></param>
    public void ParseResources(ref DirectoryInfo _DiRes)
    {
        // The listings are taken before any button is handled, so a click acts on the folder shown
        // at the start of this call. The new folder appears on the next OnGUI call.
        List<DirectoryInfo> LDi = _DiRes.GetDirectories().ToList();
        List<FileInfo> LFi = _DiRes.GetFiles().ToList();

        // BACK stops at the filesystem root, where Parent is null. Res jumps back to the Resources
        // folder.
        if (GUI.Button(new Rect(350, 110, 50, 40), "BACK"))
            if (_DiRes.Parent != null)
                _DiRes = _DiRes.Parent;
        if (GUI.Button(new Rect(400, 110, 50, 40), "Res"))
            _DiRes = new DirectoryInfo(Application.dataPath + "/Resources/");

        for (int i = 0; i < LDi.Count; i++)
        {
            // Resource folders take the column at x 350 and files the one at x 450, beside the
            // persistent data browser.
            if (GUI.Button(new Rect(350, 150 + i * 40, 100, 40), LDi[i].Name))
            {
                _DiRes = LDi[i];
            }
        }

        for (int i = 0; i < LFi.Count; i++)
        {
            if (GUI.Button(new Rect(450, 150 + i * 40, 100, 40), LFi[i].Name))
            {
            }
        }
    }
	
}
