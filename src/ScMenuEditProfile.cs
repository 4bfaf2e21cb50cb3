using System;
using UnityEngine;


/// <summary>When the scene is loaded **from the FRONT**</summary>
/// <summary>1st Menu : to choose the slot     // 2nd Menu : to choose the name and the avatar</summary>

public class ScMenuEditProfile : ScBase
{
	public static ScMenuEditProfile m_Inst = null;
	public enum State { Select, Question, Error }

	public ScMenuProfileSlot m_MenuSlot; 
	public GUITexture m_AvataHalo;					// Halo around the chosen Avatar

	public static State m_WhichMenu;
	public ScMenuProfileText m_MenuText = new ScMenuProfileText();

	Button m_BtOk;
	Button m_BtDestroy;

	Rect m_DestroyRect;
	ScQuestion m_ConfirmDestruction = new ScQuestion();
	ScQuestion m_WarningNameExist = new ScQuestion();
	
	[SerializeField] private string[] m_BlackListedNames;
	public GameObject m_DifficultyChoice;

	GUITexture LoadAndResizeGUITexture(string name)
	{
		GUITexture t = GameObject.Find(name).GetComponent<GUITexture>();
		 t.pixelInset = GUIUtil.AdaptToScreenR(t.pixelInset);
		return t;
	}
	
	// Called when the game is Awake
	protected override void ScAwake()
	{
		base.ScAwake();
		if (PrefMgr.IsSchoolVersion())
		{
			m_DifficultyChoice.SetActive(false);
			PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty = PlPlayerStatus.Difficulty.Hard;
		}
		
		m_Inst = this;
		m_SceneToLoadBack = "Intro";
		m_MenuSlot = new ScMenuProfileSlot(this);
	}
	
	// Called the first time the scene is Updated
	protected override void ScStart() 
	{
		base.ScStart();

		m_BlackListedNames = LoadBlackListedNames();
		m_WhichMenu = State.Select;
		ScBase.m_SceneToLoadBackOnReturn = "ScMenuEditProfile";

		GameObject goFond = GameObject.Find("Fond") ;
		goFond.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(goFond.GetComponent<GUITexture>().pixelInset);

		// These defaults apply only when no profile is selected: avatar 2 and an empty name.
		int choseAvatarNum = 2;		// Distant Default Point for sorting
		string name = string.Empty;			 // Distant Default Point for sorting

		#region Case the profile exists
		if (PlPlayerMgr.m_IsPlayerSelected)
		{
			name = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;
			choseAvatarNum = PlPlayerMgr.m_CurrentPlayerAvatar.m_TexNum;
		}
		#endregion

		m_MenuSlot.Start(choseAvatarNum );
		m_MenuText.Start(name);
	}
	
	private string[] LoadBlackListedNames()
	{
		string[] result = new string[] {};
		
		TextAsset asset = (TextAsset) Resources.Load("Names/NameBlacklist");
		
		if (asset != null)
		{
			// Each line of the asset is one name. IsNameBlacklisted compares the lowercased input
			// exactly against each entry, so an entry matches only if it is stored in lowercase
			// with nothing else on its line.
			if (asset.text != null)
				result = asset.text.Split ('\n');
		}
		
		Debug.Log("Loaded: " + result.Length + " blacklisted names");
			
		return result;
	}
	
	// Called on every Fixed Updates
	protected override void ScFixedUpdate()
	{
		m_MenuSlot.FixedUpdate();
	}
	
	// When Destructures Profile Button is pressed
	public void OnClickButtonDestroy()
	{
		m_ConfirmDestruction.Start("Profile.ConfirmDeletion");
		// Switching the state makes ScUpdate and ScOnGUI drive the confirmation dialog.
		m_WhichMenu = State.Question;
		GOMusicMgr.PlayClip2D("Sounds/Menu/Click_ALERT", 1.0f, false);
	}

