/*
 * Shrinks an object to near zero in Start, then Pop grows it back to its original scale after a
 * delay of counter/10 seconds. The grow is either instant or an elastic ease that Update plays
 * over two seconds, with m_TimeStart 0 meaning idle.
 */
using UnityEngine;

public class BT_Level_Popping : MonoBehaviour
{

	private float			m_TimeStart = 0;
	private Vector3			m_OriScale = Vector3.zero;
	private float			m_Counter = 0;
	private bool			m_UseAnimation = false;

	void Start()
	{
		m_OriScale = transform.localScale;
		transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
	}

	// Update is called once per frame
	void Update()
	{
		if(m_TimeStart != 0)
		{
			float t1 = Time.time - m_TimeStart;
			// Halving the elapsed time makes t reach 1 after 2 seconds; for example, 1 second in
			// gives t = 0.5.
			t1 *= 0.5f;
			if(t1 <= 1)
			{
				float a = InterpolateFct.ElasticEaseOut(t1, 0.0001f, m_OriScale.x, 1);
				transform.localScale = new Vector3(a, a, a);
			}
			else
			{
				m_TimeStart = 0;
			}
		}
	}

	public void Pop(bool _useAnimation, float _counter = 0)
	{
		m_UseAnimation = _useAnimation;
		m_Counter = _counter;
		StartCoroutine("Go");
	}


	public System.Collections.IEnumerator Go()
	{
		yield return new WaitForSeconds(m_Counter / 10.0f);

		if(m_UseAnimation)
		{
			m_TimeStart = Time.time;
		}
		else
		{
			transform.localScale = m_OriScale;
		}
	}
}
