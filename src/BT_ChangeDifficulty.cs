/*
 * Shows and changes the current player's difficulty choice. Start registers the static instance
 * and draws the stored choice. Every frame, Update hides and disables all renderers and colliders
 * under the parent while a party has a start time, the intro cinematic plays, a party is running
 * or a chapter was just finished, and otherwise redraws. ChangeMode, called by sibling item
 * buttons, stores a new choice, saves the player and, when m_BtIsOnTower is set, reloads the world
 * map.
 */
using UnityEngine;

public class BT_ChangeDifficulty : MonoBehaviour
{
    public static BT_ChangeDifficulty m_Inst;

    public GameObject m_MeshHard;
    public GameObject m_MeshNormal;
    public GameObject m_MeshEasy;

    public TextMesh m_BtChange;

    /// <summary>
    /// When set, a difficulty change also reloads the world map scene.
    /// </summary>
    public bool m_BtIsOnTower = false ;

    void Start()
    {
        m_Inst = this;
        Refresh();
    }

    void Update()
    {
        // Any one of the four checks below is enough to hide the whole group; all must fail for it
        // to show.
        bool condon = true;
        if (PartyGame.Instance && PartyGame.Instance.m_Timestart != 0.0f)
        {
            condon = false;
        }
        if (Cinematic_Intro.Instance && Cinematic_Intro.Instance.IsPlaying)
        {
            condon = false;
        }
        if (PartyGame.isRunning)
        {
            condon = false;
        }
        if (ScWorldMap.JustFinishChapter)
        {
            condon = false;
        }


        // Renderers and colliders are gathered from the parent, so sibling objects are shown or
        // hidden together with this one.
        Renderer [] rends = transform.parent.GetComponentsInChildren<Renderer>() ;
        for (int i = 0; i < rends.Length; i++) 
        {
            rends[i].GetComponent<Renderer>().enabled = condon ;
        }
        Collider[] cols = transform.parent.GetComponentsInChildren<Collider>();
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].GetComponent<Collider>().enabled = condon;
        }
        // Refresh runs every visible frame, so a difficulty changed elsewhere still shows here.
        if (condon) Refresh();

    }

    public void ChangeMode(PlPlayerStatus.Difficulty _diff)
    {
        // Changes are taken only in the Select state, and choosing the current difficulty again
        // does nothing.
        if (ScMenuEditProfile.m_WhichMenu != ScMenuEditProfile.State.Select)
            return;

        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty == _diff)
            return ;

        // Clears the cinematic AutoPlay flag, which BT_Play sets to true.
        Cinematic_Intro.AutoPlay = false ;

        GOMusicMgr.PlayClip2D("Std/Sound/Ting");
        PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty = _diff;
        // The save comes after the choice is stored, so the saved profile holds the new
        // difficulty.
        RefreshAndSave();

        if (m_BtIsOnTower)
            ScBase.m_ScBaseInst.LoadLevel("ScWorldMap", true);
                
    }

    /// <summary>
    /// Shows only the mesh matching the stored difficulty and sets the label from its localized
    /// key. Any other enum value leaves the meshes and text unchanged.
    /// </summary>
    public void Refresh()
    {
        switch (PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty)
        {
            case PlPlayerStatus.Difficulty.Easy:
                m_MeshHard.GetComponent<Renderer>().enabled = false ;
                m_MeshNormal.GetComponent<Renderer>().enabled = false ;
                m_MeshEasy.GetComponent<Renderer>().enabled = true ;
                m_BtChange.text = TextMgr.Get("Profile.Easy");
                break;
            case PlPlayerStatus.Difficulty.Normal:
                m_MeshHard.GetComponent<Renderer>().enabled = false;
                m_MeshNormal.GetComponent<Renderer>().enabled = true;
                m_MeshEasy.GetComponent<Renderer>().enabled = false;
                m_BtChange.text = TextMgr.Get("Profile.Normal");
                break;
            case PlPlayerStatus.Difficulty.Hard:
                m_MeshHard.GetComponent<Renderer>().enabled = true;
                m_MeshNormal.GetComponent<Renderer>().enabled = false;
                m_MeshEasy.GetComponent<Renderer>().enabled = false;
                m_BtChange.text = TextMgr.Get("Profile.Hard");
                break;
        }
    }

    void RefreshAndSave()
    {
        Refresh();
        PlPlayerMgr.SaveCurrentPlayer();
    }
}
