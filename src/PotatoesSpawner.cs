/*
 * Keeps one bouncing potato of a set type coming from this hidden marker. Start spawns the first
 * potato. While it sits, Update holds it at a fixed offset from the marker. Once it flies or is
 * gone, a timer starts whose length depends on the type, and a new potato is spawned when the
 * timer runs out. Each potato copies this object's scale, rotation and depth.
 */
using UnityEngine;

public class PotatoesSpawner : MonoBehaviour 
{
    public  GameObject      m_PotatoesPrefab;
    public  BoucingPotatoes m_Pota;

    public CbGoalMgr.CbType m_PoatoesType = CbGoalMgr.CbType.Tri;

    float m_StartTime  ;
    float m_Duration   ;
    bool  m_SpwanActive;

    Vector3 Offset = Vector3.zero;
    // Use this for initialization
    void Start () 
    {
        GetComponent<Renderer>().enabled = false;
        m_Duration = GetDurationFromType();
        Spawn();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_Pota != null)
        {
            if (m_Pota.m_IsFlying )
            {
                if (!m_SpwanActive)
                {
                    // When the potato starts flying, its box collider is widened once to 5 by 2 by
                    // 5, and the respawn timer begins.
                    m_Pota.gameObject.GetComponent<BoxCollider>().size = new Vector3(5.0f, 2.0f, 5.0f);
                    m_SpwanActive = true;
                    m_StartTime = Time.time;
                }
            }
            else
            if (m_Pota.transform)
            {
                // The first grounded frame records the potato's offset from the marker, and later
                // frames pin it there so it follows the marker. A zero offset counts as not yet
                // recorded.
                if (Offset == Vector3.zero)
                {
                    Offset = (m_Pota.transform.position - transform.position);
                }
                else
                {
                    m_Pota.transform.position = transform.position + Offset;
                }
            }
        }
        else
        {
            // If the potato is gone before flying, the timer starts from the first frame it is
            // missing.
            if (!m_SpwanActive)
            {
                m_SpwanActive = true;
                m_StartTime = Time.time;
            }
        }
        if (m_SpwanActive)
        if ((Time.time - m_StartTime) > m_Duration)
        {
            m_SpwanActive = false;
            Spawn();
        }
	}

    void Spawn()
    {
        m_Pota = Instantiate(m_PotatoesPrefab).GetComponent<BoucingPotatoes>();
        m_Pota.m_PoatoesType    = m_PoatoesType;
        m_Pota.m_RootKeeper     = gameObject;
        m_Pota.m_RootDecal      = Vector3.zero;
        m_Pota.m_JumpHeightMin  = 0.3f;
        m_Pota.m_JumpHeightMax  = 1.4f;
        m_Pota.m_JumpWidthMax   = 1.3f;
        m_Pota.m_JumpDurationCoef = 1.0f;
        m_Pota.transform.localScale = this.transform.localScale;
        m_Pota.transform.localRotation  =  this.transform.rotation;
        m_Pota.m_RandCoef       = 0.0f;
        m_Pota.m_CanFly         = true;
        m_Pota.m_ZPos           = this.transform.position.z;
        // The potato starts one unit further along z than the marker.
        m_Pota.transform.position = this.transform.position + new Vector3(0.0f,0.0f,1.0f);

        m_Pota.FXOnDestroy(false);
    }

    /// <summary>
    /// Returns the seconds to wait before respawning: for example, a Square waits 5 s and a Tri
    /// waits 1 s. Unlisted types return 0, so a respawn follows as soon as any time has passed.
    /// </summary>
    public float GetDurationFromType()
    {
        switch (m_PoatoesType)
        {
            case CbGoalMgr.CbType.Trapeze: return 2.5f;
            case CbGoalMgr.CbType.Paralg:  return 3.0f;
            case CbGoalMgr.CbType.Quad:    return 1.5f;
            case CbGoalMgr.CbType.Tri:     return 1.0f;

            case CbGoalMgr.CbType.TriEquil: return 4.0f;
            case CbGoalMgr.CbType.TriIso:   return 2.0f;
            case CbGoalMgr.CbType.TriRect:  return 4.0f;

            case CbGoalMgr.CbType.Square:    return 5.0f;
            case CbGoalMgr.CbType.Diamond:   return 4.0f;
            case CbGoalMgr.CbType.Rectangle: return 4.0f;
        }
        return 0.0f;

    }
}
