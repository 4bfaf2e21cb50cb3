/*
 * Turns statistics notifications into GameAnalytics SDK events. Play, quit, custom and level
 * metrics become design events, purchases become business events, and progression events are built
 * from colon-separated metric names. Only the two-argument NotifyCustomMetric,
 * NotifyCustomMetricValue, NotifyBuyEvent and SendEventProgression check m_SendGameAnalytics and
 * Application.isEditor. The other senders also fire inside the editor. NotifyLevelAverageMetric
 * sends nothing.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GAStatisticsService : StatisticService {

	private bool m_SendGameAnalytics = true;
	/// <summary>
	/// The separator used to cut a progression metric name into its hierarchy parts.
	/// </summary>
	private char[] splitChar = new char[] {':'};

	public GAStatisticsService() {
	}

	public bool IsSupported(){
		return true;
	}

	public void Init() {
	}

	public void NotifyGamePlay(){
		GameAnalyticsSDK.Events.GA_Design.NewEvent("GamePlay");
	}

	public void NotifyGameQuit() {
		GameAnalyticsSDK.Events.GA_Design.NewEvent("GameQuit");
	}

	public void NotifyCustomMetric(string _Metric, string _Group) {
		if(!m_SendGameAnalytics || Application.isEditor){
			return;
		}
		GameAnalyticsSDK.Events.GA_Design.NewEvent(_Metric);
	}
	
	public void NotifyCustomMetricValue(string _Metric, string _Group, float _Value) {
		if(!m_SendGameAnalytics || Application.isEditor){
			return;
		}		
		// The group selects the event kind. "Design" sends a valued design event, and the three
		// Progression groups send progression events. Any other group splits the name but sends
		// nothing.
		if(_Group == "Design"){
			GameAnalyticsSDK.Events.GA_Design.NewEvent(_Metric, _Value);			
		}else {
			// The count of 3 keeps everything after the second colon together: "A:B:C:D" gives
			// ["A","B","C:D"]. Empty parts are dropped, so "A::B" gives ["A","B"].
			string[] splitWords = _Metric.Split(splitChar,3, System.StringSplitOptions.RemoveEmptyEntries);
			if(_Group == "ProgressionStart") {
				SendEventProgression(GAProgressionStatus.Start, splitWords, _Value);
			}
			if(_Group == "ProgressionComplete") {
				SendEventProgression(GAProgressionStatus.Complete, splitWords, _Value);
			}

			if(_Group == "ProgressionFail") {
				SendEventProgression(GAProgressionStatus.Fail, splitWords, _Value);				
			}
		}
	}

    public void NotifyBuyEvent(string currency, int amount,string itemId) 
    {
		if(!m_SendGameAnalytics || Application.isEditor){
			return;
		}
        // The item type and cart type are fixed, so every purchase is reported as an in-app "Buy".
        string itemType = "Buy";
        string cartType = "InApp";
        GameAnalyticsSDK.Events.GA_Business.NewEvent(currency, amount, itemType, itemId, cartType);
    } 

	/// <summary>
	/// The unique flag is ignored. Level "L1" with metric "Help" sends the event "Level:L1:Help".
	/// </summary>
	public void NotifyLevelCounterMetric(string _Metric, string _Level, bool unique) {
		GameAnalyticsSDK.Events.GA_Design.NewEvent("Level:" + _Level + ":" + _Metric);
	}

	private void SendEventProgression(GAProgressionStatus _Status, string[] Words, float _Value)
	{
		if(!m_SendGameAnalytics || Application.isEditor){
			return;
		}

		// The number of name parts selects the overload. Zero parts, from an empty name or one
		// made only of colons, falls to default and sends nothing. The value is rounded to an int,
		// so 2.6 is sent as 3.
		switch(Words.Length) {
		case 1: GameAnalyticsSDK.Events.GA_Progression.NewEvent(_Status, Words[0], Mathf.RoundToInt(_Value)); break;
		case 2: GameAnalyticsSDK.Events.GA_Progression.NewEvent(_Status, Words[0], Words[1], Mathf.RoundToInt(_Value)); break;
		case 3: GameAnalyticsSDK.Events.GA_Progression.NewEvent(_Status, Words[0], Words[1], Words[2], Mathf.RoundToInt(_Value)); break;
		default: break; //not supported
		}
    }

	public void NotifyLevelAverageMetric(string _Metric, string _Level, int _Value, bool unique) {}

	/// <summary>
	/// Unlike the two-argument overload, this one puts the group into the event name and is not
	/// gated by the editor check.
	/// </summary>
	public void NotifyCustomMetric(string _Metric, string _Group, bool unique) {
		GameAnalyticsSDK.Events.GA_Design.NewEvent("Custom:" + _Group + ":" + _Metric);
	}

	public void NotifyLevelRangedMetric(string _Metric, string _Level, int _Value, bool unique) {
		GameAnalyticsSDK.Events.GA_Design.NewEvent("Level:" + _Level + ":" + _Metric, _Value);
	}
	
	public void NotifyLevelAverageAndRangedMetric(string _Metric, string _Level, int _Value, bool unique) {
		GameAnalyticsSDK.Events.GA_Design.NewEvent("Level:" + _Level + ":" + _Metric, _Value);
	}
}
