/*
 * Builds the isosceles-triangle character and adds a firefly drawn behind it: a tail line from the
 * face centre to a small rect, and a rect that alternates between two textures. The constructor
 * loads face textures and behaviour states like the other shapes, then places the firefly once
 * from the element's iso point and face rect. DrawBehind redraws it every frame before the face.
 */
using System.Collections.Generic;
using UnityEngine;


public class EltCharacterIso : EltCharacterBase {

	/// <summary>
	/// Firefly textures and layout, fixed at construction; the tail runs from m_PntQueue1 to
	/// m_PntQueue2.
	/// </summary>
	protected Texture2D	m_TexFirefly1, m_TexFirefly2, m_TexQueue;
	protected Rect		m_RFirefly;
	protected Vector2	m_PntQueue1, m_PntQueue2;

	public EltCharacterIso(EltShapeTriIso _eltIso) : base(_eltIso)
	{
		// Eye
		m_EyeWidth = 8;

		// Asset path
		m_AssetPath += "TriangleIso/";
		
		// Loads textures
		m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
		m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
		m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");

		// Add behaviors
		m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
		m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
		m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
		m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
		m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
		
		// Set initial behavior
		m_Behavior.GoToState(CharBehavior.StateName.Sleeping);

		m_TexFirefly1 = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Luciole1");
		m_TexFirefly2 = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Luciole2");
		m_TexQueue = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Queue");

		// The firefly rect lies 33% of the way from the iso point to the face rect's corner and is
		// a third of its size: iso (0,0) and a face at (30,60) sized 90x60 give (9.9,19.8) sized
		// 29.7x19.8.
		Vector2 VIsoPnt = _eltIso.GetIsoPoint();
		Rect RFace = _eltIso.GetRctFace();
		float fFrac = 0.33f;
		m_RFirefly.x = VIsoPnt.x + (RFace.x - VIsoPnt.x) * fFrac;
		m_RFirefly.y = VIsoPnt.y + (RFace.y - VIsoPnt.y) * fFrac;
		m_RFirefly.width = RFace.width * fFrac;
		m_RFirefly.height = RFace.height * fFrac;
		
		m_PntQueue1 = RFace.center;
		m_PntQueue2 = m_RFirefly.center;

	}


	protected override void DrawBehind() 
	{
		float fDist = Vector2.Distance(m_PntQueue1, m_PntQueue2);
		// The tail is a tenth as wide as it is long.
		DrawLine(m_PntQueue1, m_PntQueue2, fDist/10f, Color.white, m_TexQueue);
		
		// Alternates every tenth of a second: at time 0.25, (int)2.5 = 2 is even, so the first
		// texture is shown.
		if ((int)(Time.time*10)%2 == 0)
			Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RFirefly), m_TexFirefly1);
		else
			Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RFirefly), m_TexFirefly2);
	}

	/// <summary>
	/// Draws a horizontal strip of length |P2-P1| and height _Width centred on P1's y, then rotates
	/// the GUI about P1 by the angle of P2-P1 so the strip reaches P2; rotation and GUI.color are
	/// restored afterwards.
	/// </summary>
	public static void DrawLine(Vector2 _P1, Vector2 _P2, float _Width, Color _col, Texture2D _Tex)
	{
		float DeltaX = Vector2.Distance(_P1, _P2); // Distance - Length of line
		float Alpha = Mathf.Atan2(_P2.y-_P1.y, _P2.x-_P1.x) * Mathf.Rad2Deg; // Angle in degree
		
		// Draw
		Rect RLine = new Rect(_P1.x,_P1.y - (_Width / 2), DeltaX, _Width);
		RLine = GUIUtil.AdaptRealToScreen(RLine);
		Vector2 PntPivot = GUIUtil.AdaptRealToScreen(_P1);
		if(Alpha!=0)
			GUIUtility.RotateAroundPivot(Alpha, PntPivot);
		
		Color Col = GUI.color;
		GUI.color = _col;
		GUI.DrawTexture(RLine, _Tex);
		if(Alpha!=0)
			GUIUtility.RotateAroundPivot(-Alpha, PntPivot);
		GUI.color = Col;
	}
}
