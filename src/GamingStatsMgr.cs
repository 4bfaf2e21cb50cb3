using UnityEngine;
using System;

/// <summary>
/// Handles the gaming statistics aggregation.
/// The current aggregation service is GameAnalytics; a dummy logging service can be enabled in the editor.
/// 
/// In order to enable or disable a service, modify method InstantiateStatisticsService.
/// Each service has its own class that extends the class StatisticService
/// </summary>
public class GamingStatsMgr : MonoBehaviour {

	/// <summary>
	/// Only one instance, created through GetInstance; it lives on a GameObject that survives scene
	/// loads.
	/// </summary>
	private static GamingStatsMgr m_Instance = null;
	private LvInst m_CurrentLevel;

	private StatisticService m_StatisticsService;
	static bool m_ShowDummyAnalytics = false;

	/**
	 * This class is supposed to be a singleton.
	 * Otherwise, clients initializing this class would be responsible for 
	 * calling the Init function.	
	 */
	private GamingStatsMgr() {
	}

    /// <summary>
    /// Really instantiate the gaming stats manager.
    /// 
    /// </summary>
    private static void Instantiate() {
		GameObject go = new GameObject("gamingStatsMgr");
		DontDestroyOnLoad(go);
        m_Instance = (GamingStatsMgr)go.AddComponent<GamingStatsMgr>();
		// The service must exist before Init, because Init of a service may call back into
		// GetInstance, which returns the instance already set above.
		m_Instance.m_StatisticsService = InstantiateStatisticsService();
		m_Instance.m_StatisticsService.Init();
	}
	
	private static StatisticService InstantiateStatisticsService(){
		CompositeStatisticsService compositeService = new CompositeStatisticsService();

        // Tracking preference is read only once, at creation; changing it later has no effect
        // until the next run.
        if (PrefMgr.GameTrackingEnabled())
        {
            GAStatisticsService gaService = new GAStatisticsService();
            compositeService.AddStatisticsService(gaService);
        }

        // Dummy logging needs both the editor and the static flag switched on.
        if (Application.isEditor && m_ShowDummyAnalytics)
        {
            compositeService.AddStatisticsService(new DummyStatisticsService());
        }
			
		return compositeService;
	}

    /// <summary>
    /// Gets the singleton instance.
    /// It should never return null and always be a valid pointer.
    /// 
    /// </summary>
    /// <returns>
    /// Gaming stats manager.
    /// </returns>
    public static GamingStatsMgr GetInstance() {
        if (m_Instance == null){
			Instantiate();
        }
        return m_Instance;
    }

    /// <summary>
    /// METRIC - Notifies that the game was played by user for the first time.
    /// Supported services are : GAService
    /// </summary>
    public void NotifyGamePlay() {
		m_StatisticsService.NotifyGamePlay();
        // Tag becomes "Language" plus the current language, e.g. "LanguageFR".
        NotifySelectedOption("Language" + PrefMgr.GetCurrentLanguage(), true);
        LogCustom(""+PrefMgr.GetFullDisplayVersionNumber(), "System.Version", true);
        LogCustom(SystemInfo.deviceModel, "System.Device", true);
    }

    /// <summary>
    /// METRIC - Notifies that the user is quitting the game.
    /// Supported services are : GAService
    /// </summary>
    public void NotifyGameQuit() {
        // The quit option is logged before the service's quit so file-based services can still
        // write it out.
        NotifySelectedOption("Quit", true);
        m_StatisticsService.NotifyGameQuit();
    }

    /// <summary>
    /// EVENT - Notifies that the level started.
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelStart(LvInst _level) {
        // The stored level is not read by the metric; the level id comes from ChapterMgr's current
        // level.
        this.m_CurrentLevel = _level;
		CustomLevelMetric("Start");
	}

    /// <summary>
    /// EVENT - Notifies that the user display the help of the current window
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelHelp() {
        LogLevelHelpCounter("Help");		
    }

    /// <summary>
    /// EVENT - Notifies that the user reset the level
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelReset(LvInst _Result) {
		LogLevelHelpCounter("Reset");
	}

    /// <summary>
    /// METRIC - Notifies that the user selected the menu option _OptionName
    /// Supported services are : GAService
    /// </summary>
    public void NotifySelectedOption(string _OptionName, bool unique) {
        LogCustom(_OptionName, "Option", unique);
    }

    /// <summary>
    /// METRIC - Notifies that the user selected the menu option _OptionName
    /// Supported services are : GAService
    /// </summary>
    public void NotifySelectedOption(string _OptionName) {
        NotifySelectedOption(_OptionName, true);
    }

    /// <summary>
    /// SOCIAL - Notifies that the user quit the level
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelQuit() {
		CustomLevelMetric("Quit");
	}

    /// <summary>
    /// SOCIAL - Notifies that the user used undo
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelUndo() {
		CustomLevelMetric("Undo");
	}

    /// <summary>
    /// EVENT - Notifies that the level is finished
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLevelEnd(LevelStatus _Result) {
        LogLevelHelpCounter("LevelFinish");
	}

    /// <summary>
    /// EVENT - Notifies that the basic diploma has been unlocked
    /// </summary>
    public void NotifyBasicDiplomaUnlocked() {
        this.LogSocial("Certificate", "BasicUnlocked");
    }

    /// <summary>
    /// EVENT - Notifies that the master diploma has been unlocked
    /// </summary>
    public void NotifyMasterDiplomaUnlocked() {
        this.LogSocial("Certificate", "MasterUnlocked");
    }


