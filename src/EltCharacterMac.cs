/*
 * Builds the macaron character, whose body rect follows the macaron element's draw rect on every
 * update instead of a fixed centre and size, and which draws a flapping wing behind the face. The
 * constructor loads face and wing textures, registers three behaviour states and keeps the
 * element's group ID, which shifts the flap timing.
 */
using UnityEngine;

public class EltCharacterMac : EltCharacterBase {
	
	//  FIELDS
	Texture2D m_TexWing;
	/// <summary>
	/// m_TimeToFlap is when the current flap ends and m_TimeLengthToFlap how long before that it
	/// starts; DrawBehind reschedules both.
	/// </summary>
	float m_TimeToFlap=0, m_TimeLengthToFlap = 1;
	int m_GroupID;
	
	//////////////////////////////////////////////////////////////////////////
	//  PUBLIC METHODS
	public EltCharacterMac(EltMacaron _eltMac) : base(_eltMac)
	{
		// Eye
		m_EyeWidth = 8;

		// Asset path
		m_AssetPath += "Macaron/";
		
		// Loads textures
		m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
		m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
		m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");
		
		// Add behaviors
		m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateIdle());
		m_Behavior.AddState(CharBehavior.StateName.DanceMac, new CharBehavior_DanceMac());
		m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteractMac());
		
		// Set initial behavior
		m_Behavior.GoToState(CharBehavior.StateName.Sleeping);
		
		// Load wings
		m_TexWing = Resources.Load<Texture2D>(m_AssetPath + "Aile");
		
		// Save group
		m_GroupID = _eltMac.m_GroupID;
	}

	public override void Init(Vector2 _Center, float _Size)
	{
		base.Init(_Center, _Size);
		
		// Custom gravity center
		m_BodyGravity = m_RBody.center;
	}
	
	//////////////////////////////////////////////////////////////////////////
	//  COMPUTE RECT
	protected override void ComputeGravityCenter() { m_BodyGravity = m_RBody.center; }
	
	/// <summary>
	/// Overload without parameters: it takes the body rect straight from the macaron element and
	/// refreshes the size ratio, so eye and pupil follow the element's current shape.
	/// </summary>
	private void ComputeBodyRect()
	{
		// Override rect
		m_RBody = (m_Elt as EltMacaron).GetDrawRect();
		m_SizeRatio = m_RBody.width / m_TexBody.width;
	}
	
	//////////////////////////////////////////////////////////////////////////
	//  UPDATE
	public override bool Update()
	{
		// Skip if not init
		if (!base.Update())
			return false;

		// Map macaron body rect
		ComputeBodyRect();
		// The eye is anchored on the element rect's centre, not on m_Center.
		ComputeEyeRect(m_RBody.center);
		ComputePupilRect();
		ComputeGravityCenter();

		// Successful update
		return true;
	}
	
	//////////////////////////////////////////////////////////////////////////
	//  DRAW
	protected override void DrawBehind()
	{
		// Get wing
		if(m_TexWing == null)
			return;

		// Draw wings
		Vector2 V = GUIUtil.AdaptRealToScreen(m_RBody.center);
		// Maps any orientation into [90,270): orientation 0 gives Repeat(90,180)+90 = 180, and
		// orientation 100 gives 10+90 = 100.
		float fAlpha = Mathf.Repeat(m_Orientation+90,180)+90;
		if(fAlpha != 0 )
			GUIUtility.RotateAroundPivot(fAlpha, V);
		Matrix4x4 mBeforeScale = GUI.matrix;
		GUIUtility.ScaleAroundPivot(m_BodyScale, V);

		Rect RWing = m_RBody;
		RWing.width /= 3;
		// The wing is a third of the body's width and keeps the texture's aspect: a 90-wide body
		// and a 64x32 texture give 30x15.
		RWing.height = RWing.width * m_TexWing.height / m_TexWing.width;

		// Inside the window before m_TimeToFlap, the width oscillates between 0.2 and 1 of its
		// value; once past it, the next flap end moves forward by 2 to 5 and its length becomes
		// 0.4 to 0.8, phased by the group ID.
		if (Time.time > m_TimeToFlap - m_TimeLengthToFlap)
		{
			if (Time.time < m_TimeToFlap)
				RWing.width *= (0.6f + 0.4f * Mathf.Cos(Time.time * 30));
			else
			{
				m_TimeToFlap += 3.5f + 1.5f*Mathf.Cos(m_GroupID+Time.time);
				m_TimeLengthToFlap = 0.6f + 0.2f*Mathf.Cos(2*m_GroupID+Time.time);
			}
		}
			


		// The wing's top-left corner sits at the body centre, which is the pivot of the rotation
		// and scale.
		RWing.x = m_RBody.center.x;
		RWing.y = m_RBody.center.y;
		RWing = GUIUtil.AdaptRealToScreen(RWing);
		
		Graphics.DrawTexture(RWing, m_TexWing, m_Material);
		
		// Reset graphic settings
		GUI.matrix = mBeforeScale;
		// The matrix is restored first to drop the scale, and the rotation is then undone, the
		// reverse of the order applied.
		if(fAlpha != 0 )
			GUIUtility.RotateAroundPivot(-fAlpha, V);		
	}
}
