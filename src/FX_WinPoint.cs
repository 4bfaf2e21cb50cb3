/*
 * Floating score text: over 2 seconds it fades out and rises 3 units from its spawn position, then
 * destroys itself.
 */
using System;
using UnityEngine;

public class FX_WinPoint : MonoBehaviour {
	private float TimeStart;

	private float Duration = 2f;

	private Vector3 PositionStart;

	private void Start() {
		PositionStart = base.transform.position;
		TimeStart = Time.time;
	}

	private void Update() {
		// progress goes from 0 at spawn to 1 after 2 seconds.
		float progress = Time.time - TimeStart;
		progress /= Duration;
		base.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1f - progress);
		base.transform.position = PositionStart + new Vector3(0f, progress * 3f, 0f);
		// Destroyed only once progress passes 1, so alpha is already at or below zero.
		if (progress > 1f) {
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
