/*
 * Moves a cloud each frame: it drifts by Delta, or, once Dispersion is set, moves away from that
 * point.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour {
	public Vector3 Delta = Vector3.zero;

	public Vector3 Dispersion = Vector3.zero;

	private void Start() {
	}

	private void Update() {
		if (Dispersion == Vector3.zero) {
			Vector3 position = base.transform.position;
			position += 25f * Delta * Time.deltaTime;
			// Wraps rightward drift: x 201 gives 401 % 400 = 1, then -199.
			position.x = (position.x + 200f) % 400f - 200f;
			base.transform.position = position;
		} else {
			Vector3 position = base.transform.position;
			position -= (Dispersion - position).normalized * 0.1f * Time.deltaTime * 150f;
			base.transform.position = position;
		}
	}
}
