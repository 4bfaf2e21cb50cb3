/*
 * Angle skin for the Night style that swaps the texture on its mesh renderer according to the
 * element's state and angle value. States fall into two groups, the regular states and
 * Contextible, and each group has one texture for 60° angles, one for 90° angles and one for every
 * other value. When no mesh behaviour is attached, the only change is the colour reset to white.
 */
using UnityEngine;

public class SkinNightAngle : SkinEltBase
{
	//------------------------------------------------------------------
	public SkinNightAngle( EltBase _elt ):base(_elt)
	{
	}
	//------------------------------------------------------------------
	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		float angle_temp = 0;
		if (m_Elt != null)
		{
			// The cast assumes an angle element; without an element the angle stays 0, so the
			// fallback texture is used.
			angle_temp = (m_Elt as EltAngleBase).m_AngleValue;
		}
		m_Color = Color.white;
		switch(_State)
		{
			case EltBase.State.Starter:
			case EltBase.State.Target:
			case EltBase.State.Target2:
			case EltBase.State.TargetComplete:
			case EltBase.State.Constructed:				
				if (m_SkinFxMeshBehaviour != null) //Significant de "SelectionConstruction"
				{
					 // Angles are compared by exact float equality, so a value such as 59.999 gets
					 // the fallback texture.
					 if (m_Elt != null && angle_temp == 60f)
					{
						// Renderer.material gives this renderer its own material instance, so
						// swapping the texture leaves other objects that share the asset
						// unchanged.
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/angle90rubisRuban");
					}
					else if (m_Elt != null && angle_temp == 90f)
					{
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/angle90Metal");
					}
					else
					{
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/grisRuban");
					}
					
					if (m_SkinFxMeshBehaviour != null)
					{
						// Only the regular-state group resets the mesh scale to 1; a Contextible
						// state leaves the scale as it is.
						m_SkinFxMeshBehaviour.gameObject.transform.localScale = new Vector3(1,1,1);
					}	
				}
			break;
			case EltBase.State.Contextible:
				if (m_SkinFxMeshBehaviour != null) //Significant de "SelectionConstruction"
				{
					if (m_Elt != null && angle_temp == 60f)
					{
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/angle90rubis");
					}
					else if (m_Elt != null && angle_temp == 90f)
					{
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/angle90MetalRuban");
					}
					else
					{
						m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/EltAngle/gris");
					}
				}
				break;
		}
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinNightAngle result = new SkinNightAngle(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	

}
