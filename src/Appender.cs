/// <summary>
/// Receives one fully formatted log line from a Logger.
/// </summary>
public interface Appender
{
    void Log(string _Message);
}
