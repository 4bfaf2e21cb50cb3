/*
 * Animates one length turning into another that shares an endpoint with it. A clone of the start
 * length rotates about the shared point until its free end reaches the destination's free end. The
 * constructor finds the pivot, both free ends and the sweep angle, and picks a random easing.
 * Update_LL eases the current angle over m_Duration, rotates the free end counterclockwise and
 * writes it into the clone; OnGUI draws the clone. EndAction takes effect only once: it makes the
 * destination drawable, increments the collision-compute counter and queues a 0.5 s wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActCbSweepLength : ActCbSelectBase {
	/// <summary>
	/// 666 × 1e-3 gives 0.666 s for every sweep.
	/// </summary>
	public static float m_Duration = 666*1e-3f;

	// Sweeping is from SrcLenth to DestLength
	private EltLength m_DestLength;
	private EltLength m_SweepingLength;
	
	private float m_Angle;
	private float m_CrtAngle;
	
	private Vector2 m_PivotPos = Vector2.zero;
	private Vector2 m_StartLenPt = Vector2.zero;
	private Vector2 m_DestLenPt = Vector2.zero;
	
	private Vector2 m_MovingPt = Vector2.zero;
	
	/// <summary>
	/// True when the clone's P1 is the pivot, so its P2 is the end that moves.
	/// </summary>
	private bool m_IsSweepLenPivotP1 = true;
	
	/// <summary>
	/// Guards EndAction so its effects happen once even if it is called repeatedly; StartAction
	/// clears it.
	/// </summary>
	private bool EndActionDone = false;
	
	private InterpolateFct.Equations m_InterpType = InterpolateFct.Equations.Linear;
	static InterpolateFct.Equations[] m_InterpFctType = new InterpolateFct.Equations[] { 
		InterpolateFct.Equations.BounceEaseOut,
		InterpolateFct.Equations.CubicEaseIn,
		InterpolateFct.Equations.CubicEaseOut,
		InterpolateFct.Equations.QuadEaseIn,
		InterpolateFct.Equations.ExpoEaseOut,
	};
	
	public ActCbSweepLength( EltLength _StartLength, EltLength _DestLength) {
		
		m_DestLength = _DestLength;
		m_SelectionDuration = m_Duration;
	
	    List<Vector2> StartLengthPts = new List<Vector2>();
		StartLengthPts.Add(_StartLength.m_P1);
		StartLengthPts.Add(_StartLength.m_P2);
		
		List<Vector2> DestLengthPts = new List<Vector2>();
		DestLengthPts.Add(m_DestLength.m_P1);
		DestLengthPts.Add(m_DestLength.m_P2);

		// static pivot
		bool FoundCommonPoint = false;
		m_PivotPos = StartLengthPts[0];
		// Endpoints are compared in order: start P1 against dest P1 and then dest P2, then start
		// P2. The first pair within 0.001 becomes the pivot.
		for (int i =0; (i < StartLengthPts.Count) && (false == FoundCommonPoint); ++i) {
			Vector2 StartPt = StartLengthPts[i];
			for (int j =0; (j < DestLengthPts.Count) && (false == FoundCommonPoint); ++j) {
				Vector2 DestPt = DestLengthPts[j];
				if (EqualUtil.AreSamePoint(StartPt, DestPt, 0.001f)) {
					m_PivotPos = new Vector2(StartPt.x, StartPt.y);
					FoundCommonPoint = true;
				}
			}
		}
		
		// Lengths with no shared end are not animated: the constructor aborts and leaves the clone
		// null.
		if (false == FoundCommonPoint) {
			Debug.LogWarning("couldn't find a common point for animation pivot");
			this.Abort();
			return;
		}
		
		// sweep length : that one is created, maneuvered and destroyed 
		// for starters we are not allowing one length to turn into another
		m_SweepingLength = (EltLength)_StartLength.Clone();
		m_SweepingLength.m_DrawCollision = false;
		
		m_IsSweepLenPivotP1 = (EqualUtil.AreSamePoint(m_SweepingLength.m_P1, m_PivotPos, 0.001f) ? true : false);
		
		
		// second point
		m_StartLenPt = _StartLength.m_P1;
		// The start's free end is whichever of its points is not the pivot; the destination's is
		// found the same way below.
		if ( EqualUtil.AreSamePoint(m_PivotPos, _StartLength.m_P1, 0.001f)) {
			m_StartLenPt = _StartLength.m_P2;
		}
		
		m_DestLenPt = _DestLength.m_P1;
		if ( EqualUtil.AreSamePoint(m_PivotPos, _DestLength.m_P1, 0.001f)) {
			m_DestLenPt = _DestLength.m_P2;
		}

		Vector2 v1 = m_PivotPos - m_StartLenPt;
		Vector2 v2 = m_PivotPos - m_DestLenPt;
		
		// Treated as degrees in Update_LL, where it is converted with Deg2Rad.
		m_Angle = MathUtil.GetAngle(v1, v2, true);
		
		m_MovingPt = m_StartLenPt;
		
		// The timer starts here, and base.StartAction restarts it.
		m_StartTime = Time.time;
		
		// generate a random easing for the animation
		m_InterpType = GetRandomInterpFctType();
	}
	
	public override void StartAction() {
		base.StartAction();

		EndActionDone = false;
	}
	
	private InterpolateFct.Equations GetRandomInterpFctType() {
		int length = m_InterpFctType.Length;
		// The integer Range excludes its upper bound, so the index is 0 to 4.
		int RandIdx = UnityEngine.Random.Range(0, length);
		return ( m_InterpFctType[RandIdx] );
	}
	
	public override void EndAction() {
		
		if (!EndActionDone) {
			EndActionDone = true;
		
			m_DestLength.m_DrawElt = true;
			LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;
	
			ActionSerie ActS = new ActionSerie();
			ActS.AddAction(new ActionWait(0.5f));
			
			ActionDelegate Act = new ActionDelegate();
			Act.StartActionEvent += () => {
				m_SweepingLength.m_DrawElt = false;
				m_SweepingLength = null;
			};
			
			LvInst.m_Inst.m_ActMgr.Add(ActS);
		}
	}
	
	public override bool Update_LL() {
		
		if (TimerHasFinish()) {
			EndAction();
			return false;
		}
		
		float ProgressTime = Time.time - m_StartTime;
		// Past m_SelectionDuration, m_CrtAngle keeps its last eased value, so the moving end holds its
		// place until the timer ends.
		if ( ProgressTime < m_SelectionDuration) {
			// Before the duration ends, Repeat leaves the elapsed time unchanged, so the angle
			// eases from 0 to m_Angle.
			float TimeEase = Mathf.Repeat(Time.time - m_StartTime, m_SelectionDuration);
			m_CrtAngle = InterpolateFct.Interpol(m_InterpType, TimeEase,0,m_Angle,m_SelectionDuration);
		}
		
		// counter clockwise rotation
		float Angle = m_CrtAngle * Mathf.Deg2Rad;
		// Standard counterclockwise rotation of the start's free end about the pivot; for example,
		// pivot (0,0), free end (1,0) and 90° give (0,1).
		m_MovingPt.x = Mathf.Cos(Angle) * (m_StartLenPt.x - m_PivotPos.x) 
			- Mathf.Sin(Angle) * (m_StartLenPt.y - m_PivotPos.y) + m_PivotPos.x;
		m_MovingPt.y = Mathf.Sin(Angle) * (m_StartLenPt.x - m_PivotPos.x) 
			+ Mathf.Cos(Angle) * (m_StartLenPt.y - m_PivotPos.y) + m_PivotPos.y;
		
		
		// Only the clone's free end moves; its pivot end stays in place.
		if (m_IsSweepLenPivotP1) {
			m_SweepingLength.m_P2 = m_MovingPt; 
		}
		else {
			m_SweepingLength.m_P1 = m_MovingPt; 			
		}
		
		// recompute cached points
		((SkinNightLength)m_SweepingLength.m_SkinBase).ForceRecomputLPnt();
		
		return true;
	}
	
	public override bool OnGUI() {
		
		// Collision drawing is switched off again before every draw of the clone.
		m_SweepingLength.m_DrawCollision = false;
		m_SweepingLength.Draw();
		
		return ( base.OnGUI());
	}
	
	public Vector2 GetMovingPnt() {
		return ( m_MovingPt);
	}
	
}
