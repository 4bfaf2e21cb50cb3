/*
 * Holds the game's preferences as static state and moves them to and from PreviewLabs.PlayerPrefs.
 * EnsureLoaded runs once: it fetches the app config that version strings depend on, then LoadPrefs
 * reads tutorial, volume, language and save-slot settings and pushes the volumes into GOMusicMgr.
 * SavePrefsNoNotify writes the same keys back, plus a format version. LoadRemotePrefs overwrites
 * slot 0 from a server status and then saves. Booleans are stored as 0/1 ints and volumes as whole
 * percentages; several feature flags are fixed values or derive from m_ProdVersion.
 */
using UnityEngine;
using System;
using VALROVIA.Store;

/// <summary>
/// Preferences manager
/// </summary>
public class PrefMgr
{
	public enum Screen
	{
		Large,
		Small,
		Max
	}
	/// <summary>
	/// Written under the PrefsVersion key by every save; UpgradePrefsFormat, which runs before any
	/// pref is read, is empty.
	/// </summary>
	private static int m_PrefsVersion = 1;
	
	private enum LoadingState
	{
		Unloaded,
		Loading,
		Loaded
	}
	private static AppConfig m_AppConfig;
	/// <summary>
	/// Loading is set before LoadPrefs runs, so a nested EnsureLoaded call returns at once. If
	/// loading throws, the state stays Loading and later calls do not retry.
	/// </summary>
	private static LoadingState m_LoadingState = LoadingState.Unloaded;
	public enum EditorMode
	{
		Normal,
		Debug
	}
	public static bool m_ProdVersion = true;
	
	///LOG
	public static bool m_DebugText = true;
	public static bool m_ShowFunFactorMenu = false;
	public static bool m_ShowRuleSpellMenu = false;
	public static bool m_ForceComputeGoalAuto = true;
	/// <summary>
	/// Static initializers run in textual order, so this field and m_LocalGameTrackingEnabled read
	/// m_ProdVersion's initial true and start false. Changing m_ProdVersion later does not update
	/// them.
	/// </summary>
	public static bool m_ShowVersion = !m_ProdVersion;
		
	private static bool m_GameTrackingEnabled = true;
	private static bool m_LocalGameTrackingEnabled = !m_ProdVersion;
	
    private static bool m_CurrentShowTuto;
    private static readonly bool m_DefaultShowTuto = true;
		private static readonly float m_DefaultMusicVolume = 51.0f/100.0f;
		private static readonly float m_DefaultSoundEffectVolume = 51.0f/100.0f;
	
	/// <summary>
	/// Sized by GetMaxAllowedProfiles during class initialization: 4 slots, or 1 in a school build.
	/// Slot i is stored under the keys "Slot"+i and "SlotTexNum"+i.
	/// </summary>
	public static string[] m_ASlotAvatarName = new string[GetMaxAllowedProfiles()];
	public static int[] m_ASlotAvatarTexNum = new int[GetMaxAllowedProfiles()];
	public static int m_SlotSelected = 0;
	/// <summary>
	/// m_SlotSelected is the slot read from prefs; m_SlotToSave is the value SavePrefsNoNotify
	/// writes back under SlotSelected.
	/// </summary>
	public static int m_SlotToSave = 0;

    //ask for the "conserve game ratio" option in settings menu
    public static bool m_ConserveGUIRatio = false;
    //the screen size depending on the ratio
    public static Screen m_Screen = Screen.Small;
	
    //the element creator mode of the external lessons
	public static EditorMode m_EditorMode = EditorMode.Normal;

	//store the current language state
    private static TextMgr.Language m_CurrentLanguage;
	
    //on mac, we are authorized to load the chapters from the data folder
	//no matter the level status.
    //on mobile, we can load chapters from Resources only, for dlc and non dlc
	private static bool m_CanLoadFromExternDataFolder = true;

	/// <summary>
	/// GameCanRun returns false from this instant on.
	/// </summary>
	private static DateTime m_StopDate = new DateTime(3000, 1, 1); //the game is forever

    private PrefMgr() { }

	/// <summary>
	/// Ignored: only logs an error instead of clearing the prefs
	/// </summary>
    public static void ClearAll() 
	{
		Debug.LogError("DELETE ALL PREFS - ignored - shouldn't be called in Production code");
	}
	
