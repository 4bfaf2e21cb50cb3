/*
 * Immediate-mode GUI helpers that tint one lazily loaded texture to draw points, rectangles,
 * segments, lines and circles. Each shape passes its coordinates through AdaptRect or AdaptPnt,
 * which scale them with GUIUtil according to an AdaptMode, and then draws. A segment is drawn as
 * an axis-aligned rectangle inside a GUI matrix rotated for a moment about its start point, and
 * lines and circles are built from DrawSegment_LL calls. The methods use GUI and GUIUtility state,
 * so they run inside an OnGUI pass.
 */
using UnityEngine;

public class DrawMgr
{
	public enum AdaptMode
	{
			No=0,
			AdaptWidth,
			AdaptHeight,
			AdaptScreen
	} ;

	/// <summary>
	/// Loaded by whichever draw method runs first, and used whenever no other texture is given.
	/// </summary>
	static Texture2D m_TexPnt;
	public DrawMgr ()
	{
	}

	static void InitTex()
	{
			m_TexPnt = (Texture2D)Resources.Load ("Images/Fx/DrawLine");
	}

	public static Rect AdaptRect(Rect _Src,AdaptMode _AM)
	{
			switch (_AM)
			{
			case AdaptMode.No:
					return _Src;
			case AdaptMode.AdaptWidth:
					return GUIUtil.AdaptToScreenR(_Src,true);
			case AdaptMode.AdaptHeight:
					return GUIUtil.AdaptToScreenR(_Src,false);
			}
			// AdaptScreen, and any value not listed, is handled the same way as AdaptHeight.
			return GUIUtil.AdaptToScreenR(_Src,false);
	}

	public static Vector2 AdaptPnt(Vector2 _Src,AdaptMode _AM)
	{
			switch (_AM)
			{
			case AdaptMode.No:
					return _Src;
			case AdaptMode.AdaptWidth:
					return GUIUtil.AdaptToScreen(_Src,true);
			case AdaptMode.AdaptHeight:
					return GUIUtil.AdaptToScreen(_Src,false);
			}
			return GUIUtil.AdaptToScreen(_Src,false);
	}

	public static void DrawPnt(Vector2 _where,float _size,Color _col,AdaptMode _AM=AdaptMode.AdaptWidth)
	{
			if (m_TexPnt == null)
					InitTex ();
		
			
			// The square is centred on _where before adapting, so _size is in unadapted units.
			Rect where = new Rect(_where.x-_size/2,_where.y-_size/2,_size,_size);
			where = AdaptRect(where,_AM);
			Color oldColor = GUI.color;
			GUI.color = _col;	
			GUI.DrawTexture (where,m_TexPnt);
			// GUI.color is global, so restoring it keeps the tint out of later GUI calls.
			GUI.color = oldColor;
	}

	public static void DrawRect(Rect _R,Color _col,AdaptMode _AM=AdaptMode.AdaptWidth)
	{
			if (m_TexPnt == null)
					InitTex ();
			
			Color oldColor = GUI.color;
			GUI.color = _col;
			Rect where = AdaptRect(_R,_AM);
			GUI.DrawTexture (where,m_TexPnt);
			GUI.color = oldColor;
	}

	public static void DrawSegment(Vector2 _p1,Vector2 _p2,float _Width,Color _col,AdaptMode _AM=AdaptMode.AdaptWidth)
	{
			DrawSegment_LL (_p1, _p2, _Width, _Width, _col, null, _AM, 0, -1); 
	}

	public static void DrawTexture(Vector2 _p1,Vector2 _p2,float _Width,Texture2D _tex,float _texWidth)
	{
			DrawSegment_LL (_p1, _p2, _Width, _Width, Color.white, _tex, AdaptMode.AdaptWidth, 0, _texWidth);
	}

