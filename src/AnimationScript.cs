using System.Collections.Generic;
using UnityEngine; 

public class AnimationScript : MonoBehaviour 
{

	public List<Texture2D>	LTexture  = new List<Texture2D>();
	public float 			DeltaTime = 1f; // en sec

	// Use this for initialization
	void Start() 
	{
		
	}
	
	
	// Update is called once per frame
	void Update() 
	{
		
		Texture2D current = null;
		// Loops frames, e.g. 4 textures at 0.5 s give a 2 s cycle; an empty list or zero DeltaTime
		// breaks the modulo.
		float fTime = Time.time % ( LTexture.Count * DeltaTime );

		current = LTexture[ (int)(fTime / DeltaTime) ];

		GetComponent<Renderer>().material.mainTexture = current;
	}
}
