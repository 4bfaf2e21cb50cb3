/*
 * Slides an angle along the single line in context, snapping it to intersections where it would
 * form alternate interior angles with a parallel line, and applies the matching rule when the drag
 * ends; a second action shades an angle's opposite sectors. DragUpdate projects the pointer, picks
 * the nearer qualifying side, snaps, eases the angle's GameObject and moves macarons. It leaves
 * m_OrthoProj and the snap state for OnGUI, which draws the guide and a preview beam, and for
 * DragEnd, which acts on the last snap and sets done so Update_LL stops. ActionSablier starts,
 * updates and aborts its zone shapes together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionProjectAngleToLine : ActionBase
{
	protected float m_StartTime;
	ActionSerie m_LongestSerie;

	GameObject m_GO;

	EltAngleBase	m_Angle;		// Angle maitre.
	EltAngleBase	m_DragAngle;	// Angle selectionné.

	/// <summary>
	/// Time of the last switch between snapped and free; the easing in DragUpdate measures its
	/// elapsed time from here.
	/// </summary>
	float			LastChangeTime = 0.0f;
	bool			LastStateWasSnapped = false;
	bool			m_HasLeaveOnce = false;				// Une fois le point déclaré en snap, l'utilisateur à droit à almoins un update sans snap avant de pouvoir le resnap

	public bool		m_DoAction = true;

	/// <summary>
	/// m_OrthoProj starts at the angle vertex so OnGUI draws the guide through the vertex before
	/// any projection exists; m_DragAngle is the graph's matching element and supplies the vertex
	/// and sides used for macaron directions and snap checks.
	/// </summary>
	public ActionProjectAngleToLine(EltAngleBase _AngleBase)
	{
		m_Angle = _AngleBase;
		m_Angle.m_DrawElt = true;
		m_Angle.m_DrawCollision = false;

		m_OrthoProj = m_Angle.m_Pnt;
		m_DragAngle = (EltAngleBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt( _AngleBase, true ) ;

		m_ActThunMac = null;
		m_ThunderEffectComputed = false;
	}

	Vector2 Offset = Vector2.zero;
	Vector3 RefPos = Vector3.zero;
	/// <summary>
	/// Snap search radius in real units, divided in DragUpdate by the zoom factor clamped to at
	/// least 1: at zoom 2 it becomes 35, while at zoom 0.5 it stays 70.
	/// </summary>
	float	DistanceSnapInRealPos = 70.0f;
	float	SnapDuration = 0.4f;	// Temps du déplacement pour un snap en mouvement
	Vector2 m_FinalPntDecal = Vector2.zero;
	/// <summary>
	/// Both timers start now so the first easing measures from the start of the drag; a fresh
	/// macaron list and a cleared m_MacComputed make the next DragUpdate rebuild the macaron
	/// targets.
	/// </summary>
	public override void StartAction()
	{
		base.StartAction();
		m_StartTime = Time.time;
		LastChangeTime = Time.time;
		m_LEltMac = new List<EltMacaron>();
		m_MacComputed = false;
	}

	bool		done = false;

	/// <summary>
	/// Set by DragUpdate when the snapped point lies on one of the angle's lines and on the context
	/// line; DragEnd only acts on a snap when this is true.
	/// </summary>
	protected bool				m_Snapped = false;
	protected EltPoint			m_EltPointSnapped;
	protected bool				SnappedPointChanged = false;

	// action mac
	protected List<EltMacaron>	m_LEltMac;
	/// <summary>
	/// These lists are index-aligned with m_LEltMac: start position, target past the intersection,
	/// the intersection itself, and whether the macaron has reached its end. ComputeMacList appends
	/// to all of them together so the indexes stay matched.
	/// </summary>
	protected List<Vector2>		m_LEltMacStartPos;
	protected List<Vector2>		m_LEltPointToMac;
	protected List<Vector2>		m_LEltSnapPointToMac;
	protected List<bool>		m_DepDone;
	protected List<EltPoint>	m_LEltPointSnapable;
	protected bool				m_MacComputed;

	/// <summary>
	/// Last projection in real coordinates; DragUpdate moves it to the snapped point once snapping
	/// is allowed and resets it to the angle vertex when there is no projection.
	/// </summary>
	Vector2						m_OrthoProj = Vector2.zero;

	/// <summary>
	/// Keeps only the cargo lines whose support line is parallel to that of _cargoPara, then
	/// collects every point where _cargoSecante meets one of them. The result filters snap
	/// candidates in DragUpdate and the macaron snap check in UpdateMac.
	/// </summary>
	void ComputeSnapablePnt( EltCargoLine _cargoSecante, EltCargoLine _cargoPara )
	{
		// On calcule que les point qui interesse l'utilisateur, celui sur les secante à la para en fait.
		m_LEltPointSnapable = new List<EltPoint>();
		List<EltCargoLine> lSecanteToPara = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltCargoLine>();
		EltLine lineParallele = _cargoPara.GetLineSupport();
		for ( int i = 0 ; i < lSecanteToPara.Count ; ++i )
			if ( EltFunc.AreLinesParallel( lineParallele, lSecanteToPara[i].GetLineSupport() ) == false )
			{
				// Decrementing i after RemoveAt makes the next pass look at the element that
				// shifted into this slot, so none is skipped.
				lSecanteToPara.RemoveAt( i );
				--i;
			}

		for ( int i = 0 ; i < lSecanteToPara.Count ; ++i )
			m_LEltPointSnapable.AddRange( LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo( new EltCargoLine[] {_cargoSecante, lSecanteToPara[i]} ) );
	}

	/// <summary>
	/// Acts only when the current context matches one of the two cargo lines: that line becomes the
	/// secant for snap candidates and the other supplies the macarons. If neither matches,
	/// m_MacComputed stays false and DragUpdate calls this again on its next pass.
	/// </summary>
	void ComputeMacList( EltCargoLine _Cg1, EltCargoLine _Cg2 )
	{
		if ( m_LEltMac == null )
			m_LEltMac = new List<EltMacaron>();

		if ( m_LEltMacStartPos == null )
			m_LEltMacStartPos = new List<Vector2>();

		if ( EltBase.EltListComparaison( false, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[1]{_Cg1} ) )	// Si on projete sur paralleles
		{
			ComputeSnapablePnt( _Cg1, _Cg2 );

			// On recupere la liste des macaron en fonction de la elt da base
			List<EltMacaron> lBaseMac = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetLMacOnLine( _Cg2 );

			for ( int i = 0 ; i < lBaseMac.Count ; ++i )
				m_LEltMac.AddRange( LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetMacaronFromGroupID( lBaseMac[i].m_GroupID, null ) );

			m_LEltPointToMac = new List<Vector2>();
			m_LEltSnapPointToMac = new List<Vector2>();
			Vector2 dirMac = Vector2.zero;
			// The push direction is the reverse of the drag angle side parallel to the macaron
			// line; if neither side is parallel it stays zero and each target equals its
			// intersection point.
			if ( EltFunc.AreParallel( _Cg2.GetDirection(), m_DragAngle.m_Seg1 ) )
				dirMac = -m_DragAngle.m_Seg1;
			else if ( EltFunc.AreParallel( _Cg2.GetDirection(), m_DragAngle.m_Seg2 ) )
				dirMac = -m_DragAngle.m_Seg2;

			m_DepDone = new List<bool>();
			// On construit la cible des macaron, mais ils ne travelleront pas forcement jusqua la fin (juste asser pour trouver la direction générale du mouvement de la projection.
			for ( int i = 0 ; i < m_LEltMac.Count ; ++i )
			{
				// Each macaron's own line, through its point along its direction, is intersected
				// with the secant, and the target lies 100 units past that intersection along
				// dirMac. Example: intersection (10,0) with dirMac (0,-1) gives snap point (10,0)
				// and target (10,-100).
				List<EltPoint> lInter = LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo( new EltCargoLine[] { _Cg1, LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( m_LEltMac[i].m_Pnt, m_LEltMac[i].m_Direction ) } );
				if ( lInter != null && lInter.Count > 0 )
				{
					m_LEltSnapPointToMac.Add( lInter[0].m_Pos );
					m_LEltPointToMac.Add( lInter[0].m_Pos + dirMac*100.0f );
					m_LEltMacStartPos.Add( m_LEltMac[i].m_Pnt );
					m_DepDone.Add( false );
				}
				else
				{
					// A macaron whose line never meets the secant is removed and i is decremented,
					// so the next one is not skipped and the aligned lists stay in step.
					m_LEltMac.RemoveAt( i );
					--i;
				}
			}

			m_MacComputed = true;
		}
		else if ( EltBase.EltListComparaison( false, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[1]{_Cg2} ) )	// Si on projete sur la transversale
		{
			// Mirror of the branch above with the roles swapped: _Cg2 is the secant and the
			// macarons come from _Cg1.
			ComputeSnapablePnt( _Cg2, _Cg1 );

			// On recupere la liste des macaron en fonction de la elt da base
			List<EltMacaron> lBaseMac = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetLMacOnLine( _Cg1 );

			for ( int i = 0 ; i < lBaseMac.Count ; ++i )
				m_LEltMac.AddRange( LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetMacaronFromGroupID( lBaseMac[i].m_GroupID, null ) );

			m_MacComputed = true;

			m_LEltPointToMac = new List<Vector2>();
			m_LEltSnapPointToMac = new List<Vector2>();
			Vector2 dirMac = Vector2.zero;
			if ( EltFunc.AreParallel( _Cg1.GetDirection(), m_DragAngle.m_Seg1 ) )
				dirMac = -m_DragAngle.m_Seg1;
			else if ( EltFunc.AreParallel( _Cg1.GetDirection(), m_DragAngle.m_Seg2 ) )
				dirMac = -m_DragAngle.m_Seg2;
			else
				Debug.Log( "Meroum" );

			m_DepDone = new List<bool>();
			// On construit la cible des macaron, mais ils ne travelleront pas forcement jusqua la fin (juste asser pour trouver la direction générale du mouvement de la projection.
			for ( int i = 0 ; i < m_LEltMac.Count ; ++i )
			{
				List<EltPoint> lInter = LvInst.m_Inst.m_ELtGraphMgr.GetLPointFromCargo( new EltCargoLine[] { _Cg2, LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( m_LEltMac[i].m_Pnt, m_LEltMac[i].m_Direction ) } );
				if ( lInter != null && lInter.Count > 0 )
				{
					m_LEltSnapPointToMac.Add( lInter[0].m_Pos );
					m_LEltPointToMac.Add( lInter[0].m_Pos + dirMac*100.0f );
					m_LEltMacStartPos.Add( m_LEltMac[i].m_Pnt );
					m_DepDone.Add( false );
				}
				else
				{
					m_LEltMac.RemoveAt( i );
					--i;
				}
			}
		}
	}

	/// <summary>
	/// Moves each macaron from its start toward its target by a share of the global drag distance.
	/// t is the target's distance from the start divided by its distance from the drag angle's
	/// vertex; with 100 and 200, t is 0.5, and a DragDist of 40 puts the macaron 20 units along its
	/// path.
	/// </summary>
	void UpdateMac( Vector2 _proj )
	{
		if ( m_MacComputed && m_LEltMac.Count > 0 )
		{
			float DragDist = MouseUtil.Inst.m_DragDist;
			for ( int i = 0 ; i < m_LEltMac.Count ; ++i )
			{
				Vector2 dir = m_LEltPointToMac[i] - m_LEltMacStartPos[i];
				float length = dir.magnitude;

				float dist = Vector2.Distance( m_LEltPointToMac[i], m_LEltMacStartPos[i] );
				float distMac = Vector2.Distance( m_LEltMac[i].m_Pnt, m_LEltMacStartPos[i] );
				float t = dist/(Vector2.Distance( m_DragAngle.m_Pnt, m_LEltPointToMac[i] )*1.0f);
				// While the macaron has covered less than its path it follows the drag, unless the
				// projection snapped onto this macaron's own intersection point, in which case it
				// jumps to the target. Once it has gone its full length, the else branch pins it
				// to the target and marks it done, so it stays there.
				if ( dist > distMac && !m_DepDone[i] )
				{
					if ( m_Snapped	// On snap tout à la fin si le proj est snapped...				
						&& m_EltPointSnapped != null
						&& m_LEltPointSnapable.Contains( m_EltPointSnapped )	// Il fat aussi que ça soit un snap ptoential
						&& EqualUtil.AreSamePoint( m_EltPointSnapped.m_Pos, m_LEltSnapPointToMac[i], 1.0f ) 	// ET le bon bord (si on fat pas le test, les macaron s'arrete à la fin de leur destin, dès que la proj entre en snap.
						&& !EqualUtil.AreSamePoint( m_EltPointSnapped.m_Pos, m_DragAngle.m_Pnt, 1.0f ) )	// ET on checjk qui n'est pas snappé sur le drag (arriverais que des la selection on aurait un angel droit.
					{
						m_LEltMac[i].SetPos( m_LEltPointToMac[i] );
						m_DepDone[i] = true;
					}
					else
						m_LEltMac[i].SetPos( m_LEltMacStartPos[i] + DragDist* dir.normalized*t );
				}
				else
				{
					m_LEltMac[i].SetPos( m_LEltPointToMac[i] );
					m_DepDone[i] = true;
				}
			}
		}
	}

	/// <summary>
	/// Gathers the support line of every cargo line through any point on LineToExplore, and returns
	/// true if at least one of them is parallel to LineToTest without being that same line. With no
	/// points on LineToExplore the result is false.
	/// </summary>
	public bool GotParallele( EltLine LineToExplore, EltLine LineToTest )
	{
		bool isPara = false;

		List<EltLine> ltempLinePara = new List<EltLine>();
		List<EltPoint> ltempPnt = LvInst.m_Inst.m_ELtGraphMgr.GetLPntOnElt( LineToExplore ); 
		for ( int i = 0 ; i < ltempPnt.Count ; ++i )
		{
			List<EltCargoLine> ltempCargoLine = new List<EltCargoLine>();
			LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPnt( ltempPnt[i], ref ltempCargoLine );
			for ( int j = 0 ; j < ltempCargoLine.Count ; ++j )
				ltempLinePara.Add( ltempCargoLine[j].GetLineSupport() );
		}

		for ( int i = 0 ; i < ltempLinePara.Count ; ++i )
		{
			EltLine LineReturn = ltempLinePara[i];
			if ( !EltFunc.AreLinesSame( LineToTest, LineReturn ) &&
				 EltFunc.AreLinesParallel( LineToTest, LineReturn ) )
			{
				isPara = true;
			}
		}
		return isPara;
	}

	/// <summary>
	/// True only when the context holds exactly two elements and both are cargo lines; any other
	/// count, or an element that is not a cargo line, gives false.
	/// </summary>
	bool isContextReciproc()
	{
		int nbCargoInContext = LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext.Count;
		if ( nbCargoInContext != 2 )
			return false;
		
		EltCargoLine ActiveCargoLine	= LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[0] as EltCargoLine;
		EltCargoLine ActiveCargoLine2	= LvInst.m_Inst.m_CbMgr.m_ContextMgr.m_LEltCurrentContext[1] as EltCargoLine;
		if ( ActiveCargoLine == null || ActiveCargoLine2 == null )
			return false;

		return true;
	}
	
	bool		m_ThunderEffectComputed = false;
	ActionThunder m_ActThunMac;

	/// <summary>
	/// Returns false when neither alternate-interior theorem is active, when the context is not a
	/// single defined cargo line, or when neither side of the angle qualifies; otherwise returns
	/// true. It projects the pointer onto the context line, then onto the nearer qualifying side,
	/// snaps, eases the angle's GameObject and moves macarons.
	/// </summary>
	public bool DragUpdate(MouseUtil.Evt _Evt)
	{
		if ( CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAngles ) == false
			 && CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAnglesRec ) == false )
			return false;

		if ( CbMgr.m_Inst.m_ContextMgr.m_ContextDefine == false )
			return false;

		if ( CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count != 1 )
			return false;

		if ( ( CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] as EltCargoLine ) == null )
			return false;


		// From here on the drag owns the input: point effects and shape detection are turned off
		// and the latest touch pen stroke is cancelled.
		InputShapeMgr.m_AllowPointEffect = false;
		InputShapeMgr.m_CancelDetection = true;
		if ( TouchPenMgr.Instance.m_LTouchPen.Count != 0)
			TouchPenMgr.Instance.m_LTouchPen[TouchPenMgr.Instance.m_LTouchPen.Count -1].Cancel();

		EltLine ltemp					= ((EltCargoLine)(CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0])).GetLineSupport();
		// Projecting the pointer's real position onto the context line keeps the angle travelling
		// only along that line.
		Vector2 orthoProjDrag			= EltFunc.PntProjectedOnLine( _Evt.m_RealPos, ltemp.m_P1, ltemp.m_P2 );

		m_Angle.Draw();

		Vector2 projPnt					= orthoProjDrag;

		EltCargoLine lCargo1			= LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( m_Angle.m_Pnt, m_Angle.m_Seg1 );
		EltCargoLine lCargo2			= LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( m_Angle.m_Pnt, m_Angle.m_Seg2 );
		EltLine line1					= lCargo1.GetLineSupport();
		EltLine line2					= lCargo2.GetLineSupport();

		if ( !m_MacComputed )
			ComputeMacList( lCargo1, lCargo2 );


		bool isContextReciproc = this.isContextReciproc();

		// A side qualifies when some other line through its points is parallel to the opposite
		// side; outside the reciprocal case that side must also be in the context.
		bool parallele1					= GotParallele( line1, line2 );
		if ( !isContextReciproc )
			parallele1 &= CbMgr.m_Inst.m_ContextMgr.EltArePresentInContext( true, new EltBase[] { lCargo1 } );

		bool parallele2					= GotParallele( line2, line1);
		if ( !isContextReciproc )
			parallele2 &= CbMgr.m_Inst.m_ContextMgr.EltArePresentInContext( true, new EltBase[] { lCargo2 } );

		if ( parallele1 == false && parallele2 == false )
			return false;
		
		Vector2 projOrtho1				= EltFunc.PntProjectedOnLine( projPnt, line1.m_P1, line1.m_P2);
		Vector2 projOrtho2				= EltFunc.PntProjectedOnLine( projPnt, line2.m_P1, line2.m_P2 );

		Vector2 finalProjPnt			= new Vector2( 0.0f, 0.0f );

		// With both sides qualifying, the nearer projection wins. Example: distances 3 and 5 pick
		// projOrtho1. Equal distances leave finalProjPnt at zero, which the check below treats as
		// no projection.
		if ( parallele1 && parallele2 )
		{
			if ( Vector2.Distance( projPnt, projOrtho1 ) < Vector2.Distance( projPnt, projOrtho2 ) )
				finalProjPnt			= projOrtho1;
			else if ( Vector2.Distance( projPnt, projOrtho1 ) > Vector2.Distance( projPnt, projOrtho2 ) )
				finalProjPnt			= projOrtho2;
		}
		else if ( parallele1 )
			finalProjPnt					= projOrtho1;
		else if ( parallele2 )
			finalProjPnt					= projOrtho2;
		
	
		// The zero vector doubles as no projection, so a projection landing exactly on the origin
		// also takes the else branch.
		if ( finalProjPnt != new Vector2( 0.0f, 0.0f ) )
		{
			Vector2 realFinalPntPos			= finalProjPnt;
			m_OrthoProj						= finalProjPnt;
			finalProjPnt					= GUIUtil.V2RealToV3Cam( finalProjPnt );

			EltPoint ltemp2					= LvInst.m_Inst.m_SnapMgr.GetSnapPoint( m_OrthoProj, DistanceSnapInRealPos / Mathf.Max(1.0f, GUIUtil.m_ZoomFactor ), SnapMgr.AcceptSnap.NoTarget);

			// Leaving a previously snapped point, for another one or for none, un-stones it and
			// flags the change.
			if ( m_EltPointSnapped != null && ltemp2 != m_EltPointSnapped )
			{
				SnappedPointChanged = true;
				((SkinPntBase)m_EltPointSnapped.m_SkinBase).SetIsStoned( false );
			}
			else
				SnappedPointChanged = false;

			m_EltPointSnapped				= ltemp2;

			// Candidates outside the list built by ComputeSnapablePnt are dropped, so only
			// intersections of the secant with lines parallel to the other side can snap.
			if ( m_LEltPointSnapable != null 
				 && m_LEltPointSnapable != null
				 && !m_LEltPointSnapable.Contains( m_EltPointSnapped ) )
					m_EltPointSnapped = null;

			if ( SnappedPointChanged )
				m_HasLeaveOnce = true;

			Vector3 newPos = Vector2.zero;
			EltCargoLine lcargo = ( EltCargoLine )CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
			if ( m_Angle != null && m_Angle.m_GO != null )
			{
				// A snap counts only if the point lies on one of the angle's lines and within 1.0
				// of the context line.
				if ( m_EltPointSnapped != null &&
					((EltFunc.LineTouchPnt( m_EltPointSnapped.m_Pos, line1 ) && lcargo.DoTouch(m_EltPointSnapped.m_Pos, 1.0f))
					 || (EltFunc.LineTouchPnt( m_EltPointSnapped.m_Pos, line2 ) && lcargo.DoTouch(m_EltPointSnapped.m_Pos, 1.0f))) )
				{
					m_Snapped = true;

					// The point is stoned only once, never when it coincides with the drag angle's
					// vertex within 0.001, and ActionPntIsStoned is queued at the same time.
					if ( ((SkinPntBase)m_EltPointSnapped.m_SkinBase).GetIsStoned() == false 
						 && !EqualUtil.AreSamePoint( m_EltPointSnapped.m_Pos, m_DragAngle.m_Pnt, 0.001f ) )
					{
						((SkinPntBase)m_EltPointSnapped.m_SkinBase).SetIsStoned( true );
						LvInst.m_Inst.m_ActMgr.Add( new ActionPntIsStoned(ltemp2) );
					}

					// Until m_HasLeaveOnce is set, the angle keeps following the plain projection
					// even while snapped, and m_OrthoProj is not moved to the snapped point.
					if ( m_HasLeaveOnce )
					{
						newPos = GUIUtil.V2RealToV3Cam( m_EltPointSnapped.m_Pos );
						m_OrthoProj = m_EltPointSnapped.m_Pos;
					}
					else
						newPos = new Vector3( finalProjPnt.x, finalProjPnt.y, 15.0f );


					// Entering the snapped state or switching to another point restarts the easing
					// clock, so the move to the new target lasts SnapDuration.
					if ( LastStateWasSnapped == false || SnappedPointChanged )
					{
						RefPos = m_Angle.m_GO.transform.position;
						LastChangeTime = Time.time;
						LastStateWasSnapped = true;
					}
				}
				else
				{
					m_Snapped = false;
					newPos = new Vector3( finalProjPnt.x, finalProjPnt.y, 15.0f );

					if ( LastStateWasSnapped )
					{
						RefPos = m_Angle.m_GO.transform.position;
						LastChangeTime = Time.time;
						LastStateWasSnapped = false;
					}

					m_HasLeaveOnce = true;
				}

				// Elapsed time is capped at SnapDuration and the start is re-read from the current
				// position on every call, so each call eases from where the angle is now toward
				// newPos. Example: 0.1 s after a change, movingTime is 0.1 of 0.4; after 0.5 s it
				// stays at 0.4.
				float movingTime = Mathf.Min( Time.time - LastChangeTime, SnapDuration );
				RefPos			= m_Angle.m_GO.transform.position;
				float cx 		= InterpolateFct.Interpol(	InterpolateFct.Equations.CubicEaseOut,
																	movingTime, RefPos.x,
																	newPos.x - RefPos.x,
																	SnapDuration );
					float cy 		= InterpolateFct.Interpol(	InterpolateFct.Equations.CubicEaseOut,
																	movingTime, RefPos.y,
																	newPos.y - RefPos.y,
																	SnapDuration );			
					float cz 		= InterpolateFct.Interpol(	InterpolateFct.Equations.CubicEaseOut,
																	movingTime, RefPos.z,
																	newPos.z - RefPos.z,
																	SnapDuration );
	
				Vector3 newCamPos	= new Vector3( cx, cy, cz );
				m_Angle.m_GO.transform.position		= newCamPos;
			}

			// Macarons only move under the reciprocal theorem.
			if ( CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAnglesRec ) )
			{
				UpdateMac( realFinalPntPos );
			}
		}
		else
			m_OrthoProj = m_Angle.m_Pnt;

		return true;
	}

	/// <summary>
	/// Draws only while the context is a single defined cargo line and the filter matches the drag
	/// angle; it returns true on every path, including the early exit below.
	/// </summary>
	public override bool OnGUI()
	{
		if ( m_Angle != null
			 && CbMgr.m_Inst.m_ContextMgr.m_ContextDefine
			 && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1
			 && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] as EltCargoLine != null 
			 && EltBase.EltListComparaison( false, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[1] { m_DragAngle } ) )
		{
			EltCargoLine lcargo = (EltCargoLine)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
			Vector2 otherDir = Vector2.zero;
			Vector2 dirMac = Vector2.zero;
			// The side lying along the context line, in either orientation within 0.001, gives
			// dirMac; the other side gives otherDir, the direction of the guide and of the line
			// whose macarons are previewed.
			if ( EqualUtil.AreSameDirection( lcargo.GetDirection(), m_Angle.m_Seg1, 0.001f ) 
				 || EqualUtil.AreSameDirection( lcargo.GetDirection(), -m_Angle.m_Seg1, 0.001f ) )
			{
				otherDir = m_Angle.m_Seg2;
				dirMac = m_Angle.m_Seg1;
			}
			else
			{
				otherDir = m_Angle.m_Seg1;
				dirMac = m_Angle.m_Seg2;
			}

			Color prevColor = GUI.color;
			Color finalCol = Color.white;

			GUI.color = finalCol;
			List<EltMacaron> l_mac = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetLMacOnLine( LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( m_Angle.m_Pnt, otherDir ) );
			Color colmask = Color.white;
			colmask.a = 0.15f;
			
			// Faint guide 2000 units long through m_OrthoProj along otherDir; its width of 12 is
			// scaled down by zoom below 1, so at zoom 0.5 it is 6.
			DrawMgr.DrawLine( GUIUtil.AdaptRealToScreen( m_OrthoProj + otherDir * -1000.0f ),
								GUIUtil.AdaptRealToScreen( m_OrthoProj + otherDir * 1000.0f ), 12.0f*Mathf.Min( 1.0f, GUIUtil.m_ZoomFactor) , colmask, DrawMgr.AdaptMode.No);

			if ( CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAnglesRec ) 
				 && l_mac != null
				 && l_mac.Count > 0 
				 )
			{
				Vector2 intersection = new Vector2();
				// The preview macaron sits where the first macaron's line along dirMac meets the
				// guide; when the lines do not intersect, drawing stops early.
				bool borderIntersect = EltFunc.IntersectLineLine( ref intersection, l_mac[0].m_Pnt, l_mac[0].m_Pnt + dirMac, m_OrthoProj, m_OrthoProj + otherDir);
				if (!borderIntersect)
					return true;

				// The material's alpha factor is lowered to 0.5 only for this draw, then put back
				// to its previous value.
				float entryalpha = l_mac[0].m_Material.GetFloat( "_FactorAlpha" );
				l_mac[0].m_Material.SetFloat( "_FactorAlpha", 0.5f );
				
				l_mac[0].DrawMe( intersection );

				l_mac[0].m_Material.SetFloat( "_FactorAlpha", entryalpha );

				// The beam is created once per action, and later frames only move its endpoints;
				// after DragEnd aborts and nulls it, the flag stays true, so it is not created
				// again.
				if ( !m_ThunderEffectComputed )
				{
					if ( m_ActThunMac == null )
					{
						m_ThunderEffectComputed = true;
						m_ActThunMac = new ActionThunder( l_mac[0].m_Pnt, intersection, -1.0f );
						m_ActThunMac.SetSnapAlpha( 0.0f );
						m_ActThunMac.SetBeamTintColor( ActionThunder.GetColorRGBFromHSV( l_mac[0].m_HSV, 1.0f), false);
						m_ActThunMac.m_PlaySound = false;
						LvInst.m_Inst.m_ActMgr.Add( m_ActThunMac );
					}
				}
				else
				{
					if ( m_ActThunMac != null )
					{
						m_ActThunMac.SetPnt1( l_mac[0].m_Pnt );
						m_ActThunMac.SetPnt2( intersection );
					}
				}
			}

			GUI.color = prevColor;
		}

		return true;
	}

	/// <summary>
	/// For each point, takes the two lines through it along the angle's sides and keeps the one
	/// that does not pass through the other point. Example: if P2 lies on P1's seg1 line, P1
	/// contributes its seg2 line. A missing cargo line drops that point's entry, so the list can
	/// hold 0, 1 or 2 lines.
	/// </summary>
	public List<EltLineBase> GetTwoPara( Vector2 P1, Vector2 P2, Vector2 Dir1, Vector2 Dir2 )
	{
		List<EltLineBase> ltemp = new List<EltLineBase>();
		
		EltCargoLine cargo1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( P1, m_Angle.m_Seg1 );
		EltCargoLine cargo2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( P1, m_Angle.m_Seg2 );
		EltCargoLine cargo3 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( P2, m_Angle.m_Seg1 );
		EltCargoLine cargo4 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection( P2, m_Angle.m_Seg2 );
		EltLineBase line1 = null;
		EltLineBase line2 = null;
		EltLineBase line3 = null;
		EltLineBase line4 = null;
		if ( cargo1 != null )
			line1 = cargo1.GetLineSupport();
		if ( cargo2 != null )
			line2 = cargo2.GetLineSupport();
		if ( cargo3 != null )
			line3 = cargo3.GetLineSupport();
		if ( cargo4 != null )
			line4 = cargo4.GetLineSupport();

		if ( line1 != null && line2 != null )
		{
			if ( EltFunc.LineTouchPnt( P2, line1 ) )
				ltemp.Add( line2 );
			else
				ltemp.Add( line1 );
		}

		if ( line3 != null && line4 != null )
		{
			if ( EltFunc.LineTouchPnt( P1, line3 ) )
				ltemp.Add( line4 );
			else
				ltemp.Add( line3 );
		}
		return ltemp;
	}

	/// <summary>
	/// Reads the snap state left by the last DragUpdate. A snap onto a point other than the vertex
	/// either creates the reciprocal angle, when it does not yet exist and the reciprocal theorem
	/// is active, or confirms alternate interior angles on an existing one; in every path the
	/// preview beam is aborted and done is set.
	/// </summary>
	public void DragEnd(MouseUtil.Evt _Evt)
	{
		if ( m_EltPointSnapped != null)
			((SkinPntBase)m_EltPointSnapped.m_SkinBase).SetIsStoned( false );

		// When macarons were computed they may have moved, so the collision manager's counter is
		// incremented.
		if (m_MacComputed )
			LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;

		if (m_Snapped)
		{
			EltAngleBase ltempCopy = new EltAngleBase( m_EltPointSnapped.m_Pos, m_Angle.m_Seg1, m_Angle.m_Seg2 , EltBase.State.Constructed);
			if ( ltempCopy.m_Pnt != m_Angle.m_Pnt )
			{
				List<EltLineBase> lResultTP = GetTwoPara( m_Angle.m_Pnt, m_EltPointSnapped.m_Pos, m_Angle.m_Seg1, m_Angle.m_Seg2);
				bool isAlreadyExisting = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt( ltempCopy, false) != null;

				if ( !isAlreadyExisting && CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAnglesRec ) )
				{
					// Both lines are needed to compare macarons, so with fewer than two the rule
					// is dropped and the preview thunder is aborted here before returning.
					if ( lResultTP.Count < 2 )
					{
						if ( m_ActThunMac != null )
						{
							m_ActThunMac.Abort();
							m_ActThunMac = null;
						}
						done = true;
						return;
					}

					// The reciprocal rule applies only when both parallel candidates carry the
					// same macaron.
					bool lineIsMach = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron( new EltLineBase[] { lResultTP[0], lResultTP[1] } );

					if ( lineIsMach )
					{
						RlCreateAngle rAngle = new RlCreateAngle();
						// The new angle is built from the sub-segments at the snapped point along
						// each side, found with tolerance 0.01; the swish plays whether or not the
						// rule created it.
						EltLineBase segmentSnap = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir( m_EltPointSnapped.m_Pos, m_Angle.m_Seg1, 0.01f);
						EltLineBase segmentNonSnap = LvInst.m_Inst.m_ELtGraphMgr.GetSubSegFromPntDir( m_EltPointSnapped.m_Pos, m_Angle.m_Seg2, 0.01f);
						bool created = rAngle.ExecuteRule( LvInst.m_Inst.m_ELtGraphMgr, new EltBase[] { segmentSnap, segmentNonSnap});

						if ( created )
						{
							HpMgr.NotifyRuleExecuted( "Reciprocal_AngleAlterneInterne", m_DragAngle);
							LvInst.m_Inst.m_ActMgr.Add( new ActionMacaronAltInterne( lResultTP[0], lResultTP[1], m_Angle.m_Pnt, ltempCopy.m_Pnt ) );
						}

						GOMusicMgr.PlayClip2D("Sounds/Gameplay/Swish",1f,false);
					}
				}
				else if ( ( isAlreadyExisting && CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.AltIntAngles ) )
						  && lResultTP.Count >= 2
						  && LvInst.m_Inst.m_CbMgr.m_InputMgr.TestParallel( lResultTP[0], lResultTP[1] ) )
				{
					// Uses the last two macarons in the graph's list: the last goes to the snapped
					// point and the one before it to the drag angle's vertex, and the beam's tint
					// follows the last.
					List<EltMacaron> lMac = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltMacaron>();
					LvInst.m_Inst.m_ActMgr.Add( new ActionCreateMac( m_EltPointSnapped.m_Pos, lMac[lMac.Count-1] ) );
					LvInst.m_Inst.m_ActMgr.Add( new ActionCreateMac( m_DragAngle.m_Pnt, lMac[lMac.Count-2] ) );

					ActionThunder actTh = new ActionThunder( m_DragAngle.m_Pnt, m_EltPointSnapped.m_Pos, 0.5f );
					actTh.SetBeamTintColor( ActionThunder.GetColorRGBFromHSV( lMac[lMac.Count-1].m_HSV, 1.0f ), false );
					actTh.SetSnapAlpha( 0.0f );
					actTh.SetFadeOut( true, 0.3f );
					actTh.m_PlaySound = false;
					LvInst.m_Inst.m_ActMgr.Add( actTh );

					// The clone keeps the drag angle's other data but takes the snapped pose, so
					// the notification can pair the original angle with its alternate.
					EltAngleBase drag		= (EltAngleBase)m_DragAngle.Clone();
					drag.m_Seg1				= ltempCopy.m_Seg1;
					drag.m_Seg2				= ltempCopy.m_Seg2;
					drag.m_Pnt				= ltempCopy.m_Pnt;
					drag.m_AngleValue		= ltempCopy.m_AngleValue;

					HpMgr.NotifyRuleExecuted( "AngleAlterneInterne", EltBase.GetLEltFromAElt( new EltBase[]{ m_DragAngle, drag } ), EltBase.GetLEltFromAElt( new EltBase[]{ lMac[lMac.Count-1], lMac[lMac.Count-2] } ) );
				}
			}
		}

		// Like the early return above, this aborts the preview beam so it does not outlive the
		// drag.
		if ( m_ActThunMac != null )
		{
			m_ActThunMac.Abort();
			m_ActThunMac = null;
		}

		done = true;
	}
	
	/// <summary>
	/// Reports false once DragEnd has set done.
	/// </summary>
	public override bool Update_LL()
	{				
		return !done;
	}
}

// SABLIIIIEEERRRRR-----------------------
public class ActionSablier : ActionBase
{
	/// <summary>
	/// Starts false and becomes true in StartAction; Update_LL recomputes it on every call and ends
	/// the action on the call after it turns false.
	/// </summary>
	public bool m_DoAction	= false;
	private EltAngleBase m_AngleSource;
	/// <summary>
	/// When true, keeps the zones shown whatever the angle's state or the context size.
	/// </summary>
	public bool m_ForceDisplay;

	private List<ActionAngleZoneShape> m_LActZone;

	public ActionSablier( EltAngleBase _angleSource )
	{
		m_AngleSource = _angleSource;
		m_LActZone = new List<ActionAngleZoneShape>();
	}

	/// <summary>
	/// Always shades the angle's own sector and its vertically opposite sector, each bounded by
	/// rays 1000 units long. For a 90 degree angle with OppAngles90 active, the hues shift by 30,
	/// 60 and 120 and the two remaining quadrants are added; a hue of 200 gives 230, 260 and 320.
	/// </summary>
	public override void StartAction ()
	{
		m_DoAction = true;
		Vector2 poin = m_AngleSource.m_Pnt;
		HSV color = m_AngleSource.GetHSVAngle();
		HSV lcolor2 = new HSV( m_AngleSource.GetHSVAngle() );
		HSV lcolor3 = new HSV( m_AngleSource.GetHSVAngle() );
		HSV lcolor4 = new HSV( m_AngleSource.GetHSVAngle() );

		if ( m_AngleSource.m_AngleValue == 90.0f 
			 && CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.OppAngles90 ) )
		{
			lcolor2.h += 30.0f;
			lcolor3.h += 60.0f;
			lcolor4.h += 120.0f;
		}
		m_LActZone.Add( new ActionAngleZoneShape( poin, m_AngleSource.m_Pnt + m_AngleSource.m_Seg1 * 1000.0f, m_AngleSource.m_Pnt + m_AngleSource.m_Seg2 * 1000.0f, color, 1.0f) );
		m_LActZone.Add( new ActionAngleZoneShape( poin, m_AngleSource.m_Pnt + m_AngleSource.m_Seg1 * -1000.0f, m_AngleSource.m_Pnt + m_AngleSource.m_Seg2 * -1000.0f, lcolor2, 1.0f) );
		if ( m_AngleSource.m_AngleValue == 90.0f && CbMgr.m_Inst.m_InputMgr.IsTheoremActive( CbInputMgr.Theorem.OppAngles90 ) )
		{
			m_LActZone.Add( new ActionAngleZoneShape( poin, m_AngleSource.m_Pnt + m_AngleSource.m_Seg1 * -1000.0f, m_AngleSource.m_Pnt + m_AngleSource.m_Seg2 * 1000.0f, lcolor3, 1.0f) );
			m_LActZone.Add( new ActionAngleZoneShape( poin, m_AngleSource.m_Pnt + m_AngleSource.m_Seg1 * 1000.0f, m_AngleSource.m_Pnt + m_AngleSource.m_Seg2 * -1000.0f, lcolor4, 1.0f) );
		}

		for ( int i = 0 ; i < m_LActZone.Count ; ++i)
			m_LActZone[i].StartAction();
	}

	/// <summary>
	/// Updates the zones first and only then recomputes m_DoAction, so when the condition fails the
	/// zones still draw on that call and EndAction runs on the next one. The condition holds while
	/// the source exists and either display is forced or the angle is contextible with exactly two
	/// context elements.
	/// </summary>
	public override bool Update_LL ()
	{
		if ( m_DoAction == false)
		{
			EndAction();
			return false;
		}

		if ( m_LActZone != null)
		{
			for ( int i = 0 ; i < m_LActZone.Count ; ++i)
				m_LActZone[i].Update_LL();
		}

		m_DoAction = m_AngleSource != null && ( m_ForceDisplay || ( m_AngleSource.GetState() == EltBase.State.Contextible && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 2 ) );
		return true;
	}

	
	/// <summary>
	/// Stops and aborts every zone, skipping null entries; the list itself is kept.
	/// </summary>
	public override void EndAction ()
	{
		if ( m_LActZone != null)
		{
			for ( int i = 0 ; i < m_LActZone.Count ; ++i)
			{
				if ( m_LActZone[i] != null )
					m_LActZone[i].m_DoAction = false;

				if ( m_LActZone[i] != null )
					m_LActZone[i].Abort();
			}
		}
	}
}
