using UnityEngine;

/// <summary>
/// GUI resize.
/// </summary>
public class GUIResize : MonoBehaviour {

    /// <summary>
    /// GUI side.
    /// </summary>
	public enum GUISide
    {
        LEFT,
        RIGHT
    }

	/// <summary>
	/// The m_ side.
	/// </summary>
    public GUISide m_Side;

	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start( ) { }

	/// <summary>
	/// Init this instance.
	/// </summary>
    public void Init()
    {
        // Scale and offset derive from the texture size, e.g. a 100x97.5 texture gives scale 10 by
        // 10.
        Vector3 v = new Vector3(1,1,1);
        v.x = transform.GetComponent<Renderer>().material.mainTexture.width/10f;
        v.z = transform.GetComponent<Renderer>().material.mainTexture.height/9.75f;
        
        // Offsets by half the texture so one corner sits at the anchor; the right side mirrors x.
        Vector3 p = new Vector3(1,1,-25);
        p.y = transform.GetComponent<Renderer>().material.mainTexture.height/2f;
        p.x = transform.GetComponent<Renderer>().material.mainTexture.width/2f;
        
        if (m_Side == GUISide.RIGHT)
            p.x *= -1;
        
    
        transform.localScale = v;
        transform.localPosition = p;
    }

	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update () { }
}
