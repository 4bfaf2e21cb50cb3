/*
 * Draws fixed shapes on each GUI pass, plus a blue line whose two ends are set by alternate Fire1
 * clicks.
 */
using UnityEngine;

public class GUISample : MonoBehaviour
{
	private bool On1 = false;
	private Vector2 P1 = new Vector2(100, 100);
	private Vector2 P2 = new Vector2(100, 100);
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			if (On1)
			{
				P1.x = Input.mousePosition.x;
				// Mouse y counts from the bottom of the screen and GUI y counts from the top, so
				// the value is flipped.
				P1.y = Screen.height - Input.mousePosition.y;
			}
			else
			{
				P2.x = Input.mousePosition.x;
				P2.y = Screen.height - Input.mousePosition.y;
			}
			On1 = !On1;
		}
	}

	void OnGUI()
	{
		GUIDraw.DrawPnt(new Vector2(100, 100), 10, Color.red);

		GUIDraw.DrawLine(P1, P2, 5, Color.blue);

		GUIDraw.DrawRect(new Rect(100, 200, 50, 50), Color.green);
		GUIDraw.DrawCircle(new Vector2(70, 70), 50, 7, Color.cyan);
	}
}
