/*
 * Holds the layout and drawing state of a character face (body, eye, pupil) attached to a game
 * element, and drives its animation through a CharBehavior. A subclass constructor loads the three
 * textures and registers behaviour states. Init or InitHUD then sizes the body rect, derives the
 * eye and pupil rects from the body-to-texture size ratio, places the gravity pivot, selects the
 * default textures and starts the behaviour. Update ticks the behaviour once the face is
 * initialized, and Draw layers body, eye and pupil under GUI matrix transforms that it restores
 * afterwards. HUD and in-world characters share the same rects but map them to the screen through
 * different GUIUtil calls.
 */
using UnityEngine;

public class EltCharacterBase
{		
	/// <summary>
	/// Element this face belongs to; its type chooses the material, and its draw flags gate CanDraw
	/// for in-world characters.
	/// </summary>
	protected EltBase	m_Elt;
	protected string	m_AssetPath = "Skin/ShapesHead/inZeGame/";
	protected Texture2D	m_TexBody;
	public Rect			m_RBody;
		
	protected Texture2D m_TexEye;
	protected Rect		m_REye;

	protected Texture2D m_TexPupil;
	protected Rect		m_RPupil;

	protected Material	m_Material;
	/// <summary>
	/// Textures actually drawn; Init and InitHUD set them to the loaded defaults and the setters
	/// can swap them, and a null one makes the matching world draw or HUD eye and pupil draw skip
	/// that layer.
	/// </summary>
	protected Texture2D m_CrtTexBody, m_CrtTexEye, m_CrtTexPupil;
	
	protected Vector2	m_Center = Vector2.zero;
	protected float		m_Size;

	protected float		m_EyeWidth = 10;
	/// <summary>
	/// Body rect width divided by body texture width; eye size, pupil size and eye radius are all
	/// multiplied by it, so the three layers scale together.
	/// </summary>
	protected float		m_SizeRatio = 1;
	/// <summary>
	/// Eye anchor: the eye rect starts at the centre minus its size times (1 - this), so (.5,.5)
	/// centres it and larger values move it toward larger x and y.
	/// </summary>
	protected Vector2	m_EyeRatioPos = new Vector2(.5f,.5f);
	/// <summary>
	/// Distance the pupil moves per unit of m_PupilPos; ComputeEyeRect sets it to m_EyeWidth times
	/// m_SizeRatio.
	/// </summary>
	protected float		m_EyeRadius = 1;

	private bool		m_UseGravityPivot = true;
	/// <summary>
	/// Pivot points derived from the rects; m_BodyGravity is the global-scale pivot while
	/// m_UseGravityPivot is set.
	/// </summary>
	protected Vector2	m_BodyGravity = Vector2.zero,
						m_EyeCenter = Vector2.zero,
						m_PupilCenter = Vector2.zero;
	
	/// <summary>
	/// Scales applied around pivots at draw time; m_GlobalScale wraps the whole face and is
	/// animated by SetGlobalScale.
	/// </summary>
	protected Vector2	m_GlobalScale = Vector2.one,
						m_BodyScale = Vector2.one,
						m_EyeScale = Vector2.one,
						m_PupilScale = Vector2.one;

	/// <summary>
	/// Pupil offset in eye-radius units; even (0,0) leaves the pupil half a radius off the eye
	/// centre in y, see ComputePupilRect.
	/// </summary>
	protected Vector2	m_PupilPos = Vector2.zero;

	protected float		m_Orientation;

	protected bool		m_IsHUD;
	protected bool		m_IsInitialized = false;
	
	HSV m_HSV = new HSV();
	protected CharBehavior m_Behavior;
	
