using UnityEngine;


/// <summary>
/// Badge.
/// </summary>
public class Badge : MonoBehaviour
{
	/// <summary>
	/// The m_ badge ombre.
	/// </summary>
	public GameObject 	        m_BadgeOmbre    = null;
	/// <summary>
	/// The m_ badge back.
	/// </summary>
	public GameObject 	        m_BadgeBack     = null;
	/// <summary>
	/// The m_ badge fore.
	/// </summary>
	public GameObject           m_BadgeFore     = null;

    /// <summary>
    /// The badge info.
    /// </summary>
    public TutoBk.BadgeInfo m_BadgeInfo = null;

	/// <summary>
	/// Initializes a new instance of the <see cref="Badge"/> class.
	/// </summary>
    public Badge( ) { }


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start( )
    {
        // With no badge info the prefab keeps its default textures and shadow scale.
        if (m_BadgeInfo != null)
        {
            m_BadgeBack.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(m_BadgeInfo.GetFullPath());
            m_BadgeFore.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(m_BadgeInfo.m_BadgeTexPath);
            // Power badges get a larger shadow, scaled 2.5 on every axis.
            if (m_BadgeInfo.m_Category == TutoBk.BadgeInfo.Category.Power)
                m_BadgeOmbre.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        }
    }

}
