// https://docs.unity3d.com/Manual/CrashReports.html

using UnityEngine;
using System;

namespace UnityEngine.CrashLog
{
/// Custom sample of a CrashReporting script.
/// 
/// !Note this is a custom reporter and fully controls what data is collected.
///
/// Usage:
///  - call CrashReporting.Init()
///  - call CrashReporting.SetUserId();
public static class CrashReporting
{
	static GameObject LoggingCoroutineObject;
	static LoggingCoroutineRunner Runner;

	/// <summary>
	/// Determines whether this instance is initialized.
	/// </summary>
	public static bool IsInitialized()
	{
		return Runner != null;
	}

	/// <summary>
	/// Sets the user identifier for identifying user in the logs
	/// </summary>
	public static void SetUserId(string UserId)
    {
        // Before Init there is no runner, so the ID is dropped and an error is logged instead.
        if (IsInitialized())
        {
            Runner.UserId = UserId;
        }
        else
        {
            Debug.LogError("Couldn't set UserID as CrashReporting isn't initialized");
        }
    }

    /// <summary>
    /// Initialize a project for remote logging.
    /// This registers a log callback to send any errors off to the server.
    /// </summary>
    /// <param name="projectId">The id of the project</param>
    /// <param name="version">The version to identify release</param>
    /// <param name="userId">userId Optional: If you have a user login system, it's best to keep track of the user</param>
    public static void Init(string projectId, string version = "", string userId = "")
    {
        // A second Init is refused and logged; only the first projectId, version and userId apply.
        if (LoggingCoroutineObject != null)
        {
            Debug.LogError("Already initialized remote logging.");
            return;
        }
        Debug.Log("Initializing Unity crash reporter.");
        LoggingCoroutineObject = new GameObject("LoggingCoroutineRunner", new [] { typeof(LoggingCoroutineRunner) });
        // Hidden and unsaved, the runner stays out of the hierarchy and survives scene loads.
        LoggingCoroutineObject.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;

        Runner = LoggingCoroutineObject.GetComponent<LoggingCoroutineRunner>();
        Runner.ProjectId = projectId;
		Runner.UserId    = userId;
        Runner.Version   = version;
		// Every log message goes to PostLog, which keeps only exceptions.
		Application.logMessageReceived += Runner.PostLog;
	}
}
}