	protected override void ScUpdate()
	{
		m_MenuSlot.Update();
		m_MenuText.Update();
		
		if (m_WhichMenu == State.Question)
			UpdateQuestion1();
		if (m_WhichMenu == State.Error)
		 	UpdateQuestion2();
	}

	// Called when the back button has been clicked
	public override void OnButtonBackClicked(bool _PlaySound = true)
	{
		// Back runs the same validation and save as OK, so an invalid name keeps the user on this
		// screen.
		OnClickButtonOkOrDelete(false);
	}
	
	protected override bool HandleOnScBackButton()
	{
		if (IsLeavingScene() ) 
			return true;
		// While a dialog is open, the back button is not passed to the base handler.
		if (m_WhichMenu == State.Error || m_WhichMenu == State.Question)
			return false;

		return base.HandleOnScBackButton();
	}

	void OpenQuestion()
	{
		m_WarningNameExist.Start(TextMgr.Get("Profile.AldreadyExist"));
		// The warning has only an acknowledgement. Any answer returns to Select.
		m_WarningNameExist.m_ShowNo = false;
		m_WhichMenu = State.Error;
	}
	
	/// <summary>Returns true if any profile aldready exist with the name name </summary>
	bool PlayerAldreadyExist(string _newName)
	{
		if (_newName != null)
		{
			// The match ignores case and skips empty slots. A null name never counts as existing.
			for (int i = 0; i < PrefMgr.m_ASlotAvatarName.Length; i++)
			{
				if (PrefMgr.m_ASlotAvatarName[i] != null)
				if (PrefMgr.m_ASlotAvatarName[i].ToLower() == _newName.ToLower())
					return true;
			}
		}
		
		return false;
	}
	
	bool IsNameBlacklisted(string _newName)
	{
		if (_newName != null)
		{
			int blacklistOccurences = Array.IndexOf(m_BlackListedNames, _newName.ToLower());

			if (blacklistOccurences != -1)
				return true;
		}
		
		return false;
	}

	public void OnClickButtonOk_LL()
	{
		PlayClickButtonSound();
		
		// We Load or Create and load the player
		if (PlPlayerMgr.m_IsPlayerSelected)
		{
			PlPlayerMgr.LoadPlayer(PlPlayerMgr.m_CurrentPlayerAvatar);
			PlPlayerMgr.ModifyCurrentPlayer(m_MenuText.m_Text, m_MenuSlot.GetChosenAvatar());
		}
		else
		{
			PlPlayerMgr.CreatePlayer(m_MenuText.m_Text, m_MenuSlot.GetChosenAvatar());
			if (PrefMgr.IsSchoolVersion())
			{
				PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty = PlPlayerStatus.Difficulty.Hard;
			}
		}

		// Here we open all chapter if name is "AllOpen"
		if (m_MenuText.m_Text.ToUpper() == "ALLOPEN" || m_MenuText.m_Text.ToUpper() == "VALROVIA")
		{
			GOMusicMgr.PlayClip2D("Std/Sound/Ting");
			PlPlayerMgr.OpenAllCurrentPlayer();
			PrefMgr.SavePrefs();
		}
		
		// Here we open all chapter if name is "OpenLevels"
		if (m_MenuText.m_Text.ToUpper() == "OPENLEVELS")
		{
			GOMusicMgr.PlayClip2D("Std/Sound/Ting");
			PlPlayerMgr.OpenAllCurrentPlayer();
			PrefMgr.SavePrefs();
		}

		// Here we save
		PlPlayerMgr.SaveCurrentPlayer();
		// The slot arrays are written after the player is saved, then the prefs are saved, so the
		// slot menu shows the new name and avatar.
		PrefMgr.m_ASlotAvatarName[PrefMgr.m_SlotSelected] = m_MenuText.m_Text;
		PrefMgr.m_ASlotAvatarTexNum[PrefMgr.m_SlotSelected] = m_MenuSlot.GetChosenAvatar();
		PrefMgr.SavePrefs();

	}
	
