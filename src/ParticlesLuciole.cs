using UnityEngine;

/// <summary>
/// Particles luciole.
/// </summary>
public class ParticlesLuciole : MonoBehaviour {

	/// <summary>
	/// The m_ P1.
	/// </summary>
	public ParticleSystem m_P1 = null;
	/// <summary>
	/// The m_ P2.
	/// </summary>
	public ParticleSystem m_P2 = null;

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
		// New start size, speed and alpha are rolled every frame so each emitted particle varies,
		// giving the flicker.
		m_P1.startSize  = Random.Range(0.45f,0.85f);
		m_P1.startSpeed = Random.Range(4f,   7);
		m_P1.GetComponent<Renderer>().material.SetFloat("_Alpha", Random.Range(0.25f,0.45f));

		
		m_P2.startSize  = Random.Range(0.45f,0.85f);
		m_P2.GetComponent<Renderer>().material.SetFloat("_Alpha", Random.Range(0.25f,0.45f));
		m_P2.startSpeed = Random.Range(4f,   7);
	}
}
