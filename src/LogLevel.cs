/// <summary>
/// Ordered from Debug up to Error: Logger writes a line only when its level is at or below the
/// line's level.
/// </summary>
public enum LogLevel
{
    Debug,
    Info,
    Warn,
    Error,
    // Second name for Warn, used by LocalFileStatisticsService.
    Warning = Warn
}
