/*
 * Animates two particle effects that start at the point on a cargo line nearest the mouse press
 * and travel in opposite directions to the line's two endpoints over m_TimeLength seconds. The
 * constructor copies the endpoints and loads the shared prefab once, StartAction spawns both
 * particles, Update_LL moves them each frame, and EndAction destroys them.
 */
using UnityEngine;

public class ActionParticleOnLine : ActionBase
{
	public static GameObject PrefabCircle = null;

	GameObject m_ParticleLine = null;
	GameObject m_ParticleLine2 = null;

	//point de départ du clic sur la poignée
	Vector2 m_PStart;

	Vector2 m_P1;
	Vector2 m_P2;

	float StartTime;

	float m_TimeLength = 3;


	public ActionParticleOnLine(EltCargoLine _Line)
	{
		//particules
		if (_Line == null)
			return;
		// A null line returns before this, leaving both endpoints at zero and the prefab unloaded
		// unless an earlier instance loaded it.
		m_P1 = _Line.GetLineSupport().m_P1;
		m_P2 = _Line.GetLineSupport().m_P2;
        if (PrefabCircle == null)
        {
            PrefabCircle = Resources.Load<GameObject>("Skin/ShapesHead/SelectionCercle2");
        }
		
	}


	void CreateParticle(ref GameObject _Part, Vector2 _where)
	{

		_Part = GameObject.Instantiate(PrefabCircle);
		_Part.GetComponent<ParticleSystem>().startSpeed *= GUIUtil.m_ZoomFactor;
		_Part.GetComponent<ParticleSystem>().startSize *= GUIUtil.m_ZoomFactor;
		_Part.transform.position = GUIUtil.V2RealToV3Cam(_where);

		float psize = (0.0625f) * GUIUtil.m_ZoomFactor;
		// Example: zoom 1 on a 1920x1080 screen gives 0.0625 * 1.778 * 0.75, about 0.083.
		psize *= ((float)Screen.width / (float)Screen.height) * 0.75f;

		_Part.transform.localScale = new Vector3(psize, psize, psize);

		_Part.transform.parent = GameObject.Find("Shapes").transform;


	}

	public override void StartAction()
	{
		m_PStart = MouseUtil.Inst.m_CurrentEvt.m_RealPos;

		// Projecting keeps the start on the line through m_P1 and m_P2, so both particles travel
		// along it.
		m_PStart = EltFunc.PntProjectedOnLine(m_PStart, m_P1, m_P2);
        
		StartTime = Time.time;
		CreateParticle(ref m_ParticleLine, WhereIsPart(0,0));
		CreateParticle(ref m_ParticleLine2, WhereIsPart(0, 1));

	}

	/// <summary>
	/// t = 0 gives the start point and t = 1 the endpoint; which = 0 heads to m_P2, any positive
	/// which to m_P1.
	/// </summary>
	Vector2 WhereIsPart(float t, int which)
	{
		if (which > 0)
			return m_PStart + (m_P1 - m_PStart) * t;
		return m_PStart + (m_P2 - m_PStart) * t;
	}

	public override bool Update_LL()
	{
		// Example: 1.5 s into the 3 s run gives t = 0.5, halfway from the start to each endpoint.
		float t = (Time.time - StartTime) / m_TimeLength;
		m_ParticleLine.transform.position = GUIUtil.V2RealToV3Cam(WhereIsPart(t,0));
		m_ParticleLine2.transform.position = GUIUtil.V2RealToV3Cam(WhereIsPart(t, 1));

		return (Time.time - StartTime) < m_TimeLength;
	}

	public override void EndAction()
	{
		//Destruction du gameobject
		GameObject.Destroy(m_ParticleLine);
		GameObject.Destroy(m_ParticleLine2);
	}
}
