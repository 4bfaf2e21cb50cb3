/*
 * Writes every statistics notification as one line of text to a logger and sends nothing anywhere
 * else. Each Notify method picks a format pattern and its arguments and hands them to Log. Log
 * fills in the pattern and writes the result at Debug level with a "STATS: " prefix.
 */
using UnityEngine;

public class DummyStatisticsService : StatisticService {

	protected Logger m_Logger = LogManager.getLogger(typeof(DummyStatisticsService), LogLevel.Error);

    public DummyStatisticsService()
    {
    }

    public void Init()
    {
        Log("Using Dummy Statistics Service");
    }

    public void NotifyGamePlay()
    {
        Log("PlayGame");
    }

    public void NotifyGameQuit()
    {
        Log("QuitGame");
	}

    public void NotifyCustomMetric(string _Metric, string _Group)
    {
        Log("{0} : {1}", _Group, _Metric);
    }

    /// <summary>
    /// The unique flag is ignored, so the output matches the two-argument overload.
    /// </summary>
    public void NotifyCustomMetric(string _Metric, string _Group, bool unique)
    {
        Log("{0} : {1}", _Group, _Metric);
    }

    public void NotifyCustomMetricValue(string _Metric, string _Group, float _Value)
    {
        Log("{0} : {1} = {2}", _Group, _Metric, _Value);
    }
    public void NotifyBuyEvent(string currency, int amount, string itemId) 
    {
        Log("Achat {0} : {1} for {2}", currency, amount, itemId);
    }


    public void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique)
    {
        Log("{0} : {1}", _LevelId, _Metric);
	}

    public void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}

    public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
	}

    public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} = {2}", _LevelId, _Metric, _Value);
    }

    /// <summary>
    /// Formatting happens in two passes. Example: Log("{0} : {1}", "Option", "Quit") produces
    /// "Option : Quit". That string then becomes the argument of the logger's "STATS: {0}" pattern,
    /// so braces inside metric names are never read as placeholders.
    /// </summary>
    private void Log(string _Message, params object[] _Args)
    {
        string log = string.Format(_Message, _Args);
		m_Logger.Debug("STATS: {0}", log);
	}

}
