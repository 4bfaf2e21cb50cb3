/*
 * Moves this object by the camera's vertical movement divided by ParallaxCoeff each frame, taking
 * the first ChapterSelect target's position as the starting camera position.
 */
using UnityEngine;

public class ParallaxItem : MonoBehaviour {
	public float ParallaxCoeff;

	private Vector3 LastCamPosition = Vector3.zero;

	private Vector3 CurrentCamPosition = Vector3.zero;

	private Camera m_Cam;

	private void Start() {
		ChapterSelect chapterSelect = GameObject.Find("Tower").GetComponent<ChapterSelect>();
		LastCamPosition = chapterSelect.LTarget[0].transform.position;
		m_Cam = Camera.main;
	}

	private void Update() {
		CurrentCamPosition = m_Cam.transform.position;
		if (LastCamPosition == Vector3.zero) {
			LastCamPosition = CurrentCamPosition;
		}
		Vector3 camDelta = CurrentCamPosition - LastCamPosition;
		// Only vertical motion carries over; e.g. a coefficient of 4 and a camera rise of 2 move
		// the item 0.5.
		camDelta.x = 0f;
		camDelta.z = 0f;
		base.transform.position += new Vector3(camDelta.x / ParallaxCoeff, camDelta.y / ParallaxCoeff, camDelta.z / ParallaxCoeff);
		LastCamPosition = CurrentCamPosition;
	}
}
