/*
 * Animates drawing a line-like element over a set duration by following a particle action. As the
 * particle moves, it advances the points it passes and collects coins lying on its path. The
 * constructor swaps in a matching element that already exists in the graph manager; if none is
 * found, it keeps the given element and draws it itself in OnGUI. Each update snaps the particle's
 * position to nearby points and records each point under m_FrameID so it advances once. It then
 * tests each coin against the particle's last movement segment. EndAction handles listed points
 * not yet crossed and resets the skin.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionDrawLine3 : ActionBase
{
	bool m_DoAction = false;
	/// <summary>
	/// Set only when no existing element was found, so OnGUI must draw m_Elt itself.
	/// </summary>
	public bool m_DrawElt = false;
	public EltBase m_Elt = null;

	float m_TimeStart = 0f;
	float m_TimeLength = 0f;

	bool m_forward = true;

	ActionDrawEltParticle m_ActP = null;

	/// <summary>
	/// Real positions of the points this line may light up; a snapped point is handled only if its
	/// position equals one of these exactly.
	/// </summary>
	List <Vector2> m_LPnt = null;

	bool m_IsACircle = false;

	bool m_DrawParticle = true;

	/// <summary>
	/// Key of the animation manager's list of points already crossed; different keys track
	/// crossings separately.
	/// </summary>
	public string m_FrameID = string.Empty;

	public ActionDrawLine3 ( EltBase _elt, float TimeLength, bool _forward, bool _DrawParticle = true, List<Vector2> _lVec = null )
	{
		m_Elt = _elt;
		m_TimeLength = TimeLength;

		m_forward = _forward;
		m_Elt.m_DrawElt = false;

		m_LPnt = new List<Vector2>();

		EltBase elt_to_draw = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt, true ) ;

		if ( elt_to_draw != null )
			m_Elt = elt_to_draw;
		else
			m_DrawElt = true;

		if ( _lVec != null )
			SetLPnt(_lVec);

		SkinLineBase sl = m_Elt.m_SkinBase as SkinLineBase;
		sl.m_PercentVisible = 0f;

		m_DrawParticle = _DrawParticle;
	}

	public override void StartAction ()
	{
		// m_forward becomes a direction of +1 or -1 for the particle, which runs for m_TimeLength
		// seconds.
		m_ActP = new ActionDrawEltParticle ( m_Elt, m_TimeLength, m_forward ? 1 : -1);
		m_ActP.StartAction();
		m_ActP.SetParticle(m_DrawParticle);

		m_DoAction = true;

		m_TimeStart = Time.time;

		m_Elt.m_DrawElt = true;

		m_IsACircle = ( m_Elt.GetType() == typeof(EltCircle) );
	}

	/// <summary>
	/// True when _pnt is in the list stored under m_FrameID; a null list means nothing has been
	/// crossed yet.
	/// </summary>
	bool PntEvenCrossed ( EltPoint _pnt )
	{
		List <EltPoint> lp = LvInst.m_Inst.m_AnimMgr.GetLPntFromID ( m_FrameID );

		if ( lp != null )
		{
			for ( int i = 0; i < lp.Count; ++i ){

				if ( lp[i] == _pnt ){
					return true;
				}
			}
		}

		return false;
	}

	public override bool Update_LL ()
	{
		// Example: a 2 s length with 0.5 s elapsed gives 0.25; values past 1 are clamped to 1.
		float ratio = ( Time.time - m_TimeStart ) / m_TimeLength;

		ratio = ratio > 1f ? 1f : ratio;

		if ( ratio < 1f )
		{
			// The particle's screen position is converted to real coordinates and snapped within
			// radius 35 to any kind of point.
			EltPoint snap_pnt = LvInst.m_Inst.m_SnapMgr.
				GetSnapPoint( GUIUtil.AdaptScreenToReal(m_ActP.GetScreenPos() ), 
				             
				             35f, SnapMgr.AcceptSnap.All, 0);

			if ( snap_pnt != null && !PntEvenCrossed(snap_pnt) && ListContainPnt(snap_pnt))
			{
				// Steps: a hidden point becomes visible; a visible Target becomes Target2; a
				// Target2 becomes TargetComplete, minimized and unstoned. Each step adds a zoom
				// effect.
				if ( !snap_pnt.m_DrawElt && !PntEvenCrossed(snap_pnt) )
				{
					snap_pnt.m_DrawElt = true;
					LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( snap_pnt, ActionPointZoom.FxType.Creation ) );
				}

				else if ( snap_pnt.GetState() == EltBase.State.Target )
				{
					snap_pnt.SetState ( EltBase.State.Target2, true );

					LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( snap_pnt, ActionPointZoom.FxType.Creation ) );
				}
				else if ( snap_pnt.GetState() == EltBase.State.Target2 ) {

					snap_pnt.SetState ( EltBase.State.TargetComplete, true );
					snap_pnt.SetMinimized(true);

					(snap_pnt.m_SkinBase as SkinPntBase).SetIsStoned(false);

					LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( snap_pnt, ActionPointZoom.FxType.Creation ) );
				}

				// Recording the point stops it from advancing again on later frames while the
				// particle stays over it.
				LvInst.m_Inst.m_AnimMgr.AddPntToL(m_FrameID, snap_pnt);
			}

			SkinLineBase skl = m_Elt.m_SkinBase as SkinLineBase;
			// With a non-line skin this returns early, which skips coin pickup and the particle
			// update for this frame.
			if ( skl == null )
				return true;

			if ( m_forward )
				skl.m_InvertThreshold = -1f;
			else
				skl.m_InvertThreshold = 1f;
		}

		if ( m_Elt != null && m_Elt.m_SkinBase is SkinLineBase && m_ActP != null )
		{
			List <SkinLineBase.Coin> to_check = ( m_Elt.m_SkinBase as SkinLineBase ).m_LCoin;

			Vector2 wal = GUIUtil.AdaptScreenToReal(LvInst.m_Inst.m_Wallet.GetCoinsPos());

			if (to_check != null )
			{
				for ( int ni = 0; ni < to_check.Count; ++ni )
				{

					Vector2 end_pos = m_ActP.GetRealPos();
					Vector2 st_pos = m_ActP.GetRealPosPrec();

					// Both positions zero means the particle has no position yet, so no coin is
					// tested.
					if ( end_pos != Vector2.zero || st_pos != Vector2.zero )
					{
						Vector2 one_coin_center = GeometryUtil.GetPosFromRect(( m_Elt.m_SkinBase as SkinLineBase ).m_LCoin[ni].m_Rct.OriginRect);

						// Distance from the coin center to the segment moved this frame, so a fast
						// particle cannot jump over a coin.
						float dist_pnt_seg = GeometryUtil.DistPntSegment(one_coin_center, end_pos, st_pos);

						if ( dist_pnt_seg < 30f )
						{
							// The coin's flight factor grows with the particle's screen distance
							// from the origin, scaled by twice the screen width.
							float acc = m_ActP.GetScreenPos().magnitude * 2 / Screen.width;

							LvInst.m_Inst.m_ActMgr.Add(new ActionCoinFromTo( GeometryUtil.GetPosFromRect(
								to_check[ni].m_Rct.OriginRect), wal, acc ));
							
							if ( LvInst.m_Inst != null )
							{
								LvInst.m_Inst.m_Wallet.AddCoinsFromLine();
							}

							// Removing the coin shifts the next one into slot ni, so the index
							// steps back to check it.
							to_check.RemoveAt(ni);
							ni--;
						}
					}
				}
			}
		}

		// Keeps running while the particle action runs or the drawing time remains.
		m_DoAction = m_ActP.Update_LL() || ratio < 1f;
		return m_DoAction;
	}

	bool ListContainPnt ( EltPoint _pnt )
	{
		for ( int i = 0; i < m_LPnt.Count; ++i )
		{
			if ( m_LPnt[i] == _pnt.m_Pos )
				return true;
		}

		return false;
	}

	public override void EndAction ()
	{
		if ( m_LPnt != null )
		{
			for ( int i = 0; i < m_LPnt.Count; ++i )
			{
				// The small radius 2 finds the point object at each listed position; points
				// already crossed are skipped.
				EltPoint pnt = LvInst.m_Inst.m_SnapMgr.GetSnapPoint(m_LPnt[i], 2f, SnapMgr.AcceptSnap.All, 0 );

				if ( pnt != null && !PntEvenCrossed( pnt ))
				{
					pnt.m_DrawElt = true;

					if ( !pnt.m_DrawElt && !PntEvenCrossed(pnt) )
					{
						pnt.m_DrawElt = true;
						LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( pnt, ActionPointZoom.FxType.Creation ) );
					}

					else if ( pnt.GetState() == EltBase.State.Target )
					{
						pnt.SetState ( EltBase.State.Target2, true );

						LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( pnt, ActionPointZoom.FxType.Creation ) );
					}
					else if ( pnt.GetState() == EltBase.State.Target2 ) {

						pnt.SetState ( EltBase.State.TargetComplete, true );
						pnt.SetMinimized(true);

						(pnt.m_SkinBase as SkinPntBase).SetIsStoned(false);

						LvInst.m_Inst.m_ActMgr.Add ( new ActionPointZoom ( pnt, ActionPointZoom.FxType.Creation ) );
					}

					LvInst.m_Inst.m_AnimMgr.AddPntToL(m_FrameID,  pnt );
				}
			}
		}

		// Resets the skin to fully hidden with the inverted threshold.
		SkinLineBase sl = m_Elt.m_SkinBase as SkinLineBase;
		sl.m_PercentVisible = 0f;

		sl.m_InvertThreshold = 1f;

		m_ActP.EndAction();
	}

	public void SetLPnt ( List <Vector2> _lVec )
	{
		// The caller's list is kept by reference, so later AddPnt calls append to it.
		m_LPnt.Clear();
		m_LPnt = _lVec;
	}

	public void AddPnt (Vector2 _vec2)
	{
		m_LPnt.Add(_vec2);
	}

	public override bool OnGUI ()
	{
		if ( m_IsACircle ) {
			// A circle also gets a radius segment from its center to the particle.
			DrawMgr.DrawSegment( GUIUtil.AdaptRealToScreen(((EltCircle) m_Elt).m_Center), m_ActP.GetScreenPos(), 8f, Color.white, DrawMgr.AdaptMode.No );
		}

		if ( m_DrawElt && m_Elt != null )
			m_Elt.Draw();

		return m_DoAction;
	}

	public void SetParticle ( bool _b )
	{
		m_ActP.SetParticle(_b);
	}
}
