/// <summary>
/// Its collider is live only while the linked gate is open; a click resets that gate.
/// </summary>
public class AgeGateLocker : UnityEngine.MonoBehaviour
{
    public AgeGatePopUp m_AgeGate;

    private void Update ()
    {
        GetComponent<UnityEngine.Collider>().enabled = m_AgeGate.IsOpened;
    }

    private void OnMouseDown()
    {
        m_AgeGate.Reset();
    }
}
