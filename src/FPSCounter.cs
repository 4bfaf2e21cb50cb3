using System.Collections;
using UnityEngine;

/// <summary>
/// FPS counter, attach this script to a GUIText object and it'll display
/// the current device's framerate every few frames.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
	public float frequency = 0.5f;
	public int FramesPerSec { get; protected set; }

	void Start()
	{
		// In production the object is deactivated and the sampling coroutine never starts.
		if (PrefMgr.m_ProdVersion)
		{
			gameObject.SetActive(false);
			return;
		}
		StartCoroutine(FPS());
		// The label rect is taken from the screen height once at start.
		m_RLabel = new Rect(0, Screen.height - 50, 200, 80);
	}

	IEnumerator FPS()
	{
		for (; ; )
		{
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;

			// Frames divided by real elapsed time: for example, 30 frames over 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
		}
	}
	private Rect m_RLabel;
	private void OnGUI()
	{
		if (HpMgr.GetActive())
		{
			FontMgr.GUILabel(m_RLabel, FramesPerSec.ToString() + " fps", 1, TextAnchor.MiddleCenter);
		}
	}
}
