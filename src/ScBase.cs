/*
 * Base behaviour for scene controllers, turning Unity's Awake, Start, Update, FixedUpdate, OnGUI
 * and OnDisable callbacks into virtual Sc* hooks for subclasses. Update and OnGUI call those hooks
 * only while the scene is not leaving and not frozen. All scene changes go through LoadLevel,
 * which hands the work to a shared GOLoader when one exists, otherwise fades through FadeLevelMgr
 * or loads directly. The class also builds shared Back and Options buttons in ButtonMgr, draws the
 * coin counter and wraps the Polydex calls.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScBase : MonoBehaviour
{
    /// <summary>
    /// Points to the most recent instance whose ScAwake ran, since each ScAwake overwrites it.
    /// </summary>
    public static ScBase m_ScBaseInst;
    protected Logger m_Logger;
    public bool m_IsFrozen;
    protected bool m_IsLeavingScene;
    public bool m_StartLeavingScene;
    public Button m_BtBack;
    public Button m_BtOptions;
    protected static string m_SceneToLoadBackOnReturn = string.Empty;
    protected Texture2D m_TexBackButtonUp;
    protected Texture2D m_TexBackButtonDown;
    protected Texture2D m_TexOptionButtonUp;
    protected Texture2D m_TexOptionButtonDown;
    protected Texture2D m_TexCoin;
    protected Texture2D m_TexCoinsBg;
    protected Rect m_RectCoinTex;
    protected Rect m_RectCoinBgTex;
    protected Rect m_RectCoinLabel;
    protected Rect m_RButtonOption;
    protected Vector2 m_CoinsRefPos = new Vector2(3f, 80f);
    public string m_SceneToLoadBack;
    protected GameObject m_GodRaysFx1;
    protected GameObject m_GodRaysFx2;
    protected Color m_Color = Color.white;
    /// <summary>
    /// Static, so the first GOLoader found on "LoadAnim" is kept for every later instance.
    /// </summary>
    private static GOLoader m_Loader;

    protected ScBase()
    {
        this.m_Logger = LogManager.getLogger(base.GetType(), LogLevel.Error);
    }

    private void Awake()
    {
        // The lookup runs in both Awake and Start, so a "LoadAnim" object that only appears after
        // Awake is still found.
        if (m_Loader == null)
        {
            GameObject loadAnim = GameObject.Find("LoadAnim");
            if (loadAnim != null)
            {
                m_Loader = loadAnim.GetComponent<GOLoader>();
            }
        }
        this.ScAwake();
        // The coin rects are offsets from m_CoinsRefPos (3, 80): background at (3, 80), coin at
        // (13, 97), label at (48, 100) sized 110x30.
        if (this.m_TexCoin == null)
        {
            this.m_TexCoin = Resources.Load("Skin/Mario/piece") as Texture2D;
            this.m_TexCoinsBg = Resources.Load("Images/Buttons/CoinsBg") as Texture2D;
            this.m_RectCoinBgTex = new Rect(this.m_CoinsRefPos.x, this.m_CoinsRefPos.y, this.m_TexCoinsBg.width, this.m_TexCoinsBg.height);
            this.m_RectCoinTex = new Rect(this.m_CoinsRefPos.x + 10f, this.m_CoinsRefPos.y + 17f, this.m_TexCoin.width, this.m_TexCoin.height);
            this.m_RectCoinLabel = new Rect(this.m_CoinsRefPos.x + 45f, this.m_CoinsRefPos.y + 20f, 110f, 30f);
        }
    }

    private void Start()
    {
        if (m_Loader == null)
        {
            GameObject loadAnim = GameObject.Find("LoadAnim");
            if (loadAnim != null)
            {
                m_Loader = loadAnim.GetComponent<GOLoader>();
            }
        }
        this.ScStart();
        MonoSingleton<DebugConsoleMgr>.Instance.AddButtons();
    }

    protected virtual void Kill()
    {
    }

    private void FixedUpdate()
    {
        this.ScFixedUpdate();
    }

    private void OnDisable()
    {
        this.Kill();
    }

    /// <summary>
    /// Overrides that skip this base call leave m_ScBaseInst, the leaving flags and the option
    /// textures unset, and CreateOptionsButton then reads a null m_TexOptionButtonUp.
    /// </summary>
    protected virtual void ScAwake()
    {
        m_ScBaseInst = this;
        this.m_IsLeavingScene = false;
        this.m_StartLeavingScene = false;
        this.m_TexOptionButtonUp = (Texture2D) Resources.Load("Std/Tex/Button2/Options");
        this.m_TexOptionButtonDown = (Texture2D) Resources.Load("Std/Tex/Button2/Options");
        // Puts the options button 15 px from the left edge and 15 px above the bottom of the
        // reference iPad screen, then scales it to the real screen.
        this.m_RButtonOption = GUIUtil.AdaptToScreenR(new Rect(15f, GUIUtil.IpadScreen.y - this.m_TexOptionButtonUp.height - 15f, this.m_TexOptionButtonUp.width, this.m_TexOptionButtonUp.height), false);
        DebugMgr.Clear();
    }

    protected virtual void ScStart()
    {
    }

    protected virtual void ScFixedUpdate()
    {
    }

    /// <summary>
    /// Returns the object even when it has no GUITexture, and returns null when nothing has that
    /// name.
    /// </summary>
    protected static GameObject FindAndAdaptToScreenR(string _GOName)
    {
        GameObject go = GameObject.Find(_GOName);
        if (go != null)
        {
            GUITexture guiTexture = go.GetComponent<GUITexture>();
            if (guiTexture != null)
            {
                guiTexture.pixelInset = GUIUtil.AdaptToScreenR(guiTexture.pixelInset, false);
            }
        }
        return go;
    }

    protected void CallOnButtonBackClicked()
    {
        this.OnButtonBackClicked(true);
    }

    /// <summary>
    /// Leaves m_SceneToLoadBack only when the static return scene is set and a subclass makes
    /// BackButtonReturnsWhereItBelongs return true. The sound plays after the load request has been
    /// made.
    /// </summary>
    public virtual void OnButtonBackClicked(bool _PlaySound = true)
    {
        if (!this.IsLeavingScene())
        {
            this.m_Color = Color.black;
            if ((m_SceneToLoadBackOnReturn != string.Empty) && this.BackButtonReturnsWhereItBelongs())
            {
                this.LoadLevel(m_SceneToLoadBackOnReturn, true);
            }
            else
            {
                this.LoadLevel(this.m_SceneToLoadBack, true);
            }
            if (_PlaySound)
            {
                PlayBackButtonSound();
            }
        }
    }

    /// <summary>
    /// Always records _SceneToLoad. If a "Back" button already exists in ButtonMgr, it is reused:
    /// m_BtBack stays unset and the click handler stays bound to the instance that created the
    /// button.
    /// </summary>
    protected void CreateScBackButton(string _SceneToLoad)
    {
        this.m_TexBackButtonUp = (Texture2D) Resources.Load("Images/Buttons/Retour");
        this.m_TexBackButtonDown = (Texture2D) Resources.Load("Images/Buttons/Retour");
        int width = this.m_TexBackButtonUp.width;
        int height = this.m_TexBackButtonUp.height;
        // Small screens get a 1.5x button, e.g. a 64x64 texture becomes 96x96.
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            width = (int) (width * 1.5f);
            height = (int) (height * 1.5f);
        }
        this.m_SceneToLoadBack = _SceneToLoad;
        if (MonoSingleton<ButtonMgr>.Instance.GetButton("Back") == null)
        {
            Vector2 pos = new Vector2(0f, 0f);
            Vector2 size = new Vector2(width, height);
            this.m_BtBack = new Button("Back", pos, size, this.m_TexBackButtonUp, null, this.m_TexBackButtonDown);
            // A half-size inset moves the button so that pos sets its centre, not its corner.
            this.m_BtBack.PixelInset = new Vector2(size.x / 2f, size.y / 2f);
            this.m_BtBack.InputUp += new Button.BtEvent(this.CallOnButtonBackClicked);
            MonoSingleton<ButtonMgr>.Instance.AddButton(this.m_BtBack, string.Empty);
        }
    }

    protected void CreateOptionsButton()
    {
        if (MonoSingleton<ButtonMgr>.Instance.GetButton("Options") == null)
        {
            Vector2 pos = new Vector2(0.575f, 0.975f);
            Vector2 size = new Vector2(this.m_TexOptionButtonUp.width, this.m_TexOptionButtonUp.height);
            this.m_BtOptions = new Button("Options", pos, size, this.m_TexOptionButtonUp, null, this.m_TexOptionButtonDown);
            // The negative y inset offsets the button the other way vertically from the Back
            // button.
            this.m_BtOptions.PixelInset = new Vector2(size.x / 2f, -size.y / 2f);
            this.m_BtOptions.InputUp += new Button.BtEvent(this.OnOptionBtnClicked);
            this.m_BtOptions.m_SelfDraw = false;
            MonoSingleton<ButtonMgr>.Instance.AddButton(this.m_BtOptions, string.Empty);
        }
    }

    public virtual void OnOptionBtnClicked()
    {
        PlayClickButtonSound();
        this.LoadLevel("ScOption", true);
    }

    protected bool IsUserTriggersBack()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    protected virtual bool BackButtonReturnsWhereItBelongs()
    {
        return false;
    }

    /// <summary>
    /// A true result tells Update to skip ScUpdate, both while leaving and on the frame Escape
    /// starts a back action.
    /// </summary>
    protected virtual bool HandleOnScBackButton()
    {
        if (!this.IsLeavingScene())
        {
            if (this.IsUserTriggersBack())
            {
                this.OnButtonBackClicked(true);
                return true;
            }
            return false;
        }
        return true;
    }

    public static void PlayBackButtonSound()
    {
        GOMusicMgr.PlayClip2D("Sounds/Menu/Click_BACK", 1f, false);
    }

    public static void PlayClickButtonSound()
    {
        GOMusicMgr.PlayClip2D("Sounds/Menu/Click", 1f, false);
    }

    public static void PlayLoadLevelSound()
    {
        GOMusicMgr.PlayClip2D("Sounds/Menu/Click_IN", 1f, false);
    }

    public static void PlayLockedSound()
    {
        GOMusicMgr.PlayClip2D("Sounds/Menu/Lock", 1f, false);
    }

    public bool IsLeavingScene()
    {
        return this.m_IsLeavingScene;
    }

    /// <summary>
    /// Ignores every call once m_StartLeavingScene is set. When a GOLoader exists, _DoFading is
    /// ignored and the loader does the loading.
    /// </summary>
    public void LoadLevel(string _LevelName, bool _DoFading = true)
    {
        if (!this.m_StartLeavingScene)
        {
            if (m_Loader != null)
            {
                m_Loader.LoadLevel(_LevelName);
            }
            else
            {
                if (this.IsLeavingScene())
                {
                    Debug.LogWarning(string.Format("Trying to load _LevelName {0} while leaving scene", _LevelName));
                }
                if (_DoFading)
                {
                    this.StartFadeLevel(_LevelName);
                }
                else
                {
                    this.DoLoadLevel(_LevelName);
                }
            }
        }
    }

    public void StartFadeLevel(string _LevelName)
    {
        // Passes DoLoadLevel as the callback, so FadeLevelMgr decides when the scene actually
        // loads.
        MonoSingleton<FadeLevelMgr>.Instance.StartFadeLevel(new FadeLevelMgr.LoadLvlFunc(this.DoLoadLevel), _LevelName);
    }

    /// <summary>
    /// Checks every 0.05 s until the fade reports done. Because a failing check counts as not done,
    /// an error keeps it waiting instead of loading.
    /// </summary>
    private IEnumerator LoadLevelAfterFading(string _LevelStr)
    {
        while (!this.IsFadeLevelCompleted())
        {
            yield return new WaitForSeconds(0.05f);
        }
        this.DoLoadLevel(_LevelStr);
    }

    private void DoLoadLevel(string _LevelStr)
    {
        this.m_Logger.Debug("Loading scene: {0}", new object[] { _LevelStr });
        Application.LoadLevel(_LevelStr);
    }

    private bool IsFadeLevelCompleted()
    {
        try
        {
            return MonoSingleton<FadeLevelMgr>.Instance.IsFadeLevelCompleted();
        }
        catch (Exception exception)
        {
            this.m_Logger.Error("Failure to load level: {0}", new object[] { exception });
            return false;
        }
    }

    /// <summary>
    /// m_IsLeavingScene becomes true only after leaving has been started and FadeLevelMgr is ready
    /// to fade. From then on ScUpdate and ScOnGUI stop.
    /// </summary>
    private void Update()
    {
        if (this.m_StartLeavingScene && MonoSingleton<FadeLevelMgr>.Instance.IsReadyForFade())
        {
            this.m_IsLeavingScene = true;
        }
        // HandleOnScBackButton runs first on every frame, so Escape still works while m_IsFrozen
        // is set.
        if (!this.HandleOnScBackButton() && (!this.IsLeavingScene() && !this.m_IsFrozen))
        {
            this.ScUpdate();
        }
    }

    protected virtual void ScUpdate()
    {
    }

    protected virtual void ScOnGUI()
    {
    }

    protected virtual void DrawCoinsCounter()
    {
        // Hidden when no player is selected or the player has zero coins. With 12 coins the label
        // reads "x 12".
        if (PlPlayerMgr.m_IsPlayerSelected && (PlPlayerMgr.m_CurrentPlayer.m_NbCoins != 0))
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(this.m_RectCoinBgTex, false), this.m_TexCoinsBg);
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(this.m_RectCoinTex, false), this.m_TexCoin);
            FontMgr.SetStyle("Slappy");
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(this.m_RectCoinLabel, false), "x " + PlPlayerMgr.m_CurrentPlayer.m_NbCoins, Color.black, 2, TextAnchor.MiddleLeft, false, true);
            // Resets the font style after the label so the special style does not carry over into
            // later GUI calls.
            FontMgr.SetBasicStyle();
        }
    }

    public virtual void OnLevelComplete()
    {
    }

    private void OnGUI()
    {
        if (!this.IsLeavingScene() && !this.m_IsFrozen)
        {
            DebugMgr.OnGUI();
            this.ScOnGUI();
        }
    }

    public void CheckGodRaysFx()
    {
        if (this.m_GodRaysFx1 != null)
        {
            // Both effects are turned off under the Mondrian style and on otherwise. Missing
            // effects are skipped.
            this.m_GodRaysFx1.SetActive(!SkinMgr.Inst.IsMondrianStyle());
        }
        if (this.m_GodRaysFx2 != null)
        {
            this.m_GodRaysFx2.SetActive(!SkinMgr.Inst.IsMondrianStyle());
        }
    }


    public IEnumerator shoot()
    {
        // Waits until the current frame has been rendered before ScLoading.ShootBackground runs.
        yield return new WaitForEndOfFrame();
        ScLoading.ShootBackground();
        MonoSingleton<ButtonMgr>.Instance.ClearAllBt(false, false);
        MonoSingleton<ButtonMgr>.Instance.ClearCache();
        this.SetActivePolydex(false);
        // Loads "ScLoading" directly, so none of LoadLevel's leaving checks, GOLoader or fading
        // apply.
        Application.LoadLevel("ScLoading");
    }

    /// <summary>
    /// This and the following Polydex helpers do nothing when there is no LvInst or it has no
    /// Polydex.
    /// </summary>
    public void SetActivePolydex(bool _active)
    {
        if ((LvInst.m_Inst != null) && (LvInst.m_Inst.GetPolydex() != null))
        {
            LvInst.m_Inst.GetPolydex().SetActive(_active);
        }
    }

    public void SetActivePolydexBtOpen(bool _active)
    {
        if ((LvInst.m_Inst != null) && (LvInst.m_Inst.GetPolydex() != null))
        {
            LvInst.m_Inst.GetPolydex().SetBtOpenActive(_active);
        }
    }

    public void OpenPolydex()
    {
        if ((LvInst.m_Inst != null) && (LvInst.m_Inst.GetPolydex() != null))
        {
            LvInst.m_Inst.GetPolydex().Open(string.Empty);
        }
    }

    public void ClosePolydex()
    {
        if ((LvInst.m_Inst != null) && (LvInst.m_Inst.GetPolydex() != null))
        {
            LvInst.m_Inst.GetPolydex().Close();
        }
    }
}
