using System.Xml.Serialization;
using UnityEngine;



/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class Actioncb : MonoBehaviour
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
