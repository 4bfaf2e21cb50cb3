/*
 * Makes the object breathe by scaling its x and z in opposite directions each frame, around 1.1
 * times its size at Awake.
 */
using UnityEngine;

public class Toile : MonoBehaviour
{
    float m_StartAnimTime;
    float m_MaxDanceScale   = 1.1f;
    float m_GrowScale   = 1.1f;
    public float m_AnimDuration   = 0.5f;
    Vector3 m_StartScale    = Vector3.zero;
    Vector3 m_NewScale      = Vector3.zero;
    // Use this for initialization
    void Awake()
    {
        m_StartScale = transform.localScale;
        m_NewScale = m_StartScale;
        m_StartAnimTime = Time.time;
    }

    void Start()
    {
   
    }
    
    // Update is called once per frame
    void Update()
    {
        Breath ();
    }

    void Breath()
    {
        float currentTime = Time.time - m_StartAnimTime;
        // PingPong makes the elapsed time run 0 to m_AnimDuration and back, so the eased offset
        // rises and falls.
        float passTime = Mathf.PingPong(currentTime, m_AnimDuration);
        float diffScale = m_MaxDanceScale-1;
        float fixScale = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, passTime, 0, diffScale, m_AnimDuration);
        // If fixScale reaches 0.1, x becomes 1.2 times and z 1.0 times its starting scale; at 0,
        // both are 1.1 times. y is never changed.
        m_NewScale.x = m_StartScale.x * (m_GrowScale+fixScale);
        m_NewScale.z= m_StartScale.z*(m_GrowScale - fixScale) ;
        transform.localScale = m_NewScale;
    }
}
