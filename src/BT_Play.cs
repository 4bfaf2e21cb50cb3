/*
 * Play button with a localized label. Its renderer, collider and label are enabled only while a
 * player is selected. A click sets the cinematic AutoPlay flag before asking the intro scene to
 * load the chapter menu.
 */
using UnityEngine;

public class BT_Play : MonoBehaviour
{
    public TextMesh m_PlayText ;


    void Start()
    {
        m_PlayText.text = TextMgr.Get("Play");
    }
	void OnMouseUpAsButton ()
    {
        Cinematic_Intro.AutoPlay = true ;
        ScIntro.m_Inst.OnClickLoadChapterMenu_ForceBook1 ();
	}

    void Update()
    {
        GetComponent<Renderer>().enabled = PlPlayerMgr.m_IsPlayerSelected;
        GetComponent<Collider>().enabled = PlPlayerMgr.m_IsPlayerSelected;
        m_PlayText.GetComponent<Renderer>().enabled = PlPlayerMgr.m_IsPlayerSelected; 
    }
}
