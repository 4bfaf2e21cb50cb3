using System.Collections;
using UnityEngine;

/// <summary>
/// Memory monitor, attach this script to a GUIText object and it'll display
/// a memory readout with the current time every few frames.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class MemoryMonitor : MonoBehaviour
{
	public float frequency = 0.5f;
	public int FramesPerSec { get; protected set; }

	void Start()
	{
		// In production the coroutine never starts, so the text is never updated.
		if (!PrefMgr.m_ProdVersion)
		{
			StartCoroutine(DumpMemory());
		}
	}

	IEnumerator DumpMemory()
	{
		for (; ; )
		{

			yield return new WaitForSeconds(frequency);

			// Display it

			string txt = string.Empty;

			// Only the trailing Time.time changes between updates.
			txt = "MEM: " + "1000000" + "/" + "FAKE" + "/" + Time.time;
			// RequireComponent ensures that a GUIText exists on this object.
			GetComponent<GUIText>().text = txt;

		}
	}
}