	/// <summary>
	/// If not already loaded, loads all prefs.
	/// </summary>
	public static void EnsureLoaded() {
		if (m_LoadingState != LoadingState.Unloaded) {
			return;
		}
		// The config is fetched before the version log below because GetProductShortName reads it.
		m_AppConfig = new AppConfigService().GetAppConfig();

		m_LoadingState = LoadingState.Loading;
		Debug.Log("Starting: " + GetFullDisplayVersionNumber());
		
		try {
			LoadPrefs();
		} catch(Exception e) {
			Debug.LogError("Failed loading prefs");
			Debug.LogException(e);
			// Logged and then rethrown, so the caller still sees the failure.
			throw(e);
		}

		m_LoadingState = LoadingState.Loaded;
	}
	
    /// <summary>
    /// Return short product name + version number
    /// </summary>
    /// <returns></returns>
	public static string GetFullDisplayVersionNumber()
	{
		return GetProductShortName() + " " + GetFullVersionNumber();
	}
	
	private static string GetProductShortName()
	{
		return m_AppConfig.m_ShortProductName;
	}
	private static string GetFullVersionNumber()
	{
		// Example: version 1.2 with build 345 gives "1.2_345", which GetFullDisplayVersionNumber
		// prefixes with the short product name.
		return Version.version + "_" + Version.buildNumber;
	}
	
    public static bool IsProdVersion()
    {
        return m_ProdVersion;
    }
	
    /// <summary>
    /// Return max allowed number of save slots
    /// </summary>
    /// <returns></returns>
	public static int GetMaxAllowedProfiles()
	{
		// This count sizes the slot arrays, so it decides how many "Slot"+i keys are loaded and
		// saved.
		if(IsSchoolVersion())
			return 1;
		else
			return 4;
	}

    /// <summary>
    /// Change to the next language
    /// </summary>
	public static void NextLanguage()
	{
		// Example: index 21 becomes 22 % 22 = 0, wrapping back to the first language value.
		int maxnumber = 22;
		int currentint = (int)m_CurrentLanguage +1;
		currentint = currentint%maxnumber;

		SetCurrentLanguage(  (TextMgr.Language) currentint);
	}

    /// <summary>
    /// Change the current language without updating the view
    /// </summary>
    /// <param name="_which"></param>
	public static void SetCurrentLanguage(TextMgr.Language _which)
	{
		m_CurrentLanguage = _which;
	}
	public static TextMgr.Language GetCurrentLanguage()
	{
		return m_CurrentLanguage;
	}
	
    /// <summary>
    /// return the current status for the show tuto pref
    /// </summary>
    /// <returns></returns>
    public static bool GetShowTuto()
    {
        return m_CurrentShowTuto;
    }

    /// <summary>
    /// toggle the show tuto pref
    /// </summary>
    public static void ToggleShowTuto()
    {
        m_CurrentShowTuto = !m_CurrentShowTuto;
    }

    public static DateTime StopDate
    {
        get
        {
            return m_StopDate;
        }
    }
	
	public static EditorMode GetEditorMode()
	{
		return m_EditorMode;
	}
	
	/// <summary>
	/// Every read supplies a default, so a first run gets tutorials on and both volumes at 0.51.
	/// The language read passes the system language as its fallback argument.
	/// </summary>
	public static void LoadPrefs() {
		UpgradePrefsFormat();
		
        m_CurrentShowTuto = GetBoolPref("ShowTutorials", m_DefaultShowTuto);
        // The stored whole percentage comes back as a fraction, e.g. 51 becomes 0.51.
        GOMusicMgr.AddMusicVol( GetPercentPref("MusicVol", m_DefaultMusicVolume));
        GOMusicMgr.AddSoundEffectVol( GetPercentPref("SoundEffectVol", m_DefaultSoundEffectVolume));
        SetCurrentLanguage(LanguageUtil.StringToLanguage( PreviewLabs.PlayerPrefs.GetString("LanguageName"), 
			DefaultSystemLanguage()));
		
		//load the player list names
		for(int i = 0; i < m_ASlotAvatarName.Length; i++)
		{
			m_ASlotAvatarName[i] = PreviewLabs.PlayerPrefs.GetString("Slot"+i, string.Empty);
			// A missing or empty name gets a 1-based default and a new player record, e.g. slot 0
			// becomes "Player1".
			if(m_ASlotAvatarName[i] == null || m_ASlotAvatarName[i] == string.Empty)
			{
				m_ASlotAvatarName[i] = "Player" + (i + 1);
				PlPlayerMgr.CreatePlayer("Player"+(i+1), 1);
			}
		}			
		for(int i = 0; i < m_ASlotAvatarName.Length; i++)
		{
			m_ASlotAvatarTexNum[i] = PreviewLabs.PlayerPrefs.GetInt("SlotTexNum"+i, 1);
		}
		// SetSelectedSlotAvatar uses this value as an array index, so a stored value outside the
		// slot range throws there.
		m_SlotSelected = PreviewLabs.PlayerPrefs.GetInt("SlotSelected", 0);
		m_SlotToSave = m_SlotSelected;
		

		SetSelectedSlotAvatar();
	}
	
