using UnityEngine;

/// <summary>
/// Adds no behaviour to ScBase; Start and Update are empty.
/// </summary>
public class ScParentSCorner : ScBase
{
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
