/*
 * Skip button that is visible and clickable only while the intro cinematic plays; Escape triggers
 * it too. During a party game it ends the game. Otherwise it plays a back sound, hides its
 * renderers, stops the cinematic, renders one frame and loads the world map. Its anchor sits
 * top-left during a party game and bottom-right otherwise.
 */
using UnityEngine;

public class BT_SkipCinematic : MonoBehaviour
{
	private GUIAnchor anchor;

	void Start()
	{
		anchor = GetComponent<GUIAnchor>();
	}

	void OnMouseUpAsButton()
	{
		if(PartyGame.isRunning)
		{
			PartyGame.Instance.EndGame();
		}
		else
		{

			GOMusicMgr.PlayClip2D("Sounds/Menu/Click_BACK", 1.0f, false);

			Renderer[] rrs = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < rrs.Length; i++)
			{
				rrs[i].enabled = false;
			}
			Cinematic_Intro.Instance.Stop();
			// Renders a frame with the button's renderers off before the scene load begins.
			Camera.main.Render();
			Application.LoadLevel("ScWorldMap");
		}

	}

	void Update()
	{
		// Active
		GetComponent<Renderer>().enabled = Cinematic_Intro.Instance.IsPlaying;
		GetComponent<Collider>().enabled = Cinematic_Intro.Instance.IsPlaying;

		if(anchor != null)
		{
			if(PartyGame.isRunning)
			{
				anchor.m_ViewportPosition = new Vector3(0.1f, 0.9f, 1f);
			}
			else
			{
				anchor.m_ViewportPosition = new Vector3(0.9f, 0.07f,1f);
			}
		}

		// Escape pour sauter
		if(Cinematic_Intro.Instance.IsPlaying)
			if(Input.GetKeyUp(KeyCode.Escape))
				OnMouseUpAsButton(); 
	}
}
