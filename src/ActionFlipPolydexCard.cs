/*
 * Flips a card object half a turn around z over m_Duration with a quadratic ease-out, playing a
 * flip sound. After a third of the duration, only the content and name renderers of the face
 * chosen by _IsRecto stay enabled. At the end, the card snaps to a fixed orientation and all four
 * renderers are enabled again.
 */
using UnityEngine;

public class ActionFlipPolydexCard : ActionBase
{
	public bool m_IsPlaying = false;
	/// <summary>
	/// Holds its maximum value until StartAction sets the real start time.
	/// </summary>
	float m_StartTime = float.MaxValue;
	GameObject m_CardGO = null;
	MeshRenderer m_RectoDescRenderer;
	MeshRenderer m_VersoDescRenderer;
	MeshRenderer m_RectoNameRenderer;
	MeshRenderer m_VersoNameRenderer;
	Vector3 m_Rot;
	float m_OrigRot;

	public float m_Duration = 0.333f;

	float m_WantedRot = 180f;

	bool m_IsRecto = true;

	public ActionFlipPolydexCard ( GameObject _CardGO, bool _IsRecto )
	{
		m_CardGO = _CardGO;
		m_IsRecto = _IsRecto;

		// Each child path must exist under the card; Transform.Find returns null otherwise, and
		// the GetComponent call throws.
		m_RectoDescRenderer = m_CardGO.transform.Find("CardRecto/CardContent").GetComponent<MeshRenderer>();
		m_VersoDescRenderer = m_CardGO.transform.Find("CardVerso/CardContent").GetComponent<MeshRenderer>();

		m_RectoNameRenderer = m_CardGO.transform.Find("CardRecto/CardName").GetComponent<MeshRenderer>();
		m_VersoNameRenderer = m_CardGO.transform.Find("CardVerso/CardName").GetComponent<MeshRenderer>();
	}

	public override void StartAction ()
	{
		m_StartTime = Time.time;
		m_IsPlaying = true;

		GOMusicMgr.PlayClip2D( "Sounds/Polydex/retourCarte", 1f, false);

		m_Rot = m_CardGO.transform.rotation.eulerAngles;
		// The turn starts from the card's current z angle and adds m_WantedRot to it.
		m_OrigRot = m_Rot.z;
	}

	public override bool Update_LL ()
	{
		float curT = Time.time - m_StartTime;

		m_IsPlaying = curT < m_Duration;

		if ( m_IsPlaying )
		{
			float zRot = InterpolateFct.Interpol ( InterpolateFct.Equations.QuadEaseOut, curT, m_OrigRot, m_OrigRot + m_WantedRot, m_Duration );
			m_Rot.z = zRot;

			m_CardGO.transform.rotation = Quaternion.Euler ( m_Rot );

			// With the default 0.333 s, the faces switch after about 0.111 s.
			if ( curT > m_Duration / 3f )
			{
				m_RectoDescRenderer.enabled = m_IsRecto;
				m_VersoDescRenderer.enabled = !m_IsRecto;

				m_RectoNameRenderer.enabled = m_IsRecto;
				m_VersoNameRenderer.enabled = !m_IsRecto;
			}
		}
		else
		{
			// The final orientation is x 90 with z 0 for recto or z 180 for verso, whatever the
			// starting rotation was.
			Vector3 finalRot = new Vector3 ( 90f, 0f, 0f );
			if ( !m_IsRecto )
				finalRot = new Vector3 ( 90f, 0f, 180f );

			m_CardGO.transform.rotation = Quaternion.Euler ( finalRot );

			m_RectoDescRenderer.enabled = true;
			m_VersoDescRenderer.enabled = true;
			m_RectoNameRenderer.enabled = true;
			m_VersoNameRenderer.enabled = true;

		}

		return m_IsPlaying;
	}

	public override void Abort ()
	{
		base.Abort ();
		m_IsPlaying = false;
	}

	public override void EndAction ()
	{

	}
}
