/*
 * Point skin for the Mondrian style that picks a texture from the point's state and draws it as a
 * square around the point's position. The candidate textures are static and shared by all
 * instances, while the chosen texture and the screen rect belong to each instance. m_TxtPnt stays
 * null until SetState_LL assigns it, so a state must be applied before Draw.
 */
using UnityEngine;

public class SkinMondrianPnt : SkinPntBase
{
	public static Texture2D m_TxtPntStarter = null;
	public Texture2D m_TxtPnt;
	
	public static Texture2D m_TxtPntConstruit;
	public static Texture2D m_TxtPntObjectif;
	public static Texture2D m_TxtPntObjectifComplete;
	public static Texture2D m_TxtPntSelection;	
	public static Texture2D m_TxtPntSnap;
	
	private RealRect m_RRect;
	
	//------------------------------------------------------------------
	public SkinMondrianPnt( EltBase _elt ):base(_elt)
	{
		// Each construction reloads every static point texture, which reassigns them for all
		// instances at once.
		LoadTex();
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinMondrianPnt result = new SkinMondrianPnt(m_Elt);		
		result.Copy(this);
		return result;
	} 	

	
	
	//------------------------------------------------------------------
	public override void LoadTex()
	{		
		m_TxtPntStarter = (Texture2D)Resources.Load("Images/Construction/PointStarter");
		m_TxtPntConstruit = (Texture2D)Resources.Load("Images/Construction/PointConstruit");
		m_TxtPntObjectif = (Texture2D)Resources.Load("Images/Construction/PointTarget");
		m_TxtPntObjectifComplete = (Texture2D)Resources.Load("Images/Construction/PointTargetcOMPLETE");
		m_TxtPntSelection = (Texture2D)Resources.Load("Images/Construction/PointSelected");
		m_TxtPntSnap = (Texture2D)Resources.Load("Images/Construction/PointSelected");
	}
	
	
	//------------------------------------------------------------------
	public override void 	SetState_LL( EltBase.State _State, bool _IsStoned,VisualState _VisualState ) 
	{
		base.SetState_LL(_State,_IsStoned,_VisualState); 
		
		// A stoned point shows the selection texture whatever its state; otherwise a state with no
		// case below, such as Contextible, keeps the texture it had.
		if(m_IsStoned)        
		{
			m_TxtPnt = m_TxtPntSelection;
		}  
		else
		{
			switch(m_SkinState)
			{
				case EltBase.State.Starter:
					m_TxtPnt = m_TxtPntStarter;
					break;
				case EltBase.State.Target:
				case EltBase.State.Target2:
					m_TxtPnt=m_TxtPntObjectif;
					break;
				case EltBase.State.TargetComplete:
					m_TxtPnt=m_TxtPntObjectifComplete;
					break;
				case EltBase.State.Constructed:
					m_TxtPnt=m_TxtPntConstruit;
					break;
			}
		}  
	}
	
	//------------------------------------------------------------------
	public override void Draw(Vector2 _RealPos, Vector2 _Zoom)
	{
		// A point is 44 units across at zoom 1, scaled per axis; zoom (0.5, 0.5) gives 22×22
		// centred on _RealPos, with its corner 11 units up and left.
		float w = 44.0f * _Zoom.x;
		float h = 44.0f * _Zoom.y;
		// The RealRect is created once, and after that only its origin rect is refreshed before
		// ScreenRect is read for drawing.
		if( m_RRect == null )
			m_RRect= new RealRect(new Rect( (_RealPos.x-w/2.0f), (_RealPos.y-h/2.0f), w, h ));
		m_RRect.SetOriginRect(new Rect( (_RealPos.x-w/2.0f), (_RealPos.y-h/2.0f), w, h ));
 		GUI.DrawTexture(m_RRect.ScreenRect, m_TxtPnt);		
	}
	
}
