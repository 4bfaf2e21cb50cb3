/*
 * Button, hidden when the video feature is off, that forces the intro cinematic and loads the
 * world map.
 */
using UnityEngine;

public class BT_LaunchVideoIntro : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		if (!PrefMgr.VideoFeatureEnabled())//die
			gameObject.SetActive(false);
	}
	
	void OnMouseUpAsButton() {
		Cinematic_Intro.AutoPlay = true;
		Cinematic_Intro.Force=true;
		ScBase.m_ScBaseInst.LoadLevel("ScWorldMap",true);
		
	}
}