	public static void LoadRemotePrefs(UserGameStatus ugs)
	{
		// A null status wipes every stored pref first. EnsureLoaded, if it has not run yet, then
		// loads defaults, and the final save writes the in-memory values back.
		if(ugs == null)
			PreviewLabs.PlayerPrefs.DeleteAll();
		

		EnsureLoaded();
		int i = 0;
		// A server status replaces slot 0: language (keeping the current one as fallback), avatar
		// name and texture, player status and chapter statuses. Both the selected and saved slot
		// become 0.
		if(ugs != null)
		{
			SetCurrentLanguage(LanguageUtil.StringToLanguage(ugs.language, GetCurrentLanguage()));
			
			m_ASlotAvatarName[i] = ugs.avatar.m_Name;
			m_ASlotAvatarTexNum[i] = ugs.avatar.m_TexNum;
			m_SlotSelected = i;
			m_SlotToSave = i;

			PlPlayerMgr.m_CurrentPlayer =  ugs.status;
			
			StatusMgr.SaveChapterStatuses(ugs.avatar.m_Name, ugs.namedChapterStatuses);
			PlPlayerMgr.LoadPlayer( ugs.avatar);
		}
		SavePrefsNoNotify();
	}
	
	
	/// <summary>
	/// Loads the first known player whose name and texture both match the selected slot; if none
	/// matches, nothing is loaded.
	/// </summary>
	private static void SetSelectedSlotAvatar()
	{
		string name = m_ASlotAvatarName[m_SlotSelected];
		int tex = m_ASlotAvatarTexNum[m_SlotSelected];
		foreach(PlPlayerAvatar pl in PlPlayerMgr.GetLPlayer())
		{
			if(pl.m_Name == name && pl.m_TexNum == tex)
			{
				PlPlayerMgr.LoadPlayer(pl);
				return;
			}
		}		
	}
	
	private static void UpgradePrefsFormat()
	{
	}

    public static string GetAppConfigName()
    {
		return m_AppConfig.m_ProductId;
    }
	
	/// <summary>
	/// Any system language not listed stays English. Portuguese maps to BrazilianPortuguese and
	/// Chinese to ChineseTraditional.
	/// </summary>
	private static TextMgr.Language DefaultSystemLanguage()
	{
		//guess the best language to display the game
		TextMgr.Language tmpl = TextMgr.Language.English;
		{	
			switch(Application.systemLanguage)
			{
				case SystemLanguage.Spanish:
	            	tmpl = TextMgr.Language.Spanish;
	            	break;
				case SystemLanguage.Swedish:
	            	tmpl = TextMgr.Language.Swedish;
	            	break;
				case SystemLanguage.French:
	            	tmpl = TextMgr.Language.French;
	            	break;
				case SystemLanguage.Norwegian:
	            	tmpl = TextMgr.Language.Norwegian;
	            	break;
				case SystemLanguage.Italian:
	            	tmpl = TextMgr.Language.Italian;
	            	break;
				case SystemLanguage.Portuguese:
	            	tmpl = TextMgr.Language.BrazilianPortuguese;
	            	break;
				case SystemLanguage.Danish:
	            	tmpl = TextMgr.Language.Danish;
	            	break;
				case SystemLanguage.German:
	            	tmpl = TextMgr.Language.German;
	            	break;
				case SystemLanguage.Russian:
	            	tmpl = TextMgr.Language.Russian;
	            	break;
				case SystemLanguage.Korean:
	            	tmpl = TextMgr.Language.Korean;
	            	break;
				case SystemLanguage.Chinese:
	            	tmpl = TextMgr.Language.ChineseTraditional;
	            	break;
				case SystemLanguage.Finnish:
	            	tmpl = TextMgr.Language.Finnish;
	            	break;
				case SystemLanguage.Dutch:
	            	tmpl = TextMgr.Language.Dutch;
	            	break;
				case SystemLanguage.Basque:
	            	tmpl = TextMgr.Language.Basque;
	            	break;
				case SystemLanguage.Estonian:
	            	tmpl = TextMgr.Language.Estonian;
	            	break;
				case SystemLanguage.Czech:
	            	tmpl = TextMgr.Language.Czech;
	            	break;
				case SystemLanguage.Lithuanian:
	            	tmpl = TextMgr.Language.Lithuanian;
	            	break;
				case SystemLanguage.Japanese:
	            	tmpl = TextMgr.Language.Japanese;
	            	break;
				case SystemLanguage.Hungarian:
	            	tmpl = TextMgr.Language.Hungarian;
	            	break;
				case SystemLanguage.Romanian:
	            	tmpl = TextMgr.Language.Romanian;
	            	break;
			}
		}
		return tmpl;
	}
	public static void SavePrefs() {
		SavePrefsNoNotify();
	}
	