	//////////////////////////////////////////////////////////////////////////
	//  CONSTRUCTOR
	public EltCharacterBase(EltBase _Elt)
	{
		// Save elt
		m_Elt = _Elt;
		
		// Init behavior
		m_Behavior = new CharBehavior(this);
		
		// Get Material
		EltShapeBase eltShape = m_Elt as EltShapeBase;
		// The element's own material is used when it is a shape or a macaron, otherwise a new HSV
		// material is created; it is passed to the body and macaron wing draws, not to the eye or
		// pupil.
		if (eltShape != null)
			m_Material = eltShape.GetMaterial();
		else
		{
			EltMacaron eltMac = m_Elt as EltMacaron;
			if (eltMac != null)
				m_Material = eltMac.GetMaterial();
			else
				m_Material = m_HSV.CreateHSVMaterial();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//  GETTER / SETTER
	public Vector2 GetCenter() { return m_Center; }
	public float GetSize() { return m_Size; }
	public bool IsHUD() { return m_IsHUD; }
	public void UseGravityPivot(bool _value) { m_UseGravityPivot = _value; }
	
	public CharBehavior GetBehavior() { return m_Behavior; }
	public EltBase GetEltBase() { return m_Elt; }
	public string GetAssetPath() { return m_AssetPath; }

	
	public void SetOrientation(float _Angle) { m_Orientation = _Angle; }
	
	public void SetGlobalScale(Vector2 _Scale)
	{
		// Hands a linear interpolation of duration .15 from the current scale to _Scale to the
		// level's action manager; each step writes the new value back through the lambda, so Draw
		// shows the change gradually.
		ActionInterpolateVec ActIntV = new ActionInterpolateVec(InterpolateFct.Equations.Linear, m_GlobalScale, _Scale, .15f, null);
		ActIntV.m_UpdateValue += () => m_GlobalScale = ActIntV.GetValue();
		LvInst.m_Inst.m_ActMgr.Add(ActIntV);
	}
	public Vector2 GetGlobalScale() { return m_GlobalScale; }
	
	public void SetBodyScale(Vector2 _Scale) { m_BodyScale = _Scale; }
	public void SetEyeScale(Vector2 _Scale) { m_EyeScale = _Scale; }
	public void SetPupilScale(Vector2 _Scale) { m_PupilScale = _Scale; }
	/// <summary>
	/// The pupil rect is recomputed at once because its position depends on m_PupilPos; the scale
	/// setters need no recompute since they only act at draw time.
	/// </summary>
	public void SetPupilPos(Vector2 _Pos) { m_PupilPos = _Pos; ComputePupilRect(); }
	
	public void SetCrtTexBody(Texture2D _Tex) { m_CrtTexBody = _Tex; }
	public void SetCrtTexEye(Texture2D _Tex) { m_CrtTexEye = _Tex; }
	public void SetCrtTexPupil(Texture2D _Tex) { m_CrtTexPupil = _Tex; }

	public Texture2D GetCrtTexBody() { return m_CrtTexBody; }
	public Texture2D GetCrtTexEye() { return m_CrtTexEye; }
	public Texture2D GetCrtTexPupil() { return m_CrtTexPupil; }

	/// <summary>
	/// Restores the texture loaded by the subclass constructor after a temporary swap.
	/// </summary>
	public void SetDefaultTexBody() { m_CrtTexBody = m_TexBody; }
	public void SetDefaultTexEye() { m_CrtTexEye = m_TexEye; }
	public void SetDefaultTexPupil() { m_CrtTexPupil = m_TexPupil; }
		
	//////////////////////////////////////////////////////////////////////////
	//  INIT
	public virtual EltCharacterBase Clone()
	{
		EltCharacterBase Clone = new EltCharacterBase(m_Elt);
		Clone.Copy(this);
		return Clone;
	}
	
	public virtual void Copy(EltCharacterBase _Src)
	{
		Init(_Src.GetCenter(), _Src.GetSize());
	}
	
	public void InitHUD(Rect _R)
	{
		// All three rects start as copies of _R and eye and pupil are then resized; m_Size is half
		// the width, matching Init where the body is _Size*2 wide.
		m_RBody = new Rect(_R);
		m_REye = new Rect(_R);
		m_RPupil = new Rect(_R);
		
		m_Center = m_RBody.center;
		m_Size = m_RBody.width / 2;
		// m_TexBody must be loaded before this call, and the ratio must be set before the eye and
		// pupil are computed because both scale by it.
		m_SizeRatio = m_RBody.width / m_TexBody.width;
		

		// Eye before pupil, because the pupil is placed from the eye rect; the gravity point comes
		// from the body rect.
		ComputeEyeRect(m_Center);
		ComputePupilRect();
		ComputeGravityCenter();

		m_CrtTexBody = m_TexBody;
		m_CrtTexEye = m_TexEye;
		m_CrtTexPupil = m_TexPupil;

		m_IsHUD = true;
		m_IsInitialized = true;
		m_Behavior.Start();
	}
	
	/// <summary>
	/// Lays out an in-world face: the body is a square of side 2*_Size around _Center, then eye,
	/// pupil and pivot follow from it; the texture widths read here must already be loaded.
	/// </summary>
	public virtual void Init(Vector2 _Center, float _Size)
	{
		// Save info
		m_Center = _Center;
		m_Size = _Size;
		
		// Compute Rects
		ComputeBodyRect(m_Center, m_Size);
		ComputeEyeRect(m_Center);
		ComputePupilRect();
		ComputeGravityCenter();

		m_CrtTexBody = m_TexBody;
		m_CrtTexEye = m_TexEye;
		m_CrtTexPupil = m_TexPupil;

		// Init state
		m_IsHUD = false;
		m_IsInitialized = true;
		
		// Start animating the character
		m_Behavior.Start();
	}
	
	/// <summary>
	/// Moves the face without restarting the behaviour, rebuilding every rect from the stored
	/// m_Size.
	/// </summary>
	public void SetPosition(Vector2 _Pos)
	{
		// Save info
		m_Center = _Pos;
		
		// Compute Rects
		ComputeBodyRect(m_Center, m_Size);
		ComputeEyeRect(m_Center);
		ComputePupilRect();
		ComputeGravityCenter();
	}
	
	//////////////////////////////////////////////////////////////////////////
	//  COMPUTE RECT
	protected void UpdateBodyRectPos()
	{
		// Re-centres the body rect on m_Center and keeps its current size.
		m_RBody.SetPosition(new Vector2(m_Center.x - m_RBody.width/2, m_Center.y - m_RBody.height/2));
	}
	
	protected void UpdateEyeRectPos()
	{
		// Same placement as ComputeEyeRect, but keeps the current eye size.
		m_REye.SetPosition(new Vector2(m_Center.x - m_REye.width * (1-m_EyeRatioPos.x), m_Center.y - m_REye.height * (1 - m_EyeRatioPos.y)));
	}
	
	protected void UpdatePupilRectPos()
	{
		// Same placement as ComputePupilRect, keeping the current pupil size; the eye rect must
		// already be in place.
		m_RPupil.SetPosition(new Vector2(m_REye.center.x - m_RPupil.width/2 + m_EyeRadius * m_PupilPos.x, m_REye.center.y - m_RPupil.height/2 + m_EyeRadius * (m_PupilPos.y+0.5f)));
	}

	protected void ComputeBodyRect(Vector2 _Center, float _Size)
	{
		// Example: _Size 50 at (100,200) gives a 100x100 rect at (50,150), and a 200-pixel-wide
		// body texture makes m_SizeRatio 0.5.
		m_RBody.width = m_RBody.height = _Size * 2;
		m_RBody.x = _Center.x - m_RBody.width/2;
		m_RBody.y = _Center.y - m_RBody.height/2;
		m_SizeRatio = m_RBody.width / m_TexBody.width;
	}
	
	protected void ComputeEyeRect(Vector2 _Center)
	{
		// Example: ratio 0.5 and a 40x20 eye texture give a 20x10 rect; with m_EyeRatioPos (.5,.5)
		// it starts at _Center minus (10,5), so it is centred on _Center.
		m_REye.width = m_TexEye.width * m_SizeRatio;
		m_REye.height = m_TexEye.height * m_SizeRatio;
		m_REye.x = _Center.x - m_REye.width * (1-m_EyeRatioPos.x);
		m_REye.y = _Center.y - m_REye.height * (1 - m_EyeRatioPos.y);
		m_EyeCenter = m_REye.center;
		// With the subclasses' eye width of 8 and a ratio of 0.5, the radius is 4.
		m_EyeRadius = m_EyeWidth * m_SizeRatio;
	}
	
	protected void ComputePupilRect()
	{
		m_RPupil.width = m_TexPupil.width * m_SizeRatio;
		m_RPupil.height = m_TexPupil.height * m_SizeRatio;
		// The pupil is centred on the eye centre and then shifted by radius times m_PupilPos; with
		// radius 4 and m_PupilPos (1,0) the shift is (4,2), the 2 coming from the +0.5 in y.
		m_RPupil.x = m_REye.center.x - m_RPupil.width/2 + m_EyeRadius * m_PupilPos.x;
		m_RPupil.y = m_REye.center.y - m_RPupil.height/2 + m_EyeRadius * (m_PupilPos.y+0.5f);
		m_PupilCenter = m_RPupil.center;
	}
	
	protected virtual void ComputeGravityCenter()
	{ 
		m_BodyGravity = m_RBody.center;
		// The body centre shifted by 0.45 of the body height along +y; for a 100-high body that is
		// 45.
		m_BodyGravity.y += m_RBody.height * .45f;
	}

	//////////////////////////////////////////////////////////////////////////
	//  NOTIFY
	public void OnRemove()
	{
		// Stops the behaviour so it no longer animates the face after the element is removed.
		m_Behavior.Stop();
	}
	
	//////////////////////////////////////////////////////////////////////////
	//  DRAW
	public Vector2 GetBodyPivot()
	{
		// HUD points go through AdaptToScreen and in-world ones through AdaptRealToScreen, the
		// same split the HUD and world draw methods use; Draw uses the result as the global-scale
		// pivot.
		if (m_IsHUD)
		{
			if (m_UseGravityPivot)
				return GUIUtil.AdaptToScreen(m_BodyGravity);
			else	
				return GUIUtil.AdaptToScreen(m_RBody.center);
		}
		else
		{
			if (m_UseGravityPivot)
				return GUIUtil.AdaptRealToScreen(m_BodyGravity);
			else
				return GUIUtil.AdaptRealToScreen(m_RBody.center);
		}
	}

	/// <summary>
	/// Hook drawn before the face, only for in-world characters; the Iso and Mac characters
	/// override it.
	/// </summary>
	protected virtual void DrawBehind() { }


	protected void DrawBody()
	{
		// Draw body only if present
		if (m_CrtTexBody == null)
			return;

		// Draw body
		Vector2 V = GUIUtil.AdaptRealToScreen(m_RBody.center);
		// The rotation about the body centre is undone right after the body is drawn, but the body
		// scale stays on GUI.matrix, so eye and pupil are drawn with it compounded with their own
		// scales until Draw restores the matrix.
		if (m_Orientation != 0 )
			GUIUtility.RotateAroundPivot(m_Orientation, V);
		GUIUtility.ScaleAroundPivot(m_BodyScale, V);

		Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RBody), m_CrtTexBody, m_Material);
		
		// Reset graphic settings
		if (m_Orientation != 0 )
			GUIUtility.RotateAroundPivot(-m_Orientation, V);
	}
	
