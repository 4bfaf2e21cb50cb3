/*
 * Loops an idle motion on the boss part chosen by m. The arms rock around Y, the body bobs down
 * and back, and the eye slides right, holds, returns, waits, slides left, holds and returns. Each
 * Init builds a fresh series on the component's own ActionMgr. Update steps the manager and calls
 * Init again once the series reports it is done, so the motion repeats.
 */
using UnityEngine;

public class BossScript : MonoBehaviour
{

	public enum Effect
	{
		BrasG,
		BrasD,
		Body,
		Eye
	};
	
	/// <summary>
	/// The boss part this instance animates; it is read only in Init.
	/// </summary>
	public Effect m;
	/// <summary>
	/// Current series, used by Update every frame, so Init must have run before the first Update.
	/// </summary>
	private ActionSerie s;
	private ActionMgr m_AMgr = new ActionMgr();
	// Use this for initialization
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		switch(m)
		{
			case Effect.BrasG:
			{
				InitBrasG();
			}break;
			
			case Effect.BrasD:
			{
				InitBrasD();
			}break;
			
			case Effect.Body:
			{
				InitBody();
			}break;
			
			case Effect.Eye:
			{
				InitEye();
			}break;
		}
	}
	
	public void InitBrasG()
	{
		s = new ActionSerie();
		// Rocks from 0 to -3 on Y and back, with a duration of 2 for each half.
		s.AddAction(new ActionInterpolateRotation (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(0,-3,0), 2, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction(new ActionInterpolateRotation (m_AMgr, gameObject, new Vector3(0,-3,0), new Vector3(0,0,0), 2, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add(s);
	}

	public void InitBrasD()
	{
		s = new ActionSerie();
		// Same rocking as the left arm, but toward +4 on Y, so the two arms turn opposite ways.
		s.AddAction(new ActionInterpolateRotation (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(0,4,0), 2, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction(new ActionInterpolateRotation (m_AMgr, gameObject, new Vector3(0,4,0), new Vector3(0,0,0), 2, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add(s);
	}

	public void InitBody()
	{
		s = new ActionSerie();
		// Bobs down 0.5 on Y and back up, with a duration of 2 for each half.
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(0,-0.5f,0), 2, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0,-0.5f,0), new Vector3(0,0,0), 2, InterpolateFct.Equations.QuadEaseInOut, false));
		m_AMgr.Add(s);
	}

	public void InitEye()
	{
		s = new ActionSerie();
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(0.2f,0,0), 1, InterpolateFct.Equations.QuadEaseInOut, false));
		// Equal start and end values make this step a hold of 1.5; one eye cycle sums to
		// 1+1.5+2+4+2+0.5+2 = 13.
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0.2f,0,0), new Vector3(0.2f,0,0), 1.5f, InterpolateFct.Equations.QuadEaseInOut , false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0.2f,0,0), new Vector3(0,0,0), 2, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(0,0,0), 4, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(0,0,0), new Vector3(-0.2f,0,0), 2, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(-0.2f,0,0), new Vector3(-0.2f,0,0), 0.5f, InterpolateFct.Equations.QuadEaseInOut , false));
		s.AddAction(new ActionInterpolatePosition (m_AMgr, gameObject, new Vector3(-0.2f,0,0), new Vector3(0,0,0), 2, InterpolateFct.Equations.QuadEaseInOut, false));
		m_AMgr.Add(s);
	}
	
	
	
	// Update is called once per frame
	void Update()
	{
		m_AMgr.Update();
		// A false result from Update_LL is treated as the series being finished, and Init then
		// adds a new series to the manager.
		if(!s.Update_LL())
		{
			Init();
		}
	}
}
