using System.Collections.Generic;
using UnityEngine;

public class MoreGameScript : MonoBehaviour
{
	public int m_CurrentIndex;
	public List<GameObject> m_LGo = new List<GameObject>();
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the item at m_CurrentIndex shows and takes clicks; an out-of-range index hides
		// every item.
		for (int i = 0; i < m_LGo.Count; i++)
		{
			m_LGo[i].transform.GetChild(0).GetComponent<Renderer>().enabled = (i == m_CurrentIndex);
			m_LGo[i].transform.GetChild(0).GetComponent<Collider>().enabled = (i == m_CurrentIndex);
		}
	}
}
