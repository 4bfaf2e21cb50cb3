/*
 * Formats messages with a timestamp, level and logger name and passes each line to its appender,
 * dropping messages below the configured level.
 */
using System;

public class Logger
{
    readonly Appender m_Appender;
    readonly String m_Name;

    LogLevel m_Level;

    internal Logger(String _Name, Appender _Appender, LogLevel _Level)
    {
        m_Name = _Name;
        m_Appender = _Appender;
        m_Level = _Level;
    }

    public void SetLevel(LogLevel _Level)
    {
        m_Level = _Level;
    }

    public void Debug(String _Format, params Object[] _Args)
    {
        // A message is written when the logger's level is at or below the message's level in
        // LogLevel's ordering.
        if (m_Level <= LogLevel.Debug)
        {
            Log("DEBUG", _Format, _Args);
        }
    }

    public void Info(String _Format, params Object[] _Args)
    {
        if (m_Level <= LogLevel.Info)
        {
            Log("INFO", _Format, _Args);
        }
    }

    public void Warn(String _Format, params Object[] _Args)
    {
        if (m_Level <= LogLevel.Warn)
        {
            Log("WARN", _Format, _Args);
        }
    }

    public void Error(String _Format, params Object[] _Args)
    {
        if (m_Level <= LogLevel.Error)
        {
            Log("ERROR", _Format, _Args);
        }
    }

    void Log(String _Level, String _Format, params Object[] _Args)
    {
        // String.Format applies to every message, so literal braces in _Format must be doubled.
        String message = String.Format(_Format, _Args);

        TimeTicker.Ticks t = TimeTicker.Now();

        String logLine = String.Format("{0}.{1}\t{2}:\t{3}: {4}", t.seconds, t.millis, _Level, m_Name, message);

        m_Appender.Log(logLine);
    }
}
