/*
 * Line skin that takes a shared static material, colour and base width from the element's state
 * and scales the drawn width with the zoom. The materials are loaded by a constructor call and
 * shared by all instances. Draw first runs the inherited particle drawing, then UpdateWidth, then
 * the base Draw, so the base pass sees the width for the current zoom.
 */
using UnityEngine;

public class SkinMarioLine : SkinLineBase
{
	static private Material m_MatBrancheMorte = null;
	static private Material m_MatBrancheVivante;
	static private Material m_MatBrancheVivanteFeuilles;
	static private Material m_MatSnake;

	public bool m_Done;
	protected float m_WidthBase = 5;

	public SkinMarioLine(EltBase _elt) : base(_elt)
	{
		LoadTex();

		m_Material = m_MatBrancheMorte;
		m_Width = 7;
	}

	public override SkinBase Clone()
	{
		SkinMarioLine sklb = new SkinMarioLine(m_Elt);
		sklb.Copy(this);

		return sklb;
	}

	public void Copy(SkinMarioLine _Src)
	{
		base.Copy(_Src);
	}

	void LoadTex()
	{
		// Loading only happens while the first material is null, so a failed load is retried on
		// the next construction.
		if (m_MatBrancheMorte == null)
		{
			m_MatBrancheMorte = Resources.Load("Skin/PicMin/EltLine/MatBrancheMorte") as Material;
			m_MatBrancheVivante = Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles") as Material;
			m_MatBrancheVivanteFeuilles = Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles") as Material;
			m_MatSnake = Resources.Load("Skin/PicMin/EltLine/MatSnake") as Material;
		}

		if (null == m_MatBrancheMorte || null == m_MatBrancheVivante || null == m_MatBrancheVivanteFeuilles || null == m_MatSnake)
		{
			Debug.Log("Erreur de lecture des Material MatPicmin");
		}

		//// GESTION DE LA LONGUEUR DU SEGMENT
		m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4;
	}

	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		// The previous base width is kept for the change flag. Each call resets to width 5 and
		// white, and unlisted states keep their current material.
		float width = m_WidthBase;

		m_State = _State;

		m_WidthBase = 5;
		m_Color = Color.white;

		switch (_State)
		{
			case EltBase.State.Target:
			case EltBase.State.Target2:
				m_Material = m_MatBrancheMorte;
				m_WidthBase = 10;
				break;
			case EltBase.State.TargetComplete:
				m_Material = m_MatBrancheVivanteFeuilles;
				break;
			case EltBase.State.Constructed:
				m_Material = m_MatBrancheVivanteFeuilles;
				break;
			case EltBase.State.Starter:
				// The alpha is set after the white reset, so Starter draws as white at 0.25.
				m_Color.a = 0.25f;
				m_Material = m_MatBrancheVivante;
				break;
		}

		m_WidthHasChanged = (width != m_WidthBase);
	}

	// desormais on ne fait plus d'appel par la classe spé
	public void UpdateWidth()
	{
		// Zoom is clamped at 1, so the width never exceeds the base. Base 10 at zoom 4 gives 2.5,
		// and at zoom 0.8 it stays 10.
		float width = m_WidthBase / Mathf.Max(1, GUIUtil.m_ZoomFactor);

		if (width != m_Width)
		{
			m_Width = width;
			m_WidthHasChanged = true;
		}
	}

	public override void Draw()
	{
		// This calls the inherited implementation, not the override below that returns true.
		base.DrawLineWithParticle();

		// desormais on ne fait plus d'appel par la classe spé
		UpdateWidth();

        base.Draw();
	}

	public override bool DrawLineWithParticle()
	{
		return true;
	}
}
