/*
 * Arrow button that moves the linked MoreGameScript's current index one place left or right,
 * wrapping around its list.
 */
using UnityEngine;

public class BT_MoreGame_Arrow : MonoBehaviour 
{
    public enum Direction
    {
        Left,
        Right    
    }
    public Direction m_Direction;
    public MoreGameScript mgs;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnMouseDown()
    {
        if ( m_Direction == Direction.Right ) mgs.m_CurrentIndex++;
        if ( m_Direction == Direction.Left )  mgs.m_CurrentIndex--;
        // Adding the count before the modulo keeps the index non-negative. With 4 items, 0 minus 1
        // gives -1, plus 4 is 3, and 3 % 4 stays 3.
        mgs.m_CurrentIndex += mgs.m_LGo.Count;
        mgs.m_CurrentIndex  %= mgs.m_LGo.Count;
    }
}
