/*
 * Defines the straight (180 degree) angle element. It adds its angle value and label texture
 * layout on top of the shared angle setup, hit-tests a point beside the vertex, and serializes
 * exactly as its base does.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltAngleFlat : EltAngleBase
{
	public EltAngleFlat()
	{
	}

	public EltAngleFlat( Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, State _State )
		:base( _Pnt, _Seg1, _Seg2, _State)
	{
	}

	protected override void Init()
	{
		base.Init();

		m_AngleValue = 180.0f;

		m_TexOffset = new Vector2( 5.0f, 5.0f);
		m_TexPivotRatio = new Vector2( 0.0f, -0.5f );

		PostInit();
	}

	public override EltBase Clone()
	{
		EltAngleFlat nBase = new EltAngleFlat();
		nBase.Copy( this );

		return nBase;
	}
	public override bool DoTouch( Vector2 _P, float _Dist )
	{
		m_SkinBase.SetSkinInfoFromState( m_State );

		// The touch spot sits beside the vertex, offset along the unit perpendicular of the first
		// segment by half of the point size plus 10. With m_PntSize 6 it lies 8 units from m_Pnt.
		// Each hit test also refreshes the skin info from the state.
		Vector2 Perp = EltFunc.ComputePerpendicular( m_Seg1 / m_Seg1.magnitude );

		float fPntSize =  m_PntSize +  10.0f;

		if( Vector2.Distance( _P, m_Pnt + Perp * fPntSize / 2.0f ) <= _Dist )
			return true;

		return false;
	}

	public override EltBase Deserialize( Dictionary<string, object> _data )
	{
		base.Deserialize( _data );

		return this;
	}
	public override  Dictionary<string, object> GenerateDico()
	{
		Dictionary<string, object> dic = base.GenerateDico();

		return dic;
	}
	public override string Serialize ()
	{
		return MiniJSON.Json.Serialize(GenerateDico(), true);
	}
}
