/*
 * Sends each statistics notification on to every service in a list, so callers can hold one
 * service while several backends receive each event. Services are registered with
 * AddStatisticsService and then called in insertion order by Init and by each Notify method, with
 * the arguments passed through unchanged. With no registered services, every call does nothing.
 * The same service added twice receives each event twice. An exception from one service ends the
 * loop, so the services after it miss that event.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompositeStatisticsService : StatisticService {

	/// <summary>
	/// The targets, in registration order. The list is created here and never replaced, so it is
	/// never null.
	/// </summary>
	private List<StatisticService> m_Statistics = new List<StatisticService>();
    public CompositeStatisticsService()
    {
    }

	/// <summary>
	/// Init is not replayed for late additions, so register every service before calling Init.
	/// Adding from inside a child's callback changes the list while a foreach is running over it,
	/// and List then throws InvalidOperationException.
	/// </summary>
	public void AddStatisticsService(StatisticService ss){
		m_Statistics.Add(ss);
	}

    public void Init()
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.Init();
		}
    }

    public void NotifyGamePlay()
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyGamePlay();
		}
    }

    public void NotifyGameQuit()
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyGameQuit();
		}
    }

    public void NotifyCustomMetric(string _Metric, string _Group, bool unique)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyCustomMetric(_Metric, _Group, unique);
		}
    }
	
	/// <summary>
	/// Calls each child's own two-argument overload rather than the three-argument one, so each
	/// backend decides how to handle a metric that has no unique flag.
	/// </summary>
	public void NotifyCustomMetric(string _Metric, string _Group)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyCustomMetric(_Metric, _Group);
		}
    }

    public void NotifyCustomMetricValue(string _Metric, string _Group, float _Value)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyCustomMetricValue(_Metric, _Group, _Value);
		}
    }

    public void NotifyBuyEvent(string currency, int amount,string itemId) 
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyBuyEvent(currency, amount, itemId);
		}
    }

    public void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyLevelCounterMetric(_Metric, _LevelId, unique);
		}
	}

    public void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyLevelAverageMetric(_Metric, _LevelId, _Value, unique);
		}
	}

    public void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyLevelRangedMetric(_Metric, _LevelId, _Value, unique);
		}
	}

    public void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique)
    {
		foreach(StatisticService statisticService in m_Statistics){
			statisticService.NotifyLevelAverageAndRangedMetric(_Metric, _LevelId, _Value, unique);
		}
    }
}
