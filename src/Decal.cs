using UnityEngine;

public class Decal : MonoBehaviour {
    public GameObject m_Root;
    public Vector3 m_StartPos = Vector3.zero;
	// Use this for initialization
	void Start () {
        m_StartPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        // Moves at 1/2.5 of the root's height, giving a parallax effect: a root at y = 5 shifts
        // this object down by 2.
        transform.localPosition = m_StartPos - new Vector3(0,m_Root.transform.position.y / 2.5f,0);
	}
}