	public static void DrawSegment_LL(Vector2 _p1,Vector2 _p2,float _Width,float _borderAtEnd,Color _col,Texture2D _tex=null,AdaptMode _AM=AdaptMode.AdaptWidth,float _decal=0,float _texWidth=-1)
	{
			if (m_TexPnt == null)
					InitTex ();
			
			// Only the end points are adapted; _Width and _borderAtEnd are used as given.
			_p1 = AdaptPnt(_p1,_AM);
			_p2 = AdaptPnt(_p2,_AM);
	
			if (_tex == null)
					_tex = m_TexPnt;
			// -1 stands for the texture's own pixel width, giving one texture repeat per that many
			// pixels.
			if (_texWidth == -1)
					_texWidth = _tex.width;
			float dist = Vector2.Distance (_p1, _p2);
			float angle = Mathf.Atan2 (_p2.y - _p1.y, _p2.x - _p1.x) * 180 / Mathf.PI;
			// The rectangle runs along +x from p1, starts half the border before it and is centred
			// vertically on it: p1=(0,0), p2=(10,0) with width and border 4 give x=-2, y=-2, w=14,
			// h=4.
			Rect where = new Rect (_p1.x-_borderAtEnd/2, _p1.y - _Width / 2, dist+_borderAtEnd, _Width);
			// Rotating the GUI matrix about p1 by the segment's angle in degrees lays the
			// rectangle onto p1→p2; the opposite rotation afterwards puts the matrix back for
			// later draws.
			GUIUtility.RotateAroundPivot (angle, _p1);
			// A UV width of where.width/_texWidth repeats the texture along the length, and _decal
			// shifts its start so that consecutive segments can continue the pattern.
			Graphics.DrawTexture (where, (Texture)_tex, new Rect(_decal,0,where.width/_texWidth,1),0,0,0,0,_col);
			GUIUtility.RotateAroundPivot (-angle, _p1);
	}

	public static void DrawHalfLine(Vector2 _p1,Vector2 _p2,float _Width,Color _col,AdaptMode _AM=AdaptMode.AdaptWidth)
	{
			Vector2 vl = _p2 - _p1;
			// Scaling vl by IpadScreen.x/|vl| gives an extension of length IpadScreen.x beyond
			// _p2; with |vl|=10 the factor is IpadScreen.x/10.
			float fXvl = GUIUtil.IpadScreen.x / vl.magnitude;
			
			DrawSegment (_p1, _p2+vl*fXvl, _Width, _col, _AM);
	}

	public static void DrawLine(Vector2 _p1,Vector2 _p2,float _Width,Color _col,AdaptMode _AM=AdaptMode.AdaptWidth)
	{
	
			Vector2 vl = _p2 - _p1;
			float fXvl = GUIUtil.IpadScreen.x / vl.magnitude;
		
			
			// Both ends are pushed out by IpadScreen.x along the direction, so the drawn segment
			// spans the line through both points well past each of them.
			DrawSegment (_p1-vl*fXvl, _p2+vl*fXvl, _Width, _col, _AM);

	}

	public static void DrawCircle(Vector2 _Center,float _Radius, float _Width, Color _Color,AdaptMode _AM=AdaptMode.AdaptWidth,float _ptg=1)
	{
			DrawCircle_LL(_Center,_Radius,_Width,_Color,_AM,_ptg,null,-1 );
	}

	public static void DrawCircle(Vector2 _Center,float _Radius, float _Width,Texture2D _tex,float _texW=-1)
	{
			DrawCircle_LL(_Center,_Radius,_Width,Color.white,AdaptMode.AdaptWidth,1,_tex,_texW );
	}


	public static void DrawCircle_LL(Vector2 _Center,float _Radius, float _Width, Color _Color,AdaptMode _AM=AdaptMode.AdaptWidth,float _ptg=1,Texture2D _tex=null,float _texW=-1)
	{
			// One segment per unit of radius, rounded up: a radius of 20 gives 20 segments.
			int segments=Mathf.CeilToInt (_Radius); // number of segements we want
			
			// _ptg is the fraction of the circle drawn: with 20 segments, 1 gives 21 points and 20
			// segments ending back at the start, while 0.5 gives (int)10.5 = 10 points and 9
			// segments.
			int pointsMax = (int)((segments+1)*_ptg);
			
			Vector2 from,to;
			from=new Vector2();
			to=new Vector2();
			
			float decal = 0;
			for(int i = 0; i < pointsMax; i++)
			{
			
				float p1 = Mathf.Cos (i*3.141592f*2/segments);
				float p2 = Mathf.Sin (i*3.141592f*2/segments);
				to.x = _Center.x + p1*_Radius;
				to.y = _Center.y + p2*_Radius;
				
				
				if(i>0)
				{
					// A border of 0.5 makes neighbouring segments overlap slightly; the points are
					// in unadapted units, and each segment adapts its own ends.
					DrawSegment_LL(from,to,_Width,0.5f,_Color,_tex,_AM,decal);
					// decal adds each chord's length divided by _texW, so that a texture carries
					// on from one segment to the next.
					decal+=Vector2.Distance(to,from)/_texW;
				}
			
				// Vector2 is a struct, so from keeps a copy that does not change when to is next
				// updated.
				from=to;
			}
	}


}
