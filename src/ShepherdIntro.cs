/*
 * Shows one shepherd model from m_LShep, chosen by the selected profile slot. The model faces one
 * way for right-handed players and is turned 180 degrees for left-handed ones. Increment steps
 * through the models with wraparound and reruns Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShepherdIntro : MonoBehaviour
{
    #region ShepChoiceVar

    public List<GameObject> m_LShep = null;
    public int m_PlayerIndex = 0;
    public bool m_IsRightHanded;
    int m_MaxSheperd;
 
	#endregion

    #region ShepChoiceFct

    void Awake()
    {
        m_PlayerIndex = PrefMgr.m_SlotSelected;
		Init();
    }
    public void Init()
    {
        // The count is the smaller of the list size and the allowed profiles; for example, 5
        // models and 3 profiles gives 3.
        m_MaxSheperd = Mathf.Min(m_LShep.Count, PrefMgr.GetMaxAllowedProfiles());
        for (int i = 0; i < m_MaxSheperd; ++i)
            m_LShep[i].SetActive(false);

        m_IsRightHanded = PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded;
        // The angle is rounded to whole degrees, so a yaw such as 179.9 counts as 180.
        int currentAngle =  Mathf.RoundToInt(m_LShep[m_PlayerIndex].transform.localEulerAngles.y) % 360;
        if (!m_IsRightHanded && currentAngle !=  180 )
        {
			m_LShep[m_PlayerIndex].transform.localRotation = Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
			// Every turn also mirrors the children's z, so the children flip once per rotation. A
			// model already facing the right way keeps its children untouched.
			ReverseZ (m_LShep[m_PlayerIndex]);
        }
        else if (  m_IsRightHanded &&  currentAngle !=  0 )
        {
			m_LShep[m_PlayerIndex].transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
			ReverseZ (m_LShep[m_PlayerIndex]);
        }
        m_LShep[m_PlayerIndex].SetActive(true);
    }
    
    public void Increment(int _value)
    {
        // Overflow wraps to the other end, not by modulo. With 3 models, index 2 plus 1 gives 0
        // and index 0 minus 1 gives 2. Index 1 plus 5 also gives 0.
        m_PlayerIndex += _value;
        if (m_PlayerIndex > m_MaxSheperd-1)
            m_PlayerIndex = 0;
        if (m_PlayerIndex < 0)
            m_PlayerIndex = m_MaxSheperd-1;

        Init();
    }

    /// <summary>
    /// Recursive, so every descendant's local z is negated, each relative to its own parent.
    /// </summary>
    void ReverseZ(GameObject _Go)
    {
        foreach (Transform child in _Go.transform)
        {
            Vector3 LocalPos = child.localPosition;
            LocalPos.z *= -1;
            child.localPosition = LocalPos;
			ReverseZ(child.gameObject);
        }
    }
	

    #endregion
}
