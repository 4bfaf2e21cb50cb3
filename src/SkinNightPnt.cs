/*
 * Night point skin that draws one texture as a square around the point. It draws nothing while
 * points are switched off globally, and the square shrinks as the zoom factor grows.
 */
using UnityEngine;
using System.Linq;

public class SkinNightPnt :SkinPntBase
{
	
	public Texture2D m_TxtPnt;
	private RealRect m_RRect;
	
	//------------------------------------------------------------------
	public SkinNightPnt( EltBase _elt ):base(_elt)
	{
		LoadTex();
	}
	
	public override void 	SetState(EltBase.State _State)
	{		
		base.SetState(_State); 
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinNightPnt result = new SkinNightPnt(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	//------------------------------------------------------------------
	public override void LoadTex()
	{
			m_TxtPnt = (Texture2D)Resources.Load("Skin/Night/pointNuit");
	}

	
	//------------------------------------------------------------------
	public override void Draw(Vector2 _RealPos, Vector2 _Zoom)
	{
		if(!SkinPntBase.m_ShowPnt)
			return;
		
		// The base size of 13 is divided by the zoom factor (at least 1) and then scaled by zoom;
		// a factor of 2 with zoom 1 gives 6.5.
		float w = 13.0f / Mathf.Max(1, GUIUtil.m_ZoomFactor) * _Zoom.x;
		float h = 13.0f / Mathf.Max(1, GUIUtil.m_ZoomFactor) * _Zoom.y;
		if( m_RRect == null )
			m_RRect= new RealRect(new Rect( (_RealPos.x-w/2.0f), (_RealPos.y-h/2.0f), w, h ));
		// The drawn rect is 2w by 2h centred on _RealPos, so w = 6.5 gives a 13×13 square.
		m_RRect.SetOriginRect(new Rect( (_RealPos.x-w), (_RealPos.y-h), w*2, h*2 ));
 		GUI.DrawTexture(m_RRect.ScreenRect, m_TxtPnt);		
	}
	
}
