/*
 * Sends each exception handed over by CompositeErrorReporter to a crash-report URL read from the
 * app config, as a JSON POST. RegisterErrorReporter must run before any sends. Json and GameInfo
 * must also be set, since BuildPostData calls both. Clearing the URL in UnregisterErrorReporter
 * turns later sends into no-ops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace VALROVIA.CrashLog {
	internal class ErrorReporterRunner : MonoBehaviour {
		public VALROVIA.Persistence.ISerializor<string> Json;
		public IGameInfoService GameInfo;
		private string url;

		// The crash-report address comes from the app config; a blank one sends nothing.
		public void RegisterErrorReporter() {
			url = new VALROVIA.Store.AppConfigService().GetAppConfig().m_CrashReportURL;
		}
		
		public void UnregisterErrorReporter() {
			url = string.Empty;
		}

		/// <summary>
		/// The request is fire-and-forget: nothing keeps the WWW or reads its result.
		/// </summary>
		public void SendExceptionToVALROVIA(string condition, string stacktrace, LogType type) {
			if (string.IsNullOrEmpty(url)) {
				return;
			}
			// Passing post data makes this a POST.
			new WWW(url, System.Text.Encoding.UTF8.GetBytes(this.BuildPostData(condition, stacktrace, type)), new Dictionary<string, string> { { "Content-Type", "application/json" } });
		}

		/// <summary>
		/// Builds a flat map of game identity, device details, local time and the log entry, and
		/// serializes it with the injected Json serializer; the SystemInfo entry is a nested map.
		/// </summary>
		public string BuildPostData(string condition, string stacktrace, LogType type) {
			var data = new Dictionary<string, object>();
			data.Add("Game",       this.GameInfo.GetFullProductName());
			data.Add("Version",    this.GameInfo.GetFullVersionNumber());
			data.Add("UserID",     this.GameInfo.GetUserID());

			data.Add("SystemInfo", this.GetSysinfo());

			// DateTime.Now.ToString uses the device's local time zone and current culture, so the
			// format varies between devices.
			data.Add("Now",        DateTime.Now.ToString());
			// Seconds since the app started, unaffected by Time.timeScale.
			data.Add("realtimeSinceStartup", Time.realtimeSinceStartup.ToString());

			data.Add("Condition",  condition);
			data.Add("StackTrace", stacktrace);

			return this.Json.Serialize(data);
		}

		/// <summary>
		/// The map mixes strings, ints and bools, so the serializer must handle those value types;
		/// the device ID and model come from SystemInfoUtil rather than SystemInfo.
		/// </summary>
		private Dictionary<string, object> GetSysinfo() {
			var sysinfo = new Dictionary<string, object>() {
				{"operatingSystem"       , SystemInfo.operatingSystem},
				{"processorType"         , SystemInfo.processorType},
				{"processorCount"        , SystemInfo.processorCount},
				{"systemMemorySize"      , SystemInfo.systemMemorySize},
				{"graphicsMemorySize"    , SystemInfo.graphicsMemorySize},
				{"graphicsDeviceName"    , SystemInfo.graphicsDeviceName},
				{"graphicsDeviceVendor"  , SystemInfo.graphicsDeviceVendor},
				{"graphicsDeviceID"      , SystemInfo.graphicsDeviceID},
				{"graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID},
				{"graphicsDeviceVersion" , SystemInfo.graphicsDeviceVersion},
				{"graphicsShaderLevel"   , SystemInfo.graphicsShaderLevel},
				{"graphicsPixelFillrate" , SystemInfo.graphicsPixelFillrate},
				{"supportsShadows"       , SystemInfo.supportsShadows},
				{"supportsRenderTextures", SystemInfo.supportsRenderTextures},
				{"supportsImageEffects"  , SystemInfo.supportsImageEffects},
				{"supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount},
				{"deviceUniqueIdentifier", SystemInfoUtil.GetDeviceUniqueIdentifier()},
				{"deviceModel", SystemInfoUtil.GetDeviceModel()},
				{"deviceType", SystemInfo.deviceType.ToString()},
				{"supportsAccelerometer", SystemInfo.supportsAccelerometer},
				{"supportsGyroscope", SystemInfo.supportsGyroscope},
				{"supportsLocationService", SystemInfo.supportsLocationService},
				{"supportsVibration", SystemInfo.supportsVibration},
			};
			return sysinfo;
		}
	}
}
