/*
 * Runs an action synchronously and reports its elapsed wall-clock time in whole milliseconds,
 * returned or logged.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class Diagnostic
{
	public static void LogTime(Action _action, string _logMessage)
	{
		UnityEngine.Debug.Log(_logMessage + " | Took :" + Diagnostic.Measure(_action));
	}

	public static long Measure(Action _action)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		_action();
		return stopWatch.ElapsedMilliseconds;
	}
}
