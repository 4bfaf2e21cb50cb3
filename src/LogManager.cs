/*
 * Hands out named loggers, all sharing one of two static appenders, with Error as the default
 * level.
 */
using System;


public class LogManager
{
    #region private members

    public static Boolean UnityLogging = true;

    private static Appender Unity = new UnityAppender();
    private static Appender Console = new ConsoleAppender();

    #endregion

    public static Logger getLogger(Type _Class, LogLevel _Level = LogLevel.Error)
    {
        return new Logger(_Class.Name, GetAppender(), _Level);
    }

    public static Logger getLogger(String _Name, LogLevel _Level = LogLevel.Error)
    {
        return new Logger(_Name, GetAppender(), _Level);
    }

    private static Appender GetAppender()
    {
        // The choice is made when a logger is created, so changing UnityLogging afterwards does
        // not affect loggers already handed out.
        if (UnityLogging)
        {
            return Unity;
        }
        else
        {
            return Console;
        }
    }
}
