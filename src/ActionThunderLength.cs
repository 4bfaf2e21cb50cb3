/*
 * Draws lightning bolts between the midpoints of a chain of length elements, closing the chain
 * into a loop when there are three or more, while each bolt end wobbles along its own length
 * element. StartAction seeds one point and two random frequency offsets per length and builds one
 * parallel group of bolts. Update_LL recomputes the wobbling points each frame and then advances
 * the group, whose delegates copy those points into the bolts. m_LPnt, m_LRand1 and m_LRand2 share
 * their indices with m_LLength.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ActionThunderLength : ActionBase
{


	ActionParallel m_ActP=null;

	float m_Duration = 1;

	public List<EltLength> m_LLength = new List<EltLength>();
	List<EltBase> m_LLengthBase;

	public bool m_DoAction = true;

	// les points horizontaux des eclairs

	List<Vector2> m_LPnt = new List<Vector2>();
	List<float> m_LRand1 = new List<float>();
	List<float> m_LRand2 = new List<float>();

	float RandomTempo11 = Random.Range(-0.1f, 0.1f);
	float RandomTempo12 = Random.Range(-0.1f, 0.1f) * 0.25f;
	float RandomTempo21 = Random.Range(-0.1f, 0.1f);
	float RandomTempo22 = Random.Range(-0.1f, 0.1f) * 0.25f;

	public ActionThunderLength(float _duration, params EltLength[] _ALength)
	{
		m_Duration = _duration;

		m_LLength.AddRange(_ALength.ToList());

	}
	public ActionThunderLength(float _duration, List<EltLength> _LLength)
	{
		m_Duration = _duration;

		m_LLength.AddRange(_LLength);

	}
    public ActionThunderLength(float _duration, EltShapeBase _shape)
    {
        m_Duration = _duration;
        List<EltBase> LLength = _shape.GetListLength();
        if (LLength != null)
        {
            for(int i = 0; i < LLength.Count; i++)
            m_LLength.Add((EltLength)LLength[i]);
        }
       
    }
	public override void StartAction()
	{
		// With zero or one length there is nothing to connect, so m_ActP stays null and the first
		// Update_LL call ends the action.
		if (m_LLength.Count <= 1)
			return;

		m_DoAction = true;
		m_ActP = new ActionParallel();

		//on crée les points intermediaires
		for (int i = 0; i < m_LLength.Count; i++)
		{
			m_LPnt.Add((m_LLength[i].m_P1 + m_LLength[i].m_P2) / 2);

			m_LRand1.Add(Random.Range(-0.1f, 0.1f));
			m_LRand2.Add(Random.Range(-0.1f, 0.1f) * 0.25f);
		}

		//les eclairs sont doubles pour l'effet de lueur
		for (int i = 0; i < m_LLength.Count; i++)
		{
			// Example: three lengths give bolts 0-1, 1-2 and 2-0; two lengths give only 0-1, since
			// a closing bolt would repeat it.
			if (i != m_LLength.Count - 1)
			{
				//eclairs entre les n premiers points

				EltLength l1 = m_LLength[i];
				EltLength l2 = m_LLength[i + 1];

				m_ActP.AddAction(GetThunderBetweenLength(l1, l2,i,i+1));

			}
			else if (m_LLength.Count > 2)
			{
				//eclairs entre le dernier et le premier

				EltLength l1 = m_LLength[i];
				EltLength l2 = m_LLength[0];

				m_ActP.AddAction(GetThunderBetweenLength(l1, l2, i, 0));

			}
		}
		m_ActP.StartAction();

	}

    /// <summary>
    /// Builds one silent, fading bolt from midpoint to midpoint, tinted from the first length's
    /// HSV, grouped with two delegates that set its ends from the current m_LPnt entries at the
    /// given indices.
    /// </summary>
    private ActionBase GetThunderBetweenLength(EltLength _l1, EltLength _l2,int _index0,int _index1)
    {
        
		EltLength l1 = _l1;
		EltLength l2 = _l2;

        ActionParallel ActP = new ActionParallel();

        Vector2 p11 = l1.m_P1;
        Vector2 p12 = l1.m_P2;
        Vector2 n1 = (p11 - p12).normalized;
        float norme1 = (p11 - p12).magnitude;

        Vector2 p21 = l2.m_P1;
        Vector2 p22 = l2.m_P2;
        Vector2 n2 = (p21 - p22).normalized;
        float norme2 = (p21 - p22).magnitude;

        ActionThunder ActTh = new ActionThunder((p11+p12)/2, (p21+p22)/2, m_Duration);
        ActTh.SetFadeOut(true, 0.3f);
		ActTh.SetSnapAlpha(0);


		ActTh.m_PlaySound = false;

        ActTh.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(l1.m_HSV, 1), false);
		ActTh.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(l1.m_HSV, 1), false);

        ActionDelegate ActD1 = new ActionDelegate();
        ActD1.DoActionEvent += delegate ()
        {
            ActTh.SetPnt1(m_LPnt[_index0]);
            return true;
        };

        ActionDelegate ActD2 = new ActionDelegate();
        ActD2.DoActionEvent += delegate ()
        {
            ActTh.SetPnt2(m_LPnt[_index1]);
            return true;
        };
		
        ActP.AddAction(ActD1);
        ActP.AddAction(ActD2);
        ActP.AddAction(ActTh);


        return ActP;

    }

	void UpdateLPntPos()
	{
		for (int i = 0; i < m_LPnt.Count; i++)
		{
			Vector2 p1 = m_LLength[i].m_P1;
			Vector2 p2 = m_LLength[i].m_P2;

			Vector2 n = (p1 - p2).normalized;
			float norme = (p1 - p2).magnitude;

			float t = Time.time * 10;

			// Two cosines at slightly different random frequencies, summed and divided by 5, keep
			// r within -0.4 to 0.4.
			float r = (Mathf.Cos(t * (1 + m_LRand1[i])) + Mathf.Cos(t * (0.33f + m_LRand2[i]))) / 5;
			
			// Example: a length of 10 with r = 0.4 puts the point 2 units from the midpoint toward
			// m_P1.
			m_LPnt[i] = (p1 + p2) / 2 + n * r * (norme / 2);
		}
	}
	public override bool Update_LL()
	{
		if (m_DoAction == false || m_ActP == null)
		{
			EndAction();
			return false;
		}

		//mise a jour des points
		UpdateLPntPos();

		// The group's result is stored rather than returned, so this call reports true on the
		// frame the bolts finish and the next call ends the action.
		m_DoAction = m_ActP.Update_LL();
		return true;

	}
	public override void EndAction()
	{
		
	}

	public override void Abort()
	{
		if (m_ActP != null)
		{
			// Clearing m_ActP makes later Update_LL and OnGUI calls skip the group.
			m_ActP.Abort();
			m_ActP = null;
		}
		base.Abort();
	}

	public override bool OnGUI()
	{
		if (m_ActP != null)
		{
			m_ActP.OnGUI();
		}

		return true;
	}

	/// <summary>
	/// The list is built once and cached, so lengths added to m_LLength afterwards are not in it.
	/// </summary>
	public List<EltBase> GetLLengthBase()
	{
		if (m_LLengthBase == null)
		{
			m_LLengthBase = new List<EltBase>();
			for (int i = 0; i < m_LLength.Count; i++)
				m_LLengthBase.Add(m_LLength[i]);
		}
		return m_LLengthBase;
	}
}
