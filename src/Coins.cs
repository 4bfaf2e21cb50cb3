using UnityEngine;

/// <summary>
/// Coins.
/// </summary>
public class Coins : MonoBehaviour  
{
    #region Sprite sheet
    int    m_Index        = 0;
    float  m_StartTime    = 0;
	/// <summary>
	/// The m_ frame duration.
	/// </summary>
    public float m_FrameDuration = 0.02f;
    #endregion
   
   #region Unity functions
    /// <summary>
    /// The base material is loaded once and shared; each coin gets its own copy so offsets do not
    /// affect other coins.
    /// </summary>
    static Material m_Mat = null;

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
	{
		if (m_Mat == null)
			m_Mat = (Material)Resources.Load("Images/Materials/SpritesheetPiece");

        GetComponent<Renderer>().material = Instantiate(m_Mat) as Material;
		// One frame spans 1/13 of the sheet width, matching 13 frames of 32 pixels in 416.
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.07692308f,1f);
        
        SelectIndex(m_Index);
        
        m_StartTime = Time.time;
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start( ) { }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
	{
      // Frame follows elapsed time, not frame count: at 0.02 s per frame the 13-frame loop lasts
      // 0.26 s.
      m_Index = (int)((Time.time - m_StartTime)/m_FrameDuration);
      m_Index = m_Index % 13;
		SelectIndex(m_Index);        
    }

	/// <summary>
	/// Fixeds the update.
	/// </summary>
    void FixedUpdate( ) { }

	/// <summary>
	/// Selects the index.
	/// </summary>
	/// <param name="_index">_index.</param>
    void SelectIndex(int _index)
    {
		float x = ((float)_index*32)/416f;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x,0);
    }
   #endregion

}
