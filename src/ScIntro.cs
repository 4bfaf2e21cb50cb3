/*
 * Runs the main menu scene. ScAwake loads prefs and menu textures, starts the player managers and
 * puts the age gate in front of the more-games popup; ScStart then matches saved profile slots to
 * loaded players and selects one. Each frame, ScUpdate stretches the background and dispatches on
 * m_State: Intro is the normal menu, and Question runs the quit confirmation, which either quits
 * or returns to Intro. The profile arrows cycle through the slots and save the choice through
 * PrefMgr. The click callbacks return early while the quit question is shown, and they load other
 * scenes either directly or behind the age gate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using VALROVIA.MoreGames;

public class ScIntro : ScBase
{
	public enum State
	{
		Intro,
		Question
	}

	/// <summary>
	/// Intro is the normal menu. Question means the quit confirmation is on screen and the click
	/// callbacks are ignored.
	/// </summary>
	public State m_State;
	private ScQuestion m_Question;
	public static ScIntro m_Inst = null;
	
	/// <summary>
	/// Reset to false in ScAwake. OnApplicationQuit returns early when it is true, and OnDestroy
	/// destroys BootLoader instances only when it is true.
	/// </summary>
	private bool m_IsQuitting;
	/// <summary>
	/// Set at the end of ScAwake and never reset here, so it stays true after the menu has been
	/// awakened once.
	/// </summary>
	public static bool m_WasAwaken = false;
	
	private Texture2D m_NoAvatarTex;
	private Texture2D m_CurrentAvatarTex;

	private Rect m_TitleRect;
	private Rect m_PlayLabelRect;
	private Rect m_AvatarTexRect;
	private Rect m_AvatarNameRect;

	private Texture2D m_TexAboutBt;
	private Texture2D m_TexQuitBt;
	private Texture2D m_TexProfileBt;
	private Texture2D m_TexProfileNextBt;
	private Texture2D m_TexProfilePrevBt;
	private Texture2D m_TexPlayBt;

	
	
	private Button m_BtAbout;
	private Button m_BtQuit;
	private Button m_BtProfileEdit;
	private Button m_BtProfileNext;
	private Button m_BtProfilePrev;
	private Button m_BtPlay;
	private Button m_BtPlayLabel;
	private Button m_BtPlayChar;

	private string m_TitleStr = "EUCLID";

	private Vector2 m_AvatarPos = Vector2.zero;

	public MouseUtil m_MouseUtil = MouseUtil.Inst;

	/// <summary>
	/// Holds one entry per allowed profile, and index i matches PrefMgr slot i. An entry is null
	/// when its slot has no saved name or no loaded player matches that name and texture number.
	/// </summary>
	public PlPlayerAvatar[] m_AAvatarSlot = new PlPlayerAvatar[PrefMgr.GetMaxAllowedProfiles()];
	
	/// <summary>
	/// Copied from PrefMgr.m_SlotSelected in FillAvatarSlot and written back there by
	/// SetSelectedPlayerSlot.
	/// </summary>
	private int m_CurrentSlot = 0;

	public float m_TimeStartIntro2 = 0f;

	public AgeGatePopUp m_AgeGatePopUp;
	
	public MoreGamesPopup m_MoreGamesPopup;
	public BT_OpenPopup m_OpenMoreGamesButton;

	/// <summary>
	/// Static, so it keeps its value across scenes. OnClickLoadChapterMenu clears it when it has to
	/// create the player's status, which sends the player to ScProfile instead of the world map.
	/// </summary>
	public static bool m_PlayerKnowProfileMenu = true;

	public static void AwakeAllMgr()
	{		
		GamingStatsMgr.GetInstance().NotifyGamePlay();
		PlPlayerMgr.Start();
	}

	public static void PlayMenuMusic()
	{
		// The check keeps the track from restarting when the player returns to this menu while it
		// is already playing.
		if(GOMusicMgr.IsPlayingMusic("Discovery-m") == false)
		{
			GOMusicMgr.PlayMusic("Music/Discovery-m", 1f);
		}
	}

	protected override void ScAwake()
	{
		base.ScAwake();
		m_State = State.Intro;
		m_Question = new ScQuestion();
		m_IsQuitting = false;
		
		m_CoinsRefPos = new Vector2(560f, 515f);
		
		m_Logger.SetLevel(LogLevel.Debug);
		m_Inst = this;

		// Prefs are loaded before the managers start and before ScStart reads the slot arrays.
		PrefMgr.EnsureLoaded();

		AwakeAllMgr();

		// Chargement des tex
		m_NoAvatarTex = (Texture2D)Resources.Load("Std/Tex/Avatars/avatarNeutre");
		m_TexProfileBt = (Texture2D)Resources.Load("Std/Tex/Button/Crayon");
		m_TexAboutBt = (Texture2D)Resources.Load("Std/Tex/Button2/About");
		m_TexQuitBt = (Texture2D)Resources.Load("Std/Tex/Button2/Delete");
		m_TexProfileNextBt = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowRight");
		m_TexProfilePrevBt = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowLeft");
		m_TexPlayBt = (Texture2D)Resources.Load("Std/Tex/Button2/Play");

		// Position fixes
		m_TitleRect = new Rect((GUIUtil.IpadScreen.x / 2) - 200, GUIUtil.IpadScreen.y * 0.075f, 400, 100);
		
		ConfigureGatedMoreGames();
		
		m_WasAwaken = true;
		gameObject.AddComponent<DataMigration>();
	}
	
	void ConfigureGatedMoreGames()
	{
		// Receives the button's open action A and runs it only from the callback passed to
		// m_AgeGatePopUp.Open, so the popup opens after the age gate and not directly.
		WrapOpenAction ConfirmAction = (System.Action A)=>
		{
			m_AgeGatePopUp.Open(()=>{
				A();
			});
		};

		m_OpenMoreGamesButton.m_PopupAction += ConfirmAction;
	}

	protected override void ScStart()
	{
		base.ScStart();
		
		MonoSingleton<ButtonMgr>.Instance.ClearAllBt();
		ScBase.m_SceneToLoadBackOnReturn = "Intro";

		// The avatar texture is computed first, and the slots are filled before
		// SetSelectedPlayerSlot indexes them.
		UpdateSelectedAvatarTexture();	
		FillAvatarSlot();

		// Au chargement si pas de joueur selectionné on force le premier load
		if(PlPlayerMgr.m_IsPlayerSelected == false)
		{
			// Loads the saved slot's player and saves prefs. If that slot is empty, the player is
			// marked as not selected instead.
			SetSelectedPlayerSlot(true);
		}

		SetScreenBackgroundSize ("Fond");

		if(MonoSingleton<AmbianceMgr>.Instance != null)
		{
			MonoSingleton<AmbianceMgr>.Instance.ForceStop();
		}
		PlayMenuMusic();
	}

	private static void SetScreenBackgroundSize(string _GameObjectName)
	{
		GameObject BackGround = GameObject.Find(_GameObjectName);
		if (BackGround != null) 
		{
			GUITexture guiTexture = BackGround.GetComponent<GUITexture>();
			// This inset centres the texture on its anchor and makes it the size of the screen.
			// For example, 1024x768 gives (-512, -384, 1024, 768). The division is integer, so an
			// odd width of 1025 also gives -512.
			Rect pixelInset = new Rect(-(Screen.width / 2), -(Screen.height / 2), Screen.width, Screen.height);
			guiTexture.pixelInset = pixelInset;
		}
	}

	private void UpdateSelectedAvatarTexture()
	{
		m_CurrentAvatarTex = m_NoAvatarTex;

		// on doit verifier avant que l'on a bien un joueur actif
		if(PlPlayerMgr.m_IsPlayerSelected == true)
		{
			m_CurrentAvatarTex = PlPlayerMgr.GetCurrentAvatarTex();
		}


		// Centres the texture on the reference width and shifts it 8 px right. For example, a
		// width of 1024 and a 256 px texture give x = 512 - 128 + 8 = 392.
		m_AvatarPos.x = (GUIUtil.IpadScreen.x / 2) - (m_CurrentAvatarTex.width / 2f) + 8;
		m_AvatarPos.y = 0.33f * ScreenMgr.ScreenStandard.height;

		m_AvatarTexRect = new Rect(m_AvatarPos.x, m_AvatarPos.y , m_CurrentAvatarTex.width, m_CurrentAvatarTex.height);
	}

	private void FillAvatarSlot()
	{
		List<PlPlayerAvatar> LPlayer = null;
		LPlayer = PlPlayerMgr.GetLPlayer();

		// on parcours chaque slot
		for(int i=0; i<m_AAvatarSlot.Length; i++)
		{
			// Cleared first so that a slot with no match stays null.
			m_AAvatarSlot[i] = null;

			string AvatarName = PrefMgr.m_ASlotAvatarName[i];
			int AvatarTexNum = PrefMgr.m_ASlotAvatarTexNum[i];

			if(AvatarName != string.Empty && AvatarName != null)
			{
				// on parcours ensuite chaque player disponible
				for(int j=0; j<LPlayer.Count; j++)
				{
					// si meme nom et meme num texture alors on ajoute
					if(LPlayer[j].m_Name == AvatarName && LPlayer[j].m_TexNum == AvatarTexNum)
					{
						m_AAvatarSlot[i] = LPlayer[j];
						break;
					}
				}
			}
		}

		m_CurrentSlot = PrefMgr.m_SlotSelected;
	}

	private void SetSelectedPlayerSlot(bool _DoSave = false)
	{
		PlPlayerAvatar SlotSelected = m_AAvatarSlot[m_CurrentSlot];

		if(SlotSelected != null)
		{
			// The prefs are saved only when a player was actually loaded and _DoSave is set.
			PlPlayerMgr.LoadPlayer(SlotSelected);

			if(_DoSave == true)
			{
				PrefMgr.m_SlotToSave = m_CurrentSlot;
				PrefMgr.SavePrefs();
			}
		}
		else
		{
			// With an empty slot the selection is cleared, so the no-avatar texture shows and the
			// name label is emptied.
			PlPlayerMgr.m_IsPlayerSelected = false;
		}

		// store next time
		if(PrefMgr.m_SlotSelected != m_CurrentSlot)
			PrefMgr.m_SlotSelected = m_CurrentSlot;

		UpdateSelectedAvatarTexture();
	}

	public void GoToNextProfileSlot()
	{
		if(m_State == State.Question)
			return;

		GOMusicMgr.PlayClip2D("Sounds/Menu/Click", 1f, false);

		// Si slot selectionné cours on regarde si prochain est valide
		// pas besoin de vérifier si le slot de départ est vide puisque ce cas ne peut arriver
		if(m_AAvatarSlot[m_CurrentSlot] == null)
		{
			int NbSlotParsed = 0;
			m_CurrentSlot = GetNextUsedSlot(m_CurrentSlot, NbSlotParsed);
		}
		else
		{
			m_CurrentSlot++;
			if(m_CurrentSlot == m_AAvatarSlot.Length)
			{
				m_CurrentSlot = 0;
			}
		}

		SetSelectedPlayerSlot(true);
	}

	/// <summary>
	/// Steps forward with wrap-around and recurses while the slot is empty, counting the steps.
	/// With slots [A, null, null] and a start of 1, it visits 2 and then 0, and returns 0. If every
	/// slot is empty, it stops when the count reaches Length and returns an empty index.
	/// </summary>
	private int GetNextUsedSlot(int _CurrentSlot, int _NbSlotParsed)
	{
		_CurrentSlot++;
		if(_CurrentSlot == m_AAvatarSlot.Length)
		{
			_CurrentSlot = 0;
		}

		// cas ou elem null, on sort si on a parcouru tous les slot
		if(m_AAvatarSlot[_CurrentSlot] == null && _NbSlotParsed < m_AAvatarSlot.Length)
		{
			_CurrentSlot = GetNextUsedSlot(_CurrentSlot, ++_NbSlotParsed);
		}
		return _CurrentSlot;
	}

	public void GoToPrevProfileSlot()
	{
		if(m_State == State.Question)
			return;

		GOMusicMgr.PlayClip2D("Sounds/Menu/Click", 1f, false);

		// Si slot selectionné cours on regarde si prochain est valide
		// pas besoin de vérifier si le slot de départ est vide puisque ce cas ne peut arriver
		if(m_AAvatarSlot[m_CurrentSlot] == null)
		{
			int NbSlotParsed = 0;
			m_CurrentSlot = GetPrevUsedSlot(m_CurrentSlot, NbSlotParsed);
		}
		else
		{
			m_CurrentSlot--;
			if(m_CurrentSlot < 0)
			{
				m_CurrentSlot = m_AAvatarSlot.Length-1;
			}
		}

		SetSelectedPlayerSlot(true);
	}

	/// <summary>
	/// Mirrors GetNextUsedSlot backwards: index 0 wraps to Length-1, and the same counter limits
	/// the recursion when every slot is empty.
	/// </summary>
	private int GetPrevUsedSlot(int _CurrentSlot, int _NbSlotParsed)
	{
		_CurrentSlot--;
		if(_CurrentSlot < 0)
		{
			_CurrentSlot = m_AAvatarSlot.Length-1;
		}

		// cas ou elem null, on sort si on a parcouru tous les slot
		if(m_AAvatarSlot[_CurrentSlot] == null && _NbSlotParsed < m_AAvatarSlot.Length)
		{
			_CurrentSlot = GetPrevUsedSlot(_CurrentSlot, ++_NbSlotParsed);
		}

		return _CurrentSlot;
	}
	
	protected override void ScUpdate()
	{
		// Repeated every frame, so the background follows any change of resolution.
		SetScreenBackgroundSize ("Fond");
		
		switch(m_State)
		{
		case State.Intro:
			UpdateIntro();
			break;
		case State.Question:
			UpdateQuestion();
			break;
		}
		
		// The age gate popup is updated in both states.
		m_AgeGatePopUp.Update();
	}

	
	private void UpdateIntro()
	{
		if(m_AgeGatePopUp.IsOpened == false)
			HandleClicks();
	}

	private void UpdateQuestion()
	{
		m_Question.Update();
		if(m_Question.m_Answered)
		{
			// The answer is read before ClearAnswers is called.
			bool Quit = m_Question.m_AnswerYes;
			m_Question.ClearAnswers();
			if(Quit)
			{
				OnApplicationQuit();
			}
			else
			{
				m_State = State.Intro;
			}
		}
	}
	
	/// <summary>
	/// Checked in priority order: a scene already being left, the age gate, the more-games popup,
	/// then the menu itself. Each case returns true when it consumes the back press. From Question
	/// it only returns to Intro and still returns false.
	/// </summary>
	protected override bool HandleOnScBackButton()
	{		
		if(IsLeavingScene())
			return true;
		
		if(m_AgeGatePopUp.IsOpened && IsUserTriggersBack())
		{
			m_AgeGatePopUp.Reset();
			return true;
		}
		
		if(m_MoreGamesPopup.IsOpened && IsUserTriggersBack())
		{
			m_MoreGamesPopup.Show(false);
			return true;
		}
		
		if(CanUseBackButton() && IsUserTriggersBack())
		{
			if(m_State == State.Intro)
			{
				// Desktop players and the editor ask for confirmation first. Android, the only
				// other platform where back is used, quits directly.
				if(CanShowQuitButton())
				{
					OnApplicationQuitConfirm();
				}
				else
				{
					OnApplicationQuit();
				}
				return true;
			}
			else if(m_State == State.Question)
			{
				m_State = State.Intro;
			}   
		}
		
		return false;
	}

	public override void OnOptionBtnClicked()
	{
		if(m_State == State.Question)
			return;

		base.OnOptionBtnClicked();
	}
	
	private void HandleClicks()
	{
	}
	
	private void FixedUpdate()
	{
	}

	protected override void ScOnGUI()
	{
		DrawCoinsCounter();
		
		OnGUIIntro();

		if (m_State == State.Question)
		{
			OnGUIQuestion();
		}
		
	}

	private void OnGUIIntro()
	{
		if(PrefMgr.m_ShowVersion && HpMgr.GetActive())
		{
			FontMgr.GUILabel(new Rect(10f, 10f,200f,100f), "Version "+ PrefMgr.GetFullDisplayVersionNumber(), 0, TextAnchor.UpperLeft, false, true);
		}

		// Titre avec nom du joueur
		if(PlPlayerMgr.m_IsPlayerSelected == true)
		{
			// This runs on every GUI event, so the TextMesh follows the selected player as soon as
			// it changes.
			GameObject TextPlayerNameGameObject = GameObject.Find("TXT_PlayerName");
			
			TextMesh TPN = TextPlayerNameGameObject.GetComponent<TextMesh>();
			TPN.text = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;
		} else {
			GameObject TextPlayerNameGameObject = GameObject.Find("TXT_PlayerName");
			
			TextMesh TPN = TextPlayerNameGameObject.GetComponent<TextMesh>();
			TPN.text = string.Empty;			
		}



		// Pour dev
		OnGUIDevMenu();
	}
	
	private void OpenAgeGatePopUp(string _ScToLoad)
	{
		// The scene loads only from the age gate callback.
		m_AgeGatePopUp.Open(()=>{
			this.LoadLevel(_ScToLoad);
		});
	}
	
	private void OnGUIDevMenu()
	{
		// The dev buttons appear only in the editor, in a non-production build, with a player
		// selected and HpMgr active.
		if(PrefMgr.m_ProdVersion == false && PlPlayerMgr.m_IsPlayerSelected == true && HpMgr.GetActive() && Application.isEditor )
		{

			Rect TxtEditBt = new Rect(50, 150, 200, 40);
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "ScVideo"))
			{
				Application.LoadLevel("ScVideo");
			}

			// Buttons are stacked 1.5 heights apart: y = 150, 210, 270, and so on.
			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "ScTest"))
			{
				LoadLevel("ScTest");
			}

			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "ScEditor"))
			{
				LoadLevel("ScEditor");
			}

			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "ScChapEdit"))
			{
				LoadLevel("ScChapterEdition");
			}

			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "Proof Easy"))
			{
				// The book numbers match OnClickLoadChapterMenu_ForceBook1_LL: Easy is 2, Normal
				// is 1 and Hard is 3.
				ChapterMgr.m_Inst.LoadBook(2);
				this.OnClickLoadChapterMenuOldMenu();
				LoadLevel("ScMenuChapter");
			}
			
			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "Proof Normal"))
			{
				ChapterMgr.m_Inst.LoadBook(1);
				this.OnClickLoadChapterMenuOldMenu();
				LoadLevel("ScMenuChapter");
			}
			
			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "Proof Hard"))
			{
				ChapterMgr.m_Inst.LoadBook(3);
				this.OnClickLoadChapterMenuOldMenu();
				LoadLevel("ScMenuChapter");
			}

			TxtEditBt.y += TxtEditBt.height*1.5f;
			if(GUI.Button(GUIUtil.AdaptToScreenR(TxtEditBt), "ScreenShot"))
			{
				LoadLevel("ScScreenShot");
			}

		}
	}
	
	private void OnGUIQuestion()
	{
		m_Question.OnGUI();
	}

	public static void OpenUrl(string _url, string _title = "", bool _forceNewPage = false)
	{		
		Application.OpenURL(_url);		
	}
	
	
	
	
	
	
	/* Button callbacks */

	public void OnClickLoadAboutMenu()
	{		
		if(m_State == State.Question)
			return;
		
		ScBase.PlayClickButtonSound();
		// ScParentsCorner is opened only after the age gate.
		OpenAgeGatePopUp("ScParentsCorner");
	}

	public void OnClickLoadProfileMenu()
	{	
		if(IsLeavingScene() || m_State == State.Question)
			return;
		
		ScBase.PlayClickButtonSound();
		m_PlayerKnowProfileMenu = true;
		LoadLevel("ScProfile");
	}
	
	private void OnClickLoadChapterMenu()
	{	
		if(IsLeavingScene() || m_State == State.Question)
			return;
		
		PlPlayerAvatar CurrentPlayer = PlPlayerMgr.m_CurrentPlayerAvatar;
		
		m_PlayerKnowProfileMenu = true;

		// The first time a player plays, their status is created and they are sent to ScProfile
		// instead.
		if(StatusMgr.PlayerExist(CurrentPlayer.m_Name) == false)
		{
			StatusMgr.CreatePlayer(CurrentPlayer.m_Name);
			m_PlayerKnowProfileMenu = false;
		}
		
		ScBase.PlayClickButtonSound();
		
		if(m_PlayerKnowProfileMenu)
		{
			// Music is stopped only on the world map path.
			GOMusicMgr.StopMusic();
			LoadLevel("ScWorldMap");
		}
		else
		{
			LoadLevel("ScProfile");
		}
	}

	private void OnClickLoadChapterMenuOldMenu()
	{	
		if(IsLeavingScene() || m_State == State.Question)
			return;
		
		PlPlayerAvatar CurrentPlayer = PlPlayerMgr.m_CurrentPlayerAvatar;
		
		if(StatusMgr.PlayerExist(CurrentPlayer.m_Name) == false)
		{
			StatusMgr.CreatePlayer(CurrentPlayer.m_Name);
		}
		
		ScBase.PlayClickButtonSound();
		LoadLevel("ScMenuChapter");
	}

	public void OnClickLoadChapterMenu_ForceBook1()
	{
		// An exception from the book-loading path is logged here instead of leaving the button
		// callback.
		try
		{
			OnClickLoadChapterMenu_ForceBook1_LL();
		}
		catch(Exception E)
		{
			Debug.LogError("Failure to do something");
			Debug.LogException(E);
		}
	}

	private void OnClickLoadChapterMenu_ForceBook1_LL()
	{
		//Pour forcer le chargement du livre. Je déclare chaque book en dur. Toutefois, je veux que
		//ce soit à partir de cette scene que l'on fasse le chargement
		if(IsLeavingScene() || m_State == State.Question)
			return;

		// Maps difficulty to a book: Normal loads 1, Hard loads 3 and Easy loads 2. Any other
		// value loads no book.
		if(PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Normal)
		{
			ChapterMgr.m_Inst.LoadBook(1);
		}
		else if(PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Hard)
		{
			ChapterMgr.m_Inst.LoadBook(3);
		}
		else if(PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == PlPlayerStatus.Difficulty.Easy)
		{
			ChapterMgr.m_Inst.LoadBook(2);
		}

		// EnableWorldMap chooses between the world map path and the older ScMenuChapter path.
		if(ScWorldMap.EnableWorldMap)
		{
			OnClickLoadChapterMenu();
		}
		else
		{
			OnClickLoadChapterMenuOldMenu();
		}
	}

	public void OnApplicationQuitConfirm()
	{
		if(m_State == State.Question)
			return;

		ScBase.PlayClickButtonSound();
		m_Question.Start("Intro.ConfirmQuit");
		// UpdateQuestion then drives the question until it is answered.
		m_State = State.Question;
	}

	private void UpdateButtonPlay()
	{
		// The play buttons are greyed while no player is selected.
		bool IsGreyed = PlPlayerMgr.m_IsPlayerSelected == false;

		m_BtPlayChar.IsGreyed = IsGreyed;
		m_BtPlayLabel.IsGreyed = IsGreyed;
		m_BtPlay.IsGreyed = IsGreyed;
	}


	/// <summary>
	/// Unity also sends OnApplicationQuit to a MonoBehaviour when the application quits, so this
	/// can run from shutdown as well as from the menu.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(m_IsQuitting)
			return;

		Debug.Log("Quitting");
		m_IsLeavingScene = true;
		GamingStatsMgr.GetInstance().NotifyGameQuit();
		Quit();
	}
	
	private void OnDestroy()
	{
		if(m_IsQuitting)
		{
			// Asks each BootLoader on this object to destroy what it instantiated.
			BootLoader[] bootLoaders = GetComponents<BootLoader>();
			foreach(BootLoader bootLoader in bootLoaders)
			{
				bootLoader.DestroyInstantiated();
			}
		}
	}

	
	private void Quit()
	{
		Application.Quit();
	}


	/// <summary>
	/// Releases the menu's texture references, including the inherited back and option button
	/// textures, and clears the button manager after base.Kill.
	/// </summary>
	protected override void Kill()
	{
		base.Kill();

		m_NoAvatarTex = null;
		m_TexBackButtonDown = null;
		m_TexBackButtonUp = null;
		m_TexOptionButtonDown = null;
		m_TexOptionButtonUp = null;

		m_TexProfileBt = null;

		MonoSingleton<ButtonMgr>.Instance.ClearAllBt();
	}
	
	/// <summary>
	/// The quit prompt is used only on Windows and macOS players and in the editor.
	/// </summary>
	public static bool CanShowQuitButton()
	{
		return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer 
			|| Application.isEditor;
	}
	
	/// <summary>
	/// Same platforms as CanShowQuitButton, plus Android, where the back key exists.
	/// </summary>
	public static bool CanUseBackButton()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer
			|| Application.isEditor;
	}
}