	private void LogSocialRateApp(string _ChapterId, string _Name){
		LogSocial("RateApp:" + _ChapterId, _Name);
	}

	private void LogSocialRateAppValue(string _ChapterId, string _Name, float _Value){
		LogSocialValue("RateApp:" + _ChapterId, _Name, _Value);
	}
	
	private void LogSocial(string _Category, string _Name) {
		// Null group sends through the design path, so the GameAnalytics event name is the full
		// "Social:Category:Name" string.
		m_StatisticsService.NotifyCustomMetric("Social:" + _Category + ":" + _Name, null);		
	}
	
	private void LogSocialValue(string _Category, string _Name, float _Value) {
		m_StatisticsService.NotifyCustomMetricValue("Social:" + _Category + ":" + _Name, "Design", _Value);
	}

    /// <summary>
    /// SOCIAL - Notifies that a local notification has been scheduled
    /// Supported services are : GAService
    /// </summary>
    public void NotifyLocalNotification(string _Name)
    {
        LogNotification("Local", _Name);
    }

    /// <summary>
    /// SOCIAL - Notifies that a push notification has been received
    /// Supported services are : GAService
    /// </summary>
    public void NotifyPushNotification(string _Name)
    {
        LogNotification("Push", _Name);
    }

    private void LogNotification(string _Category, string _Name)
    {
        m_StatisticsService.NotifyCustomMetric("Notif:" + _Category + ":" + _Name, null);
    }

    private void LogNotificationValue(string _Category, string _Name, float _Value)
    {
        m_StatisticsService.NotifyCustomMetricValue("Notif:" + _Category + ":" + _Name, "Design", _Value);
    }

    /// <summary>
    /// SOCIAL - Notifies that the diploma request button was pressed
    /// Supported services are : GAService
    /// </summary>
    public void NotifyDiplomaRequestPressed(bool _IsMasterDiploma)
    {
        string diplomaTag = (_IsMasterDiploma ? "Master" : "Basic");
        // The tag becomes part of the category, giving e.g.
        // "Social:Certificate:Master:RequestPressed".
        this.LogSocial("Certificate:" + diplomaTag, "RequestPressed");
    }

    /// <summary>
    /// SOCIAL - Notifies that the diploma age gate was validated
    /// Supported services are : GAService
    /// </summary>
    public void NotifyDiplomaAgeGateValidation(bool _IsMasterDiploma)
    {
        string diplomaTag = (_IsMasterDiploma ? "Master" : "Basic");
        this.LogSocial("Certificate:" + diplomaTag, "AgeGateValidation");
    }

    /// <summary>
    /// SOCIAL - Notifies that a diploma request form was sent
    /// Supported services are : GAService
    /// </summary>
    public void NotifyDiplomaFormSent(bool _IsMasterDiploma)
    {
        string diplomaTag = (_IsMasterDiploma ? "Master" : "Basic");
        this.LogSocial("Certificate:" + diplomaTag, "FormSent");
    }

	private void LogLevelCounter(string _Name, string _LevelId, bool unique) {
        m_StatisticsService.NotifyLevelCounterMetric(_Name, _LevelId, unique);
	}

	private void LogLevelHelpCounter(string _Action) {
		LogLevelCounter(_Action, GetLevelId(), true);
	}

    /// <summary>
    /// Returns an empty string unless book, chapter and level are all set, which gives names like
    /// "Level::Start".
    /// </summary>
    private string GetLevelId()
    {
        if (ChapterMgr.m_Inst.m_CurrentBook == null || ChapterMgr.m_Inst.m_CurrentChapter == null || ChapterMgr.m_Inst.m_CurrentLevel == null)
            return string.Empty;

        // Example: "Book1 : Ch2 : L3"; the spaces around each colon stay in the event name.
        return ChapterMgr.m_Inst.m_CurrentBook.m_BookName + " : " +
            ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName + " : " +
            ChapterMgr.m_Inst.m_CurrentLevel.m_Name;
    }

    private void LogCustom(string _Name, string _Group) {
		m_StatisticsService.NotifyCustomMetric(_Name, _Group);
	}
    public void LogBuyEvent(string currency, int amount, string itemId) {
		m_StatisticsService.NotifyBuyEvent(currency, amount, itemId);
	}
    private void LogCustom(string _Name, string _Group, bool unique) {
        m_StatisticsService.NotifyCustomMetric(_Name, _Group, unique);
    }

	private void LogCustomValue(string _Name, string _Group, float _Value) {
		m_StatisticsService.NotifyCustomMetricValue(_Name, _Group, _Value);
	}
	
	private void LogLevelAverage(string _Name, int _Value, string _LevelId, bool unique) {
        m_StatisticsService.NotifyLevelAverageMetric(_Name, _LevelId, _Value , unique);
	}

    private void LogLevelAverageAndRanged(string _Name, int _Value, string _LevelId, bool unique) {
        m_StatisticsService.NotifyLevelAverageAndRangedMetric(_Name, _LevelId, _Value , unique);
    }

	public void LogLevelRange(string _Name, int _Value, string _LevelId, bool unique) {
        m_StatisticsService.NotifyLevelRangedMetric(_Name, _LevelId, _Value, unique);
    }

	private void CustomLevelMetric(string _Metric){
		// Example: "Level:Book1 : Ch2 : L3:Start"; the colons inside the id add more levels to the
		// event name.
		m_StatisticsService.NotifyCustomMetric("Level:" + GetLevelId() + ":" + _Metric, null);
	}
	
	private void LogLevelCounter(string _Action, bool unique) {
		LogLevelCounter(_Action, GetLevelId(), unique);
	}
}
