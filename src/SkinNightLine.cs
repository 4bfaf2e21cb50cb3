/*
 * Line skin for the Night style that reuses the Picmin line materials and sets up the shared
 * MaterialMgr line materials once per run. Each state picks a material, a patch length and a base
 * width. The drawn width is the base width divided by the zoom factor and is checked on every
 * Draw, and width changes raise m_WidthHasChanged.
 */
using UnityEngine;
using System.Linq;

public class SkinNightLine : SkinLineBase
{
	static Material m_MatBrancheMorte = null;
	
	static Material m_MatBrancheVivante;
	static Material m_MatBrancheVivanteFeuilles;
	static Material m_MatSnake;
	static Material m_MatContextible;
	
	public bool m_Done = false;
	
	/// <summary>
	/// Unzoomed width; m_Width holds this value after division by the zoom factor.
	/// </summary>
	protected float m_WidthBase = 5.0f;
	
	
	//------------------------------------------------------------------
	public SkinNightLine( EltBase _elt ):base(_elt)
	{
		LoadTex ();
		m_Material = m_MatBrancheMorte;
		m_Width = 7.0f;
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinNightLine result = new SkinNightLine(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	public void Copy(SkinNightLine _Src)
	{
	
		base.Copy(_Src);
	}
	
	//------------------------------------------------------------------
    private void LoadTex()
	{
		
		// All static materials load together the first time, keyed on the first one still being
		// null.
		if(m_MatBrancheMorte == null)
		{
			m_MatBrancheMorte = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheMorte");
			m_MatBrancheVivante = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles");
			m_MatBrancheVivanteFeuilles = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles");
			m_MatSnake = (Material)Resources.Load("Skin/PicMin/EltLine/MatSnake");
			m_MatContextible = (Material)Resources.Load("Skin/PicMin/EltLine/MatContextible");
			
			// m_IsInit keeps later instances from replacing the materials already held by
			// MaterialMgr.
			if (!MaterialMgr.Instance.m_IsInit)
			{
				InitMaterialMgr();
			}
				
		}
		if(m_MatBrancheMorte == null || m_MatBrancheVivante == null || 
			m_MatBrancheVivanteFeuilles == null || m_MatSnake == null)
		{
			Debug.Log("Erreur de lecture des Material MatPicmin");
		}
		// A patch is a quarter of the texture width, for example 128 for a 512-pixel texture.
		m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4 ;
	}
	
	
	private void InitMaterialMgr()
	{		
		// Each entry wraps a fresh copy made by Material.Instantiate rather than the loaded asset;
		// starter and constructed start from the same source but get separate copies.
		MaterialMgr.Instance.m_MatStarter = new MaterialMgr.MatLine(Material.Instantiate(m_MatBrancheVivanteFeuilles));
		MaterialMgr.Instance.m_Constructed = new MaterialMgr.MatLine(Material.Instantiate(m_MatBrancheVivanteFeuilles));
		MaterialMgr.Instance.m_Contextible = new MaterialMgr.MatLine(Material.Instantiate(m_MatContextible));
		
		MaterialMgr.Instance.m_Constructed.m_AtlasSpeed = 30f;
		MaterialMgr.Instance.m_MatStarter.m_AtlasSpeed = 30f;
		MaterialMgr.Instance.m_Contextible.m_AtlasSpeed = 25f;
		
		MaterialMgr.Instance.m_Constructed.m_NbAtlasLine = 56;
		MaterialMgr.Instance.m_MatStarter.m_NbAtlasLine = 56;
		MaterialMgr.Instance.m_Contextible.m_NbAtlasLine = 48;

		// Starter and constructed materials get alpha 0.25, while contextible stays fully opaque.
		MaterialMgr.Instance.m_Constructed.SetColor(new Color(1f,1f,1f,0.25f));
		MaterialMgr.Instance.m_MatStarter.SetColor(new Color(1f,1f,1f,0.25f));
		MaterialMgr.Instance.m_Contextible.SetColor(new Color(1f,1f,1f,1f));
		
		MaterialMgr.Instance.m_IsInit = true;
	}
	
	//------------------------------------------------------------------
	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		float oldWidth = m_WidthBase;
		m_State = _State;
		// Every state starts at base width 5 and only targets widen to 10; a state with no case
		// keeps its previous material.
		m_WidthBase = 5f;
		m_Color = Color.white;
		
		switch(_State)
		{
			case EltBase.State.Target:
			case EltBase.State.Target2:
				m_Material = m_MatBrancheMorte;
				m_WidthBase = 10f;
				m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4;
				break;
			case EltBase.State.Contextible:	
				m_Material = m_MatContextible;
				m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4;
				m_PatchLength = m_MatContextible.mainTexture.width;
				
				m_Material = MaterialMgr.Instance.m_Contextible.m_Mat;
				break;
			case EltBase.State.TargetComplete:
				m_Material = m_MatBrancheVivanteFeuilles;
				m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4;
				break;
			case EltBase.State.Constructed:
				m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4 ;
				m_Material = MaterialMgr.Instance.m_Constructed.m_Mat;
				break;
			case EltBase.State.Starter:
				m_Color.a = 0.25f;
				m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4 ;
				m_Material = MaterialMgr.Instance.m_MatStarter.m_Mat;
				break;
		}

		// Base widths are compared, so Target to Constructed (10 to 5) raises the flag; a zoom
		// change is handled by UpdateWidth instead.
		m_WidthHasChanged = oldWidth != m_WidthBase;
	}
	
	
	public void UpdateWidth()
	{
		// Factors below 1 are clamped to 1, so lines thin for factors above 1 but never exceed the
		// base width: base 10 gives 5 at factor 2 and stays 10 at factor 0.5.
		float newWidth = m_WidthBase / Mathf.Max(1, GUIUtil.m_ZoomFactor);
		if(newWidth != m_Width )
		{
			m_Width = newWidth;
			m_WidthHasChanged = true;
		}
	}
	
	public override void Draw()
	{
		// The width is refreshed after the base drawing has run.
		base.Draw();
		
		UpdateWidth();
	}
	
	public override bool DrawLineWithParticle()
	{
		return true;
	}
}
