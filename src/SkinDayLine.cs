/*
 * Line skin that takes a shared material, colour and base width from the element's state, then
 * shrinks the drawn width with the zoom. The materials are static and loaded by a constructor
 * call, so every instance draws with the same objects. SetSkinInfoFromState flags a change when
 * the base width moves, and UpdateWidth, run after each draw, turns the base into the zoomed
 * width.
 */
using UnityEngine;

public class SkinDayLine : SkinLineBase
{
	static private Material m_MatBrancheMorte = null;
	static private Material m_MatBrancheVivante;
	static private Material m_MatBrancheVivanteFeuilles;
	static private Material m_MatSnake;

	public bool m_Done;
	protected float m_WidthBase = 5;

	public SkinDayLine(EltBase _elt) : base(_elt)
	{
		LoadTex();

		m_Material = m_MatBrancheMorte;
		m_Width = 7;
	}

	public override SkinBase Clone()
	{
		SkinDayLine sklb = new SkinDayLine(m_Elt);
		sklb.Copy(this);

		return sklb;
	}

	public void Copy(SkinDayLine _Src)
	{
		base.Copy(_Src);
	}

	void LoadTex()
	{
		// Loading only runs while the first material is missing, so a failed load is tried again
		// on the next construction.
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
		// The old base width is kept so the change flag can compare against it. Every state starts
		// again from width 5 and white, and states not listed below keep the previous material.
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
				// Alpha is set after the white reset, so Starter draws as white at 0.25.
				m_Color.a = 0.25f;
				m_Material = m_MatBrancheVivante;
				break;
		}

		m_WidthHasChanged = (width != m_WidthBase);
	}

	// desormais on ne fait plus d'appel par la classe spé
	public void UpdateWidth()
	{
		// Zoom below 1 is clamped, so the line is never wider than its base. Base 10 gives 5 at
		// zoom 2 and stays 10 at zoom 0.5.
		float width = m_WidthBase / Mathf.Max(1, GUIUtil.m_ZoomFactor);

		if (width != m_Width)
		{
			m_Width = width;
			m_WidthHasChanged = true;
		}
	}

	public override void Draw()
	{
		// This calls the inherited implementation, not the override below that only returns true.
		base.DrawLineWithParticle();

		// desormais on ne fait plus d'appel par la classe spé
		UpdateWidth();
	}

	public override bool DrawLineWithParticle()
	{
		return true;
	}
}
