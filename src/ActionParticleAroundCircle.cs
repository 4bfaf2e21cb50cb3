/*
 * Spins two particle objects around a circle in opposite directions for one second. They start at
 * the angle of the current pointer seen from the circle's center. Update_LL moves both each frame,
 * and EndAction destroys them.
 */
using UnityEngine;

public class ActionParticleAroundCircle : ActionBase  
{
    /// <summary>
    /// Prefab loaded once and shared by every instance.
    /// </summary>
    public static GameObject PrefabCircle = null;
    GameObject m_ParticleCircle;
    GameObject m_ParticleCircle2;
    Vector2 m_Center;
    float m_Radius;
    float StartTime;
    float m_AlphaStart;
	public ActionParticleAroundCircle(EltCircle circle)
	{
        // A null circle leaves center and radius at zero and skips loading the prefab.
        if (circle == null)
        {
            return;
        }
        
        m_Radius = circle.m_Radius;
        m_Center = circle.m_Center;
        

        if (PrefabCircle == null)
        {
            PrefabCircle = Resources.Load<GameObject>("Skin/ShapesHead/SelectionCercle2");
        }
        
	}


    void CreateParticle(ref GameObject _Part, Vector2 _where)
    {
        _Part = GameObject.Instantiate(ActionParticleAroundCircle.PrefabCircle) as GameObject;

        _Part.GetComponent<ParticleSystem>().startSpeed *= GUIUtil.m_ZoomFactor;
        _Part.GetComponent<ParticleSystem>().startSize *= GUIUtil.m_ZoomFactor;
        _Part.transform.position = GUIUtil.V2RealToV3Cam(_where);
        // Scale follows zoom and aspect; e.g. zoom 1 at 16:9 gives 0.0625 × 1.778 × 0.75 ≈ 0.083.
        float finalzoom = 0.0625f * GUIUtil.m_ZoomFactor;
        finalzoom *= ((float)Screen.width / (float)Screen.height) * 0.75f;
        _Part.transform.localScale = new Vector3(finalzoom, finalzoom, finalzoom);
        _Part.transform.parent = GameObject.Find("Shapes").transform;

    }

    public override void StartAction()
    {

        Vector2 userpnt = MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_Center;
        // Atan2 gives the pointer's angle in radians, so the particles start where the user
        // touched the circle.
        m_AlphaStart = Mathf.Atan2(userpnt.y, userpnt.x);
        StartTime = Time.time;
        

        CreateParticle(ref m_ParticleCircle, WhereIsPart(0 , 0));
        CreateParticle(ref m_ParticleCircle2, WhereIsPart(0, 1));


    }

    Vector2 WhereIsPart(float t , int which)
    {
        float hsign = 1.0f;
        if (which > 0)
        {
            hsign = -1.0f;
        }
        // Angle moves 2π per second from elapsed time, positive for the first particle and
        // negative for the second.
        float alpha = m_AlphaStart + hsign*(Time.time - StartTime) * (2.0f * Mathf.PI);
        return m_Center + new Vector2(Mathf.Cos(alpha), Mathf.Sin(alpha)) * m_Radius;


    }

    public override bool Update_LL()
    {
        float t = Time.time - StartTime;
        m_ParticleCircle.transform.position = GUIUtil.V2RealToV3Cam(WhereIsPart(t, 0));
        m_ParticleCircle2.transform.position = GUIUtil.V2RealToV3Cam(WhereIsPart(t, 1));
        // Ends one second after StartAction, i.e. after one full turn.
        return (Time.time - StartTime) < 1.0f;
    }

    public override void EndAction()
    {
        GameObject.Destroy(m_ParticleCircle);
        GameObject.Destroy(m_ParticleCircle2);
    }
}