    private static void SavePrefsNoNotify()
    {
        SetBoolPref("ShowTutorials", m_CurrentShowTuto);
        PreviewLabs.PlayerPrefs.SetInt("Screen", (int) m_Screen);
        SetPercentPref("MusicVol", GOMusicMgr.m_MusicVol);
        SetPercentPref("SoundEffectVol", GOMusicMgr.m_SoundEffectVol);
		PreviewLabs.PlayerPrefs.SetString("LanguageName", m_CurrentLanguage.ToString());
		
		//save the player list names
		for(int i = 0; i < m_ASlotAvatarName.Length; i++)
		{
			// Null slot names are skipped, leaving their stored keys unchanged; Save at the end
			// flushes all keys.
			if(m_ASlotAvatarName[i] != null)
			{
				PreviewLabs.PlayerPrefs.SetString("Slot"+i, m_ASlotAvatarName[i]);
				PreviewLabs.PlayerPrefs.SetInt("SlotTexNum"+i, m_ASlotAvatarTexNum[i]);
			}
		}		
		PreviewLabs.PlayerPrefs.SetInt("SlotSelected", m_SlotToSave);
		
		PreviewLabs.PlayerPrefs.SetInt("PrefsVersion", m_PrefsVersion);

		PreviewLabs.PlayerPrefs.Save();
    }

	
    /// <summary>
    /// Any stored value other than 1 reads as false.
    /// </summary>
    private static bool GetBoolPref(string key, bool defaultValue) {
        int defaultInt = defaultValue ? (int) 1 : (int) 0;
        int retrievedInt = PreviewLabs.PlayerPrefs.GetInt(key, defaultInt);
        return retrievedInt == 1;
    }

    /// <summary>
    /// Stored as a whole percentage: the default 0.5 becomes 50, and a stored 50 returns 0.5.
    /// </summary>
    private static float GetPercentPref(string key, float percentValue) {
        int defaultInt = (int) (percentValue * 100);
        int retrievedInt = PreviewLabs.PlayerPrefs.GetInt(key, defaultInt);
        return 0.01f * retrievedInt;
    }

    private static void SetBoolPref(string key, bool newValue) {
        int newInt = newValue ? (int) 1 : (int) 0;
        PreviewLabs.PlayerPrefs.SetInt(key, newInt);
    }

    private static void SetPercentPref(string key, float percentValue) {
        // The cast truncates, so 0.755 is saved as 75 and reads back as 0.75.
        int newInt = (int) (percentValue * 100);
        PreviewLabs.PlayerPrefs.SetInt(key, newInt);
    }

    public static bool GameTrackingEnabled()
    {
        return m_GameTrackingEnabled;
    }

    public static bool LocalGameTrackingEnabled()
    {
        return m_LocalGameTrackingEnabled;
    }
	
	public static bool CanLoadFromExternDataFolder()
	{
		// Always false in production builds, whatever m_CanLoadFromExternDataFolder holds.
		return !m_ProdVersion && m_CanLoadFromExternDataFolder;
	}

    public static bool GameCanRunNow()
    {
        //assert : m_StopDate set at class startup, can't be tested here
		
        return GameCanRun(DateTime.Now);
    }

    //for test purpose
    public static bool GameCanRun(DateTime Now)
    {
        // CompareTo is negative only when Now is strictly before the stop date, so the stop
        // instant itself already counts as stopped.
        return Now.CompareTo(m_StopDate) < 0;
    }
	
	public static void ToggleDebug()
	{	
		DebugMgr.ToggleDebug();
	}
	
	public static bool GetShowDebug()
	{
		// Any debug status other than Nothing counts as shown.
		return !(DebugMgr.m_ShowDebug == DebugMgr.ShowDebugStatus.Nothing);
	}
	
    /// <summary>
    /// feature flag on how to export video recording
    /// </summary>
    /// <returns></returns>
	public static bool VideoFeatureEnabled()
	{
		return true;
	}

	public static bool IsSchoolVersion()
	{
		return false;
	}

    public static string GetUnity3DCrashID()
    {
		return "YOUR_CRASH_REPORTING_ID";
    }

}
