/*
 * Destroys its own GameObject after the attached ParticleSystem's emission has been off for more
 * than two seconds.
 */
using UnityEngine;

public class ParticleSelfDestruction : MonoBehaviour {

    private float m_TimeStart = -1;
    private float m_durationAfterEmissionStop = 2f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // A value of -1 means no stop has been seen yet. The first frame with emission off only
        // records the time, and the destroy test starts on later frames.
        if(!gameObject.GetComponent<ParticleSystem>().enableEmission && m_TimeStart == -1)
        {
            m_TimeStart = Time.time;
        }
        else if(!gameObject.GetComponent<ParticleSystem>().enableEmission && Time.time - m_TimeStart > m_durationAfterEmissionStop)
        {
            GameObject.Destroy(gameObject);
        }
	}
}
