/*
 * Sends the player back to the "Intro" scene through ScBase, on click or on Escape. Update hides
 * the button and disables its collider while a party has started or runs, while the intro
 * cinematic plays, or when a chapter was just finished. The click handler refuses during the party
 * and cinematic states and while GOLoader is loading.
 */
using UnityEngine;


public class BT_Back : MonoBehaviour {
	
    void OnMouseUpAsButton()
	{
		if ((PartyGame.Instance)&&(PartyGame.Instance.m_Timestart != 0))
		{
			return;
		}

		if ((Cinematic_Intro.Instance)&&(Cinematic_Intro.Instance.IsPlaying))
		{
			return;
		}
		
		if (PartyGame.isRunning)
		{
			return;
		}

		if (GOLoader.m_IsLoading)
		{
			return;
		}

		ScBase.m_ScBaseInst.m_SceneToLoadBack = "Intro";
		ScBase.m_ScBaseInst.OnButtonBackClicked(true);
	}

	// Update is called once per frame
	void Update () 
	{
	  	bool aActive = true; 
		   if ((PartyGame.Instance)&&(PartyGame.Instance.m_Timestart != 0))
		{
			aActive = false;
		}
		
		if ((Cinematic_Intro.Instance)&&(Cinematic_Intro.Instance.IsPlaying))
		{
			aActive = false;
		}
		
		if (PartyGame.isRunning)
		{
			aActive = false;
		}
		
		if (ScWorldMap.JustFinishChapter)
		{
			aActive = false;
		}

		
		this.GetComponent<Renderer>().enabled = aActive;
		
		this.GetComponent<Collider>().enabled = aActive;
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnMouseUpAsButton();
		}
	}
}
