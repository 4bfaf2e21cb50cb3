/*
 * Defines the right (90 degree) angle element, which picks its own texture from its state and
 * gives its collision material the element's ID colour and a 90 degree mask.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltAngleRight : EltAngleBase
{
	public EltAngleRight()
	{
	}

	public EltAngleRight( Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, State _State )
		:base( _Pnt, _Seg1, _Seg2, _State)
	{
	}

	protected override void Init()
	{
		m_AngleValue = 90.0f;

		m_TexOffset = new Vector2( 9.0f, 8.0f);
		// Contextible elements get the ribbon variant of the texture; every other state gets the
		// plain metal texture.
		if(m_State == State.Contextible)
			m_Texture = Resources.Load ("Skin/Night/EltAngle/angle90MetalRuban" ) as Texture2D;
		else
			m_Texture = Resources.Load ("Skin/Night/EltAngle/angle90Metal" ) as Texture2D;

		PostInit();
	}
	public override EltBase Clone()
	{
		EltAngleRight nBase = new EltAngleRight();
		nBase.Copy( this );

		return nBase;
	}
	public override  EltBase Deserialize( Dictionary<string, object> _data )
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
	public override void ComputeCollisionMaterial()
	{
		base.ComputeCollisionMaterial ();
		// AssignColorID computes the colour only on its first call, so the mask is tinted with the
		// ID colour fixed at that moment.
		AssignColorID () ;
		Color col = GetColorID ();
		m_CollisionMaterial.SetColor ("_Color", col);
		m_CollisionMaterial.mainTexture = Resources.Load ("Images/AngleCollisionMask90") as Texture2D;
	}
}
