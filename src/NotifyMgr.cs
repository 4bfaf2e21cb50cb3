/*
 * Shared single instance holding a callback for saved preferences; OnAfterSavePrefs logs the path
 * and forwards it only if a listener is subscribed.
 */
using UnityEngine;

public class NotifyMgr {
	public delegate void AfterSavePrefsListener(string _Path);
	public AfterSavePrefsListener AfterSavePrefs;

	public static NotifyMgr Instance = new NotifyMgr();

	public void OnAfterSavePrefs(string _Path)
	{
		if(AfterSavePrefs != null)
		{
			Debug.Log("Saved: " + _Path);
			AfterSavePrefs(_Path);
		}
	}
}
