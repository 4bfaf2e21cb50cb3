/*
 * Appender that writes each log line to standard output.
 */
using System;

public class ConsoleAppender : Appender
{
    public void Log(string _Message)
    {
        Console.WriteLine(_Message);
    }
}
