/*
 * On Start, adds an ErrorReporterRunner to the same GameObject, hands it the static game-info and
 * serializer instances, and registers CaptureLog as Unity's log callback. Exceptions are then
 * forwarded to the runner, and they are skipped in the editor unless enabledInEditor is set. Both
 * static fields must be assigned before Start runs. OnDestroy clears the callback and the runner's
 * URL.
 */
using UnityEngine;
using System;

namespace VALROVIA.CrashLog {
	public class CompositeErrorReporter: MonoBehaviour {
		public static IGameInfoService GameInfoServiceInstance;
		public static VALROVIA.Persistence.ISerializor<string> SerializorInstance;

		private bool disabled = false;
		public bool enabledInEditor = false;
		private ErrorReporterRunner runner;

		void Start() {
			this.RegisterErrorReporter();
		}

		void OnDestroy() {
			if (disabled == false) {
				this.UnregisterErrorReporter();
			}
		}

		public void RegisterErrorReporter() {
			Debug.Log("Registering VALROVIA Composite ErrorReporter");
			runner = this.gameObject.AddComponent<ErrorReporterRunner>();
			runner.GameInfo = GameInfoServiceInstance;
			runner.Json = SerializorInstance;
			runner.RegisterErrorReporter();
			Application.RegisterLogCallback(new Application.LogCallback(CaptureLog));
		}
	

		
		public void UnregisterErrorReporter() {
			Application.RegisterLogCallback(null);
			runner.UnregisterErrorReporter();
		}

		void CaptureLog(string condition, string stacktrace, LogType type) {
			if (disabled) {
				return;
			}
			if (enabledInEditor == false && Application.isEditor) {			
				return;
			}
			
			if (type == LogType.Exception) {
				runner.SendExceptionToVALROVIA(condition, stacktrace, type);
			}
		}
	}
}
