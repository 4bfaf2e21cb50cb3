/*
 * Toggles and displays the current player's handedness choice. A click in the Select state flips
 * the flag, plays a sound, saves the player and reinitializes the linked intro shepherd. Update
 * reads the flag every frame to set the label and show one hand mesh.
 */
using UnityEngine;

public class BT_ChangeMainHand : MonoBehaviour 
{
    public TextMesh m_CurrentState;
    public TextMesh m_BtChange;

    public GameObject LeftHand;
    public GameObject RightHand;

    public ShepherdIntro m_ShepIntro;
	void Start () 
    {
	}

    void OnMouseUpAsButton()
    {
        // The hand choice can be toggled only in the Select state.
        if (ScMenuEditProfile.m_WhichMenu != ScMenuEditProfile.State.Select) 
            return;
        
        PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded = !PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded;

        //User feedback
        GOMusicMgr.PlayClip2D("Std/Sound/Ting");

        PlPlayerMgr.SaveCurrentPlayer();
        m_ShepIntro.Init();
    }
	
	// Update is called once per frame
	void Update () 
    {
        bool condon = false;
        condon = PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded;
        // The two branches differ only in label text. The hand renderers always follow the flag,
        // so exactly one hand is visible.
        if(condon)
        {
            m_CurrentState.text = TextMgr.Get("Profile.RightHanded");
            LeftHand.GetComponent<Renderer>().enabled = !condon;
            RightHand.GetComponent<Renderer>().enabled = condon;
        }
        else
        {
            m_CurrentState.text = TextMgr.Get("Profile.LeftHanded");
            LeftHand .GetComponent<Renderer>().enabled = !condon;
            RightHand.GetComponent<Renderer>().enabled = condon;
        }
    }
}
