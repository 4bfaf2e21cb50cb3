using UnityEngine; 

public class AutoDestroyParticle : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Removes the whole object five seconds after it starts.
		Destroy(this.gameObject, 5f);
	}


	// Update is called once per frame
	void Update()
	{
		
	}
}
