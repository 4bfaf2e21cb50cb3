/*
 * Models an area element as a list of points with a centre of gravity. The centre is recomputed
 * whenever the points are set, copied or loaded, and it drives both hit testing and drawing, which
 * draws spokes from the centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltArea : EltBase
{
	public Vector2 m_Middle;
	public List<Vector2> m_LPnt = new List<Vector2>();

	public EltArea()
	{
	}
	public EltArea( List<Vector2> _LPnt, State _State)
	{
		m_LPnt.AddRange( _LPnt);
		m_State = _State;
		m_Middle = EltFunc.ComputeGravityCenter( m_LPnt );
	}
	public EltArea( Vector2 _P1, Vector2 _P2, Vector2 _P3, State _State)
	{
		m_LPnt.Add( _P1 );
		m_LPnt.Add( _P2 );
		m_LPnt.Add( _P3 );
		m_State = _State;
		m_Middle = EltFunc.ComputeGravityCenter( m_LPnt );
	}
	public EltArea( Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
	{
		m_LPnt.Add( _P1 );
		m_LPnt.Add( _P2 );
		m_LPnt.Add( _P3 );
		m_LPnt.Add( _P4 );
		m_State = _State;
		m_Middle = EltFunc.ComputeGravityCenter( m_LPnt );
	}
	public override EltBase Clone()
	{
		EltArea nBase = new EltArea();
		// Because nBase is typed as EltArea, overload resolution picks Copy(EltArea) below, which
		// also copies the point list.
		nBase.Copy( this );
		return nBase;
	}
	public void Copy( EltArea _Src )
	{
		base.Copy( _Src );

		m_LPnt.Clear();
		m_LPnt.AddRange( _Src.m_LPnt );

		// The centre is recomputed from the copied points rather than taken from the source.
		m_Middle = EltFunc.ComputeGravityCenter( m_LPnt );
	}
	protected virtual void Init()
	{
	}
	public override bool IsSamePlace( EltBase _Src )
	{
		if( !(_Src is EltArea) )
			return false;

		return EltFunc.IsSameArea( m_LPnt, ((EltArea)_Src).m_LPnt );
	}
	public override bool DoTouch( Vector2 _P, float _Dist )
	{
		// Only the centre counts for touching: a point inside the area but farther than _Dist from
		// m_Middle is not a hit.
		if( Vector2.Distance( _P, m_Middle ) <= _Dist )
			return true;

		return false;
	}
	public override void Draw()
	{
		if (!m_DrawElt)
			return;
		
		m_SkinBase.SetSkinInfoFromState(m_State);

		// Draws two spokes per point: one from the centre to the vertex and one to the midpoint of
		// the edge to the next point, wrapping to the first. A triangle gives six segments and an
		// empty list draws nothing.
		for( int nIter = 0 ; nIter < m_LPnt.Count ; ++nIter )
		{
			DrawMgr.DrawSegment( m_Middle, m_LPnt[nIter], m_PntSize, m_SkinBase.GetColor(), DrawMgr.AdaptMode.AdaptWidth );

			Vector2 P = (m_LPnt[nIter] + m_LPnt[ (nIter+1) % m_LPnt.Count] ) * 0.5f;
			DrawMgr.DrawSegment( m_Middle, P, m_PntSize, m_SkinBase.GetColor(), DrawMgr.AdaptMode.AdaptWidth );
		}
	}

	public override EltBase Deserialize( Dictionary<string, object> _data )
	{
		base.Deserialize( _data );

		JSONRequest req = new JSONRequest(_data);

		// Any m_Middle in the data is read, but the point list is then rebuilt by TriPntFromShape,
		// which sees this element, and the centre is taken from the rebuilt points.
		m_LPnt = req.DecodeListType<Vector2>( "m_LPnt", null ) ;
		m_Middle = req.DecodeOptionalVector2( "m_Middle", Vector2.zero );

		m_LPnt = EltFunc.TriPntFromShape( this );
		m_Middle = EltFunc.ComputeGravityCenter( m_LPnt );

		return this;
	}
	public override  Dictionary<string, object> GenerateDico()
	{
		Dictionary<string, object> dic = base.GenerateDico();

		dic.Add( "m_Middle", m_Middle.ToJson() );
		dic.Add( "m_LPnt", JSONRequest.TransformLVec2Dico( m_LPnt ) );

		return dic;
	}
	public override string Serialize ()
	{
		return MiniJSON.Json.Serialize(GenerateDico(), true);
	}
}