	protected void DrawEye()
	{
		// Draw eye only if present
		if (m_CrtTexEye == null)
			return;
		
		// Draw eye
		Vector2 V = GUIUtil.AdaptRealToScreen(m_EyeCenter);
		GUIUtility.ScaleAroundPivot(m_EyeScale, V);
		Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_REye), m_CrtTexEye);
	}

	protected void DrawPupil()
	{
		// Draw pupil only if present
		if (m_CrtTexPupil == null)
			return;
		
		// Draw pupil
		if (m_PupilScale != Vector2.one)
		{
			Vector2 VPupil = GUIUtil.AdaptRealToScreen(m_PupilCenter);
			GUIUtility.ScaleAroundPivot(m_PupilScale, VPupil);
		}
		
		Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RPupil), m_CrtTexPupil);
	}
	
	
	protected void DrawBodyHUD()
	{
		// Draw body
		Vector2 V = GUIUtil.AdaptToScreen(m_RBody.center);
		GUIUtility.ScaleAroundPivot(m_BodyScale, V);
		// The HUD body takes the material chosen in the constructor and does not check for a missing
		// body texture.
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(m_RBody),m_CrtTexBody, m_Material);
	}

	protected void DrawEyeHUD()
	{
		// Draw eye only if present
		if (m_CrtTexEye == null)
			return;
		
		// Draw eye
		Vector2 V = GUIUtil.AdaptToScreen(m_EyeCenter);
		GUIUtility.ScaleAroundPivot(m_EyeScale, V);
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(m_REye), m_CrtTexEye);
	}
	
	protected void DrawPupilHUD()
	{
		// Draw pupil only if present
		if (m_CrtTexPupil == null)
			return;
		
		// Draw pupil
		if (m_PupilScale != Vector2.one)
		{
			Vector2 V = GUIUtil.AdaptToScreen(m_PupilCenter);
			GUIUtility.ScaleAroundPivot(m_PupilScale, V);
		}
		
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(m_RPupil), m_CrtTexPupil);
	}
		
	//////////////////////////////////////////////////////////////////////////
	//  UPDATE
	public virtual bool Update()
	{
		// Skip if not init
		if (!m_IsInitialized)
			return false;
		
		// Update behavior
		m_Behavior.Update();
		return true;
	}

	//////////////////////////////////////////////////////////////////////////
	//  DRAW
	protected bool CanDraw()
	{
		// In-world characters also need the element's m_DrawElt and m_DrawCharacter flags; HUD
		// ones ignore them.
		if (!m_IsHUD)
			if (!m_Elt.m_DrawElt || !m_Elt.m_DrawCharacter)
				return false;
		return m_IsInitialized && m_Elt != null;
	}

	public void Draw()
	{
		if (!CanDraw())
			return;
		
		// Behind
		if (!m_IsHUD)
			DrawBehind();

		// Every scale and rotation below stacks on GUI.matrix; restoring the saved matrix at the
		// end keeps later GUI drawing unaffected.
		Matrix4x4 MGui = GUI.matrix;
		Vector2 VPivot = GetBodyPivot();
		
		// Global scale
		if(m_GlobalScale!=Vector2.zero)
			GUIUtility.ScaleAroundPivot(m_GlobalScale, VPivot );
		
		// Draw
		if (m_IsHUD)
		{
			// Body first, then eye, then pupil, so each later layer is drawn over the earlier one.
			DrawBodyHUD();
			DrawEyeHUD();
			DrawPupilHUD();
		}
		else
		{
			DrawBody();
			DrawEye();
			DrawPupil();
		}
		
		// Reset graphic
		GUI.matrix = MGui;
	}
}
