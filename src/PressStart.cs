using UnityEngine;

public class PressStart : ScBase 
{
	// Use this for initialization
	void Start () 
    {
        // Sets up the base scene, then a back button that returns to Intro.
        ScStart();
        CreateScBackButton("Intro");
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
