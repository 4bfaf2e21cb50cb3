/*
 * Scrolls the material's main texture by time times speed on each axis, and can be paused or
 * resumed by a trigger.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {
	
	public float horizontalScrollSpeed = 0.25F;
	public float verticalScrollSpeed = 0.25F;
	bool scroll = true;

	public void FixedUpdate() {
		if (scroll)
		{
			float verticalOffset = Time.time * verticalScrollSpeed;
			float horizontalOffset = Time.time * horizontalScrollSpeed;
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(horizontalOffset, verticalOffset);
		}
	}

	public void DoActivateTrigger()
	{
		// The offset comes from absolute Time.time, so resuming jumps straight to the current
		// position.
		scroll = !scroll;
	}
}
