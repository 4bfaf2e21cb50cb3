/*
 * Options button whose label reads Options only in the PressStart scene and is empty elsewhere.
 * Every frame, each child renderer is hidden while the intro cinematic plays, a party runs or has
 * a start time, or a chapter was just finished. A click clears the cinematic AutoPlay flag and
 * forwards to the current scene's option handler.
 */
using UnityEngine;

public class BT_Option : MonoBehaviour 
{
    public void Start()
    {
        TextMesh tm = this.GetComponentInChildren<TextMesh>() as TextMesh;
        if (ScBase.m_ScBaseInst is PressStart)
        {
            tm.text = TextMgr.Get("Options");
        }
        else
        {
            tm.text = string.Empty ;
        }
    }

    void Update()
    {
        Renderer [] LR= GetComponentsInChildren<Renderer>() ;
        foreach (Renderer item in LR)
        {
            if (Cinematic_Intro.Instance)
            {
                item.enabled = !Cinematic_Intro.Instance.IsPlaying;
            }
            if (PartyGame.isRunning)
            {
                item.enabled = false;
            }

            if(PartyGame.Instance && PartyGame.Instance.m_Timestart != 0.0f)
            {
                item.enabled = false ;
            }
            if(ScWorldMap.JustFinishChapter)
            {
                item.enabled = false ;
            }

            // Each child's collider follows its renderer, so hidden parts cannot be clicked.
            if (item.GetComponent<Collider>())
            {
                item.GetComponent<Collider>().enabled = item.enabled;
            }
        }
    }

	void OnMouseUpAsButton () 
    {
        Cinematic_Intro.AutoPlay = false;
        ScBase.m_ScBaseInst.OnOptionBtnClicked();
	}
}
