/*
 * Switches between three tabs of text. Clicking one scrolls the shared text root back to the top
 * and stops Windows from moving it. It then shows its own text and underline at full opacity and
 * hides and dims the two linked tabs.
 */
using UnityEngine;

public class Bt_PCTab : MonoBehaviour {
    public GameObject m_TextToActive;
    public GameObject m_TextRoot;
    public GameObject m_TextBt;
    public Bt_PCTab   m_BtToLock1;
    public Bt_PCTab   m_BtToLock2;
    public GameObject m_Souligne;

    public void Active()
    {
        m_TextBt.GetComponent<TextMesh>().color = new Color(1 ,1 ,1, 1);
        m_Souligne.SetActive(true);
        m_TextToActive.SetActive(true);
        m_BtToLock1.UnActive();
        m_BtToLock2.UnActive();
    }
    public void UnActive()
    {
        m_TextBt.GetComponent<TextMesh>().color = new Color(1 ,1 ,1, 0.5f);
        m_Souligne.SetActive(false);
        m_TextToActive.SetActive(false);
    }

    public void OnMouseUpAsButton()
    {
        Vector3 pos1 = m_TextRoot.transform.position;
        pos1.y = 0;
        m_TextRoot.transform.position = pos1;
        Windows w = GameObject.Find("Wind").GetComponent<Windows>();
        // A zero start position makes Windows.Update stop writing the root's position, so the
        // reset to y = 0 above stays in place.
        w.m_DragStartPos = Vector3.zero;
        w.m_DeltaDrag = Vector3.zero;
        this.Active();
    }
}
