/*
 * Spawns one enemy at a time at its own position and, while that enemy exists, stretches a
 * LineRenderer from the spawn point to it. Spawning is gated by the shared static m_MonsterCount
 * against m_MonsterMax, which MonsterEyes lowers when an enemy leaves or dies.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{

	private MonsterEyes m_Monster;
    
	public MonsterEyes m_Spawned;
	public static int m_MonsterCount;
	public static int m_MonsterMax = 5;
	
	public GameObject	m_Monster1Prefab;
    
    public GameObject	m_Monster2Prefab;
    public GameObject	m_Monster3Prefab;
	
	private bool spawnedonce = false;
	// Use this for initialization
	void Start ()
	{
        GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A destroyed MonsterEyes compares equal to null in Unity, so this branch runs again once
		// the enemy is gone; outside chapter 7 a spawn has a 0.5% chance per frame.
		if( m_Spawned == null )
		{
			if( m_MonsterCount < m_MonsterMax)
			{
				    if( Random.value > 0.995f || PartyGame.Instance.m_ChapterToActive == 7 )
                    {
                    Vector3 pos = transform.position;
					Spawn(pos );
				}
			}
            GetComponent<LineRenderer>().enabled = false;
		}
		else 
		{
			if( GetComponent<LineRenderer>() != null )
			{	GetComponent<LineRenderer>().enabled = true;
				if( (m_Spawned.name).Contains("1"))
				{
				GetComponent<LineRenderer>().SetPosition(1,m_Spawned.transform.position + new Vector3(0,0,-10));
				}
				if( (m_Spawned.name).Contains("2"))
				{
					GetComponent<LineRenderer>().SetPosition(1,m_Spawned.transform.position+ new Vector3(0,8,-10));
				}
			}
		}
	}
	
	public void Spawn(Vector3 _pos)
	{
		// In chapter 7 each spawner creates only one monster.
		if( spawnedonce && PartyGame.Instance.m_ChapterToActive == 7 )
		return;
		
		MonsterEyes mnst = null;
		spawnedonce = true;
        // Integer Random.Range excludes the upper bound, so rnd is 0 or 1.
        int rnd = Random.Range(0,2);
        if(PartyGame.Instance.m_ChapterToActive != 7 )
        {
        	if( rnd == 0)
        	{
        		mnst = Instantiate(m_Monster1Prefab).GetComponent<MonsterEyes>();
        	}
        	if( rnd == 1)
        	{
        		mnst = (Instantiate(m_Monster2Prefab)).GetComponent<MonsterEyes>();
        		mnst.GetComponent<MonsterEyes>().isDoingLeftRight = true;
        	}
            GetComponent<LineRenderer>().SetPosition(0, (transform.position + mnst.UpPos + new Vector3(0,0,-10)));
        }
        else 
        {
			
            // Counted before the new monster exists; with 4 children under EyeChapter_7 and 2
            // monsters present, the new one starts its circle at 180 degrees.
            MonsterEyes[] AllMonsters = GameObject.FindObjectsOfType<MonsterEyes>();
            mnst = Instantiate(m_Monster3Prefab).GetComponent<MonsterEyes>();
            GameObject MonsterParent = GameObject.Find("EyeSlot");
            Transform chapter7 = MonsterParent.transform.Find("EyeChapter_7");
            mnst.GetComponent<MonsterEyes>().coeffOffset = (1.0f/(chapter7.childCount))*AllMonsters.Length*360;
        }
        // Set before the monster's Start runs, which reads this position as RefPos and uses
        // coeffOffset for its circle.
        mnst.transform.rotation = Quaternion.Euler(90,0,0);
		mnst.transform.position = _pos;
		
		m_MonsterCount++;
		
		m_Spawned = mnst;
	}
}
