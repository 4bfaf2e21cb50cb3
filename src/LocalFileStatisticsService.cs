/*
 * Buffers one timestamped text line per notification in memory and appends the batch to
 * stats_log.txt under Application.persistentDataPath. Init starts a coroutine on the
 * GamingStatsMgr singleton that writes the buffer every 30 seconds, and NotifyGameQuit writes it
 * at once. Each Init call starts another loop. All list access goes through Log and
 * StoreQueuedMessages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocalFileStatisticsService : StatisticService {

	protected Logger m_Logger = LogManager.getLogger(typeof(LocalFileStatisticsService), LogLevel.Warning);

	/// <summary>
	/// Seconds between writes. The first write happens one interval after Init.
	/// </summary>
	private int m_RunIntervalSeconds = 30;
	private List<string> m_QueuedMessages = new List<string>();

    public LocalFileStatisticsService()
    {
    }

    public void Init()
    {
        m_Logger.Info("Using LocalFile Statistics Service");
        Log("----------------------------------------");
		
		// The loop is hosted by the manager's GameObject, so it runs only while that object is
		// active. GetInstance builds the manager if it does not exist yet.
		GamingStatsMgr.GetInstance ().StartCoroutine (TimerLoop ());
	}

	private IEnumerator TimerLoop()
	{			
		// Never exits by itself. It stops only when the host stops its coroutines or is destroyed.
		while(true){	
			yield return new WaitForSeconds(m_RunIntervalSeconds);
			StoreQueuedMessages();
		}
	}

	private void StoreQueuedMessages(){
		m_Logger.Info("Storing {0} messages", m_QueuedMessages.Count);
		FileUtil.AppendLinesToFile(m_QueuedMessages, Application.persistentDataPath + "/stats_log.txt", false);
		// Cleared after the write so the same lines are not appended twice. A flush with nothing
		// queued still calls the append.
		m_QueuedMessages.Clear();
	}

    public void NotifyGamePlay()
    {
        Log("PlayGame");
    }

    public void NotifyGameQuit()
    {
        Log("QuitGame");
		// Flushes at once so the last lines do not wait for the next timer tick.
		StoreQueuedMessages();
    }

    public void NotifyCustomMetric(string _Metric)
    {
        // The metric itself is the format string here, so it must not hold unmatched braces, or
        // string.Format throws FormatException.
        Log(_Metric);
    }

    public void NotifyCustomMetric(string _Metric, string _Group, bool unique)
    {
        Log("{0} : {1} {2}", _Group, _Metric, unique);
    }

    public void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique)
    {
        Log("{0} : {1} {2}", _LevelId, _Metric, unique);
	}

    public void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} {2} {3}", _LevelId, _Metric, _Value, unique);
	}

    public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} = {2} {3}", _LevelId, _Metric, _Value, unique);
	}

    public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
        Log("{0} : {1} {2} {3}", _LevelId, _Metric, _Value, unique);
    }

    public void NotifyCustomMetric(string _Metric, string _LevelId)
    {
        Log("{0} : {1}", _LevelId, _Metric);
    }

    public void NotifyCustomMetricValue(string _Metric, string _LevelId, float _value)
    {
        Log("{0} : {1} = {2}", _LevelId, _Metric, _value);
    }


    /// <summary>
    /// By position these parameters receive currency, amount and item id, so the line reads
    /// "&lt;itemId&gt; : &lt;currency&gt; = &lt;amount&gt;".
    /// </summary>
    public void NotifyBuyEvent(string _Metric, int _value, string _LevelId)
    {
        Log("{0} : {1} = {2}", _LevelId, _Metric, _value);
    }

    /// <summary>
    /// Fills in the pattern, then prefixes the result with TimeTicker's seconds and millis joined
    /// by a dot, for example "&lt;seconds&gt;.&lt;millis&gt;: PlayGame". The line is only queued;
    /// it reaches the file at the next flush.
    /// </summary>
    private void Log(string _Message, params object[] _Args)
    {
		string log = string.Format(_Message, _Args);
		TimeTicker.Ticks ticks = TimeTicker.Now();
		string logToFile = string.Format("{0}.{1}: {2}", ticks.seconds, ticks.millis, log);
        m_QueuedMessages.Add(logToFile);
    }

}
