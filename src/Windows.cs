/*
 * Drags a text root up and down with momentum. OnMouseDown starts a drag and records the root's
 * position. Update turns pointer motion into a smoothed delta, keeps it decaying after release,
 * and clamps the root's y per active page.
 */
using UnityEngine;

public class Windows : MonoBehaviour {
    public GameObject m_TextRoot;
    private bool m_DragDown = false;
    private Vector3 m_TextRootNewPos = Vector3.zero;
    public Vector3 m_DragStartPos = Vector3.zero;
    public Vector3 m_DeltaDrag = Vector3.zero;
    public Vector3 m_LastPos = Vector3.zero;
    public Vector3 m_Pos = Vector3.zero;
    public float TimeLastTouch = 0;

    public GameObject Guide;
    public GameObject PrivacyPolicy;
    public GameObject Credit;
    
	void Update () {

        if (m_DragDown)
        {
            m_Pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (m_LastPos == Vector3.zero) m_LastPos = m_Pos;
            if (m_DeltaDrag == Vector3.zero) m_DeltaDrag = (m_Pos - m_LastPos);
            else m_DeltaDrag = (m_DeltaDrag + (m_Pos - m_LastPos))/2; 
            m_LastPos = m_Pos;
            TimeLastTouch = Time.time;
        }
        else
        {
            // After release t grows from 0 to 1 over one second, so the delta fades ever faster
            // and is zero a second after the last touch.
            float t = Mathf.Clamp01(Time.time - TimeLastTouch);
            m_DeltaDrag = Vector3.Lerp(m_DeltaDrag, Vector3.zero, t);
        }
        if (m_DragStartPos != Vector3.zero)
        {
            // Movement is doubled. The y is floored at 0 and capped at 180 with Credit shown, or
            // at 0 with Guide or PrivacyPolicy shown.
            m_TextRootNewPos.y += m_DeltaDrag.y * 2;
            m_TextRootNewPos.y = Mathf.Max(0,m_TextRootNewPos.y);
            if (Credit.activeInHierarchy)
                m_TextRootNewPos.y = Mathf.Min(m_TextRootNewPos.y, 180);
            if (Guide.activeInHierarchy)
                m_TextRootNewPos.y = Mathf.Min(m_TextRootNewPos.y, 0);
            if (PrivacyPolicy.activeInHierarchy)
                m_TextRootNewPos.y = Mathf.Min(m_TextRootNewPos.y, 0);
            m_TextRoot.transform.position = m_TextRootNewPos;
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_DragDown = false;
        }
	}

    void OnMouseDown()
    {
        m_DragDown = true;
        m_DragStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        m_DeltaDrag = Vector3.zero;
        m_LastPos = Vector3.zero;
        m_Pos = Vector3.zero;
        m_TextRootNewPos = m_TextRoot.transform.position;
    }
}
