// https://docs.unity3d.com/Manual/CrashReports.html
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.CrashLog {
	/// <summary>
	/// Hidden component created by CrashReporting.Init, which fills ProjectId, UserId and Version
	/// and subscribes PostLog to Unity's log stream; each exception becomes a JSON POST.
	/// </summary>
	internal class LoggingCoroutineRunner : MonoBehaviour {
		
		const string url = "https://perf-events.cloud.unity3d.com/api/projects/{0}/crash_log";

		/// <summary>
		/// After 100 posts, messages reaches this cap and later exceptions are dropped.
		/// </summary>
		const int maxMessages = 100;
		int messages;
		/// <summary>
		/// Numbers the reports 1, 2, 3 in the counter field.
		/// </summary>
		int Counter;

		string m_DeviceType       = string.Empty;
		string m_OperatingSystem  = string.Empty;
		string m_DeviceModel      = string.Empty;
		string m_GfxDeviceId      = string.Empty;
		
		public string ProjectId   = string.Empty;
		public string UserId      = string.Empty;
		public string Version     = string.Empty;

		WWW LoggingWWW;

		VALROVIA.Persistence.ISerializor<string> Json = new VALROVIA.Persistence.JsonSerializor();

		/// <summary>
		/// Device details are read once, when the component is added, and reused for every report.
		/// </summary>
		void Awake() {
			m_DeviceType      = SystemInfo.deviceType.ToString();
			m_OperatingSystem = SystemInfo.operatingSystem;
			m_DeviceModel     = SystemInfo.deviceModel;
			m_GfxDeviceId     = SystemInfo.graphicsDeviceID.ToString();
		}

		bool LoggingAllowed {
			get { return messages < maxMessages; }
		}

		public void PostLog(string message, string stackTrace, LogType logType) {

			if (logType == LogType.Exception && LoggingAllowed) {

				var Headers = new Dictionary<string, string>();
				Headers.Add("Content-Type", "application/json");

				Dictionary<string, object> POST               = new Dictionary<string, object>();

				POST.Add("user_id", this.UserId);
				POST.Add("message", message);
				POST.Add("stack_trace", stackTrace);
				POST.Add("log_level", logType.ToString());
				POST.Add("operating_system", m_OperatingSystem);
				POST.Add("device_model", m_DeviceModel);
				POST.Add("device_type", m_DeviceType);
				POST.Add("graphics_device", m_GfxDeviceId);
				POST.Add("version", this.Version);
				// The pre-increment inside the expression gives the first report "1";
				// concatenating with an empty string turns the int into text.
				POST.Add("counter", string.Empty + (this.Counter += 1));
				
				byte[] encodedPostData = Encoding.UTF8.GetBytes(Json.Serialize(POST));
				
				// Passing a body makes the WWW a POST to the URL with ProjectId substituted for
				// {0}.
				LoggingWWW = new WWW(string.Format(url, this.ProjectId), encodedPostData, Headers);
				StartCoroutine(CheckForLoggingResponse());
				messages++;
			}
		}
		
		/// <summary>
		/// Waits for the request held in LoggingWWW to finish, then logs its error field.
		/// </summary>
		IEnumerator CheckForLoggingResponse() {
			yield return LoggingWWW;
			if (LoggingWWW.isDone) {
				Debug.Log(LoggingWWW.error);
			}
		}
	}
}
