/// <summary>
/// One analytics back end; GamingStatsMgr talks to the chosen one through this interface.
/// </summary>
public interface StatisticService
{
    void Init();
    void NotifyGamePlay();
    void NotifyGameQuit();
    /// <summary>
    /// The two overloads differ only in the unique flag. Each implementation receives the flag
    /// exactly as the caller passes it.
    /// </summary>
    void NotifyCustomMetric(string _Metric, string _Group);
    void NotifyCustomMetric(string _Metric, string _Group, bool unique);
    void NotifyCustomMetricValue(string _Metric, string _Group, float _Value);
    /// <summary>
    /// A purchase: amount is an int count in the named currency, and itemId names the item bought.
    /// </summary>
    void NotifyBuyEvent(string currency, int amount, string itemId);
    void NotifyLevelCounterMetric(string _Metric, string _LevelId, bool unique);
    /// <summary>
    /// The level metric variants all take the same metric name, level id, int value and unique
    /// flag; only their names tell them apart.
    /// </summary>
    void NotifyLevelAverageMetric(string _Metric, string _LevelId, int _Value, bool unique);
    void NotifyLevelRangedMetric(string _Metric, string _LevelId, int _Value, bool unique);
    void NotifyLevelAverageAndRangedMetric(string _Metric, string _LevelId, int _Value, bool unique);
}