	public void OnClickButtonOkOrDelete(bool _ComeFromDelete)
	{
		// If the profile has no name
		if (m_MenuText.m_Text == string.Empty)
		{
			ScBase.PlayLockedSound();
			return;
		}
		// If the player aldready exist
		if (PlayerAldreadyExist(m_MenuText.m_Text) && m_MenuText.m_Text != PlPlayerMgr.m_CurrentPlayerAvatar.m_Name)
		{
			OpenQuestion();
			ScBase.PlayLockedSound();
			return;
		}
		// If the name is blacklisted
		if (IsNameBlacklisted(m_MenuText.m_Text) )
		{
			Debug.Log("BLACKLISTED " + m_MenuText.m_Text);
			ScBase.PlayLockedSound();
			return;
		}
		
		/// Normal case
		
		///We play the sound
		GOMusicMgr.PlayClip2D("Std/Sound/Ting");
		
		/// We Save everything and if needed, we load the player
		OnClickButtonOk_LL();
		
		/// Last we got back to intro menu or we back to the intro first menu
			// quit setting if not from intro
		if ( ScIntro.m_PlayerKnowProfileMenu || _ComeFromDelete )
			base.OnButtonBackClicked(false);
		else
		{
			GOMusicMgr.StopMusic();
			LoadLevel("ScWorldMap");
		}
	}
	
	
	// Update for the second question
	void UpdateQuestion2()
	{
		m_WarningNameExist.Update();
		if (m_WarningNameExist.m_Answered)
		{
			ScBase.PlayClickButtonSound();
			m_WhichMenu = State.Select;
		}
		
	}
	
	
	
	// Called second updated when is there is a question
	void UpdateQuestion1()
	{
		m_ConfirmDestruction.Update();
		//If player has answered to the question Yes or No
		if (m_ConfirmDestruction.m_Answered)
		{
			// If he has ansered ok to delete his profile
			if (m_ConfirmDestruction.m_AnswerYes)
			{
				StatusMgr.DestroyPlayer(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name);
				PlPlayerMgr.DestroyCurrentPlayer();
				PlPlayerMgr.m_IsPlayerSelected = false;
				// After deletion, the name resets to "Player" plus the slot number shown from 1,
				// for example slot 0 gives "Player1". The call below then saves a fresh profile
				// under that name and leaves the screen.
				m_MenuText.m_Text = "Player" + (PrefMgr.m_SlotSelected + 1);
				PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded = true;
				PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty = PlPlayerStatus.Difficulty.Normal;
				if (PrefMgr.IsSchoolVersion())
				{
					PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty = PlPlayerStatus.Difficulty.Hard;
				}
				// The difficulty button is refreshed only outside the school version, where
				// ScAwake hides the difficulty choice.
				if (!PrefMgr.IsSchoolVersion())
				{
					BT_ChangeDifficulty.m_Inst.Refresh();
				}
				
				OnClickButtonOkOrDelete(true);
			}
			// else if he has decided to keep his profile
			else
			{
				PlayClickButtonSound();
			}
			
			// Select is set after OnClickButtonOkOrDelete, so the dialog closes even if that call
			// returned early.
			m_WhichMenu = State.Select;
		}
	}
	
	
	// Called on the gui
	protected override void ScOnGUI()
	{
		if (IsLeavingScene() ) 
			return;
		
		// Name of Destructure
		if (m_BtDestroy != null)
		{
			if (m_BtDestroy.m_Activated)
				FontMgr.GUILabel(m_DestroyRect, "Profile.Delete", new Color(0.64f, 0.59f, 0.5f), 0, TextAnchor.MiddleCenter, false, true);
		}
		
		m_MenuText.OnGUI();
		
		if (m_WhichMenu == State.Question)
			m_ConfirmDestruction.OnGUI();
		
		if (m_WhichMenu == State.Error)
			m_WarningNameExist.OnGUI();
	}
}
