using UnityEngine;

/// <summary>
/// GUI anchor.
/// </summary>
public class GUIAnchor : MonoBehaviour {

	/// <summary>
	/// The m_ cam.
	/// </summary>
	public Camera   m_Cam               = null;
	/// <summary>
	/// The m_ viewport position.
	/// </summary>
	public Vector3  m_ViewportPosition  = Vector3.zero;

	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{

	}

	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		// Re-anchors every frame so the object follows the camera viewport; z is the distance in
		// front of the camera.
		transform.position = m_Cam.ViewportToWorldPoint(m_ViewportPosition);
	}
}
