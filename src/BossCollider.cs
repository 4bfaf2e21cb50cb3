/*
 * Boss trigger that destroys each entering object whose name contains "Potatoes", lowers the party
 * gauge by its points, flags the boss as hurt and plays a hit sound.
 */
using UnityEngine;

public class BossCollider : MonoBehaviour
{ 
	public float m_Lifetime;
	public float m_Timer;
	public AudioClip[] tab = new AudioClip[4];
	public AudioClip[] tching = new AudioClip[3];

	private bool m_Dead;

	void Start()
	{
	}

	void OnTriggerEnter(Collider _col)
	{
		if(_col.name.Contains("Potatoes"))
		{
			_col.GetComponent<BoucingPotatoes>().FXOnDestroy(true);
			Destroy(_col.gameObject);
			// The component is still readable here because Destroy takes effect at the end of the
			// frame.
			PartyGame.Instance.m_Jauge.Decrement(_col.GetComponent<BoucingPotatoes>().GetPointByType());
			BossHurt.isHurt = true;
			// One time in four a random tab clip (0–3) plays; otherwise a potato worth 10 or less
			// plays tching[2], and others play tching[0] or tching[1].
			if(Random.Range(0, 4) == 0)
			{
				GetComponent<AudioSource>().clip = tab[(int)Random.Range(0, 4)];
			}
			else if (_col.GetComponent<BoucingPotatoes>().GetPointByType() <= 10)
			{
				GetComponent<AudioSource>().clip = tching[2];
			}
			else
			{
				GetComponent<AudioSource>().clip = tching[(int)Random.Range(0f, 1.9999f)];
			}
			GetComponent<AudioSource>().Play();
		}

	}
}
