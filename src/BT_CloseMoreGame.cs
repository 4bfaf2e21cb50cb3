using UnityEngine;

public class BT_CloseMoreGame : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Hides the parent panel as soon as the button is pressed.
    /// </summary>
    void OnMouseDown()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
