/*
 * Each item holds one difficulty. When it is clicked outside a running party, it passes that
 * difficulty to the sibling object named BtChangeDifficulty.
 */
using UnityEngine;

public class BT_ChangeDifficulty_Item : MonoBehaviour
{
    public  PlPlayerStatus.Difficulty m_Diff ;
	
	void Start () 
    {
        
	}
	
	void Update () 
    {
	    
	}
    void OnMouseUpAsButton()
    {
        if (PartyGame.isRunning) return;

        transform.parent.Find("BtChangeDifficulty").GetComponent<BT_ChangeDifficulty>().ChangeMode(m_Diff); 
    }
}
