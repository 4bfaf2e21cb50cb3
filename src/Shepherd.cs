/*
 * Loops a small idle animation chosen by m: a half-unit downward bob for Shield, a tilt to 4
 * around z for Cross, or a vertical squash to 0.95 for Body. Each loop is an ActionSerie of two
 * 2-second QuadEaseInOut legs, out and back, held in s and registered on the component's own
 * ActionMgr. When the serie reports it has finished, Update rebuilds it.
 */
using UnityEngine;

public class Shepherd_1 : MonoBehaviour
{
	public enum Effect 
	{
		Shield, 
		Body, 
		Cross
	}
	
	public Effect m;
	private ActionSerie s ;
	private ActionMgr m_AMgr = new ActionMgr();
	void Start ()
	{		
		Init ();
	}
	
	
	
	/// <summary>
	/// Replaces s with a fresh serie for the chosen effect; Start must run it before Update reads
	/// s.
	/// </summary>
	public void Init()
	{		
		switch (m) {
		case Effect.Shield:
			InitShield();
			break;
		case Effect.Body:
			InitBody();
			break;
		case Effect.Cross:
			InitCross();
			break;
		}
	}
	
	
	/// <summary>
	/// Moves the object from zero to y -0.5 and back.
	/// </summary>
	public void InitShield()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolatePosition (m_AMgr, this.gameObject, Vector3.zero, new Vector3 (0, -0.5f, 0), 2f, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction (new ActionInterpolatePosition (m_AMgr, this.gameObject, new Vector3 (0, -0.5f, 0), Vector3.zero, 2f, InterpolateFct.Equations.QuadEaseInOut, false));
		m_AMgr.Add (s);
	}
	
	/// <summary>
	/// Rotates around z from 0 to 4 and back.
	/// </summary>
	public void InitCross()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolateRotation (m_AMgr, this.gameObject, new Vector3 (0, 0, 0), new Vector3 (0, 0, 4), 2f, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction (new ActionInterpolateRotation (m_AMgr, this.gameObject, new Vector3 (0, 0, 4), new Vector3 (0, 0, 0), 2f, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add (s);
	}
	
	/// <summary>
	/// Squashes the y scale from 1 to 0.95 and back, leaving x and z at 1.
	/// </summary>
	public void InitBody()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolateScale (m_AMgr, this.gameObject, new Vector3 (1, 1, 1), new Vector3 (1, 0.95f, 1), 2f, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction (new ActionInterpolateScale (m_AMgr, this.gameObject, new Vector3 (1, 0.95f, 1), new Vector3 (1, 1, 1), 2f, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add (s);
	}
	
	
	/// <summary>
	/// When Update_LL on s returns false the serie is over, and Init starts the next 4-second
	/// cycle.
	/// </summary>
	void Update ()
	{				
		m_AMgr.Update ();
		if(!s.Update_LL())
		{
			Init();
		}
	}
}
	

/// <summary>
/// Identical behavior to Shepherd_1, with its own Effect enum, so edits to one class do not affect
/// the other.
/// </summary>
public class Shepherd_2 : MonoBehaviour
{
	public enum Effect 
	{
		Shield, 
		Body, 
		Cross
	}
	
	public Effect m;
	private ActionSerie s ;
	private ActionMgr m_AMgr = new ActionMgr();
	void Start ()
	{		
		Init ();
	}
	
	
	
	public void Init()
	{		
		switch (m) {
		case Effect.Shield:
			InitShield();
			break;
		case Effect.Body:
			InitBody();
			break;
		case Effect.Cross:
			InitCross();
			break;
		}
	}
	
	
	public void InitShield()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolatePosition (m_AMgr, this.gameObject, Vector3.zero, new Vector3 (0, -0.5f, 0), 2f, InterpolateFct.Equations.QuadEaseInOut, false));
		s.AddAction (new ActionInterpolatePosition (m_AMgr, this.gameObject, new Vector3 (0, -0.5f, 0), Vector3.zero, 2f, InterpolateFct.Equations.QuadEaseInOut, false));
		m_AMgr.Add (s);
	}
	
	public void InitCross()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolateRotation (m_AMgr, this.gameObject, new Vector3 (0, 0, 0), new Vector3 (0, 0, 4), 2f, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction (new ActionInterpolateRotation (m_AMgr, this.gameObject, new Vector3 (0, 0, 4), new Vector3 (0, 0, 0), 2f, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add (s);
	}
	
	public void InitBody()
	{
		s = new ActionSerie ();
		s.AddAction (new ActionInterpolateScale (m_AMgr, this.gameObject, new Vector3 (1, 1, 1), new Vector3 (1, 0.95f, 1), 2f, InterpolateFct.Equations.QuadEaseInOut));
		s.AddAction (new ActionInterpolateScale (m_AMgr, this.gameObject, new Vector3 (1, 0.95f, 1), new Vector3 (1, 1, 1), 2f, InterpolateFct.Equations.QuadEaseInOut));
		m_AMgr.Add (s);
	}
	
	
	void Update ()
	{				
		m_AMgr.Update ();
		if(!s.Update_LL())
		{
			Init();
		}
	}
}
