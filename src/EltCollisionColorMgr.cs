/*
 * Keeps an off-screen collision map in which each element is drawn in its own ID colour, so the
 * pixel under the cursor identifies an element. ComputeCollisionTexture clears a render texture
 * half the standard screen size. It renders angle meshes, and length meshes when enabled, through
 * a collision camera, draws shape and EltMacaron elements with their ID colours, and reads the
 * result back into m_TexCollision. Zoom, pan and length-display changes raise m_ComputeCollision.
 * LateUpdate waits until the counter settles and the view stops moving, then asks Draw to rebuild
 * the map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EltCollisionColorMgr   {
	
	//GETMOUSECOLLAPIXEL SAUVEGARDE DANS LM_COLCLICKED LA COULEUR DU PIXEL CLIQUE
	//SELON CETTE COULEUR GETELTFROMHASH RENVOIT DONC A PARTIR DU DICO DES ELEMENTS DEJA CONNUS SA COULEUR 

	static public bool m_PrintCollisionMode = false;

	/// <summary>
	/// Static, so one render texture is shared by all instances and is created only by the first
	/// Init.
	/// </summary>
	private static RenderTexture m_RendTex;
	[HideInInspector]
	public int m_ComputeCollision = 0;
	
	
	private Texture2D m_TexCollision;

	private EltGraphMgr m_EltGraphMgr;

	/// <summary>
	/// Maps an ID colour to an element ID. It is filled by GenerateColorFromID and by cache misses
	/// in GetEltFromHashColor.
	/// </summary>
	public Dictionary<Color, string> m_DEltIDCol;
	private Texture2D m_TexToBlit;
	
	private Material m_Material;
	private bool  m_DrawLength;
	private bool  m_DrawLengthTmp;

	private bool  m_GoComputeMap;
	private bool  m_ZoomMove;

	private int m_LastComputeCount = 0;

	private float m_LastZoom = 1;
	private Vector2 m_LastPos = Vector2.zero;
	/// <summary>
	/// The map is this many times smaller than the standard screen on each axis.
	/// GetMouseCollisionColor divides by the same factor.
	/// </summary>
	private float m_RendSizeFactor = 2;

	static public bool m_ComputeMapCollision = true;

	public Color m_ColClicked = Color.white;
	
	public EltCollisionColorMgr(EltGraphMgr _graphMgr)
	{
		m_EltGraphMgr = _graphMgr;
		Init();
	}

	
	public void Init()
	{
		if (m_RendTex== null)
		{
			// Point filtering without mipmaps keeps each pixel's ID colour exact instead of
			// blending neighbouring colours.
			m_RendTex = new RenderTexture(Mathf.RoundToInt(ScreenMgr.ScreenStandard.width/m_RendSizeFactor), Mathf.RoundToInt(ScreenMgr.ScreenStandard.height/m_RendSizeFactor), 0,RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
			m_RendTex.filterMode = FilterMode.Point;
			m_RendTex.useMipMap = false;
		}

		// This texture is blitted over the render texture to reset it at the start of each
		// rebuild.
		m_TexToBlit = (Texture2D)Resources.Load("Std/Tex/Simple/Black64");        
		
		m_TexCollision = new Texture2D(m_RendTex.width, m_RendTex.height,TextureFormat.ARGB32,false);
		m_TexCollision.filterMode = FilterMode.Point;

		m_DEltIDCol = new Dictionary<Color, string>();

		m_LastZoom = GUIUtil.m_ZoomFactor;

		m_Material = (Material)Resources.Load("Std/Shader/ColorShadMat");
	}

	public void DrawGUIEltOnCollisionMap(RenderTexture _tex,params Type[] _Atype)
	{
	 
		// Beyond this empty check, which elements get drawn is decided by the type tests below,
		// not by _Atype.
		if (_Atype.Length == 0)
			return;

		List<EltBase> nliEltDrawBuf = m_EltGraphMgr.GetFullElements(true);

		// Draw calls go into _tex while it is active. Setting active back to null afterwards
		// restores normal rendering.
		RenderTexture.active = _tex;
		for (int i = 0; i < nliEltDrawBuf.Count; i++)
		{
			if( nliEltDrawBuf[i].m_DrawCollision)
			if (nliEltDrawBuf[i] is EltShapeBase || nliEltDrawBuf[i] is EltMacaron)
			{
				nliEltDrawBuf[i].DrawCollision(m_Material, nliEltDrawBuf[i].GetColorID());
			}
		}

		RenderTexture.active = null;
	}

	/// <summary>
	/// Follows the first child down to a leaf. The mesh renderer is looked for on that leaf.
	/// </summary>
	Transform GetEndOfBranch(Transform _t)
	{
		Transform t = _t;
		while (t.childCount > 0)
		{
			t = t.GetChild(0);
		}
		return t;
	}

	public  void DrawMeshOnCollisionMap(RenderTexture _tex,params Type[] _Atype)
	{
		if (_Atype.Length == 0)
			return;
		
		List<Material> BaseMat = new List<Material>();

		GameObject go = ShapeMgr.Inst.m_ObjRoot;
		
		if(go  == null || !go.activeInHierarchy)
			return;




        UnityEngine.Random.seed = (int)Time.realtimeSinceStartup;


		// Pass one: angle meshes, and length meshes when EltLength is in _Atype, get their collision
		// material, everything else is moved to layer 0; each original layer is saved so pass two
		// can restore it.
		List<int> lsLay = new List<int>();
		foreach (Transform t in go.gameObject.transform)
		{
			Transform t1 = GetEndOfBranch(t);
			// A layer is saved for every branch, including those whose material gets swapped, so
			// that lsLay stays in step with the second loop's order.
			lsLay.Add(t1.gameObject.layer);
			if (t1.gameObject.GetComponent<SkinMeshEltBaseBehaviour>() != null)
			{
				SkinMeshEltBaseBehaviour smebb = t1.gameObject.GetComponent<SkinMeshEltBaseBehaviour>();
				if (smebb.m_SkinLB.m_Elt != null && smebb.m_SkinLB.m_Elt.m_DrawCollision)
				if (
					(smebb.m_SkinLB.m_Elt is EltLength && Array.IndexOf(_Atype, typeof(EltLength)) >= 0) ||
					smebb.m_SkinLB.m_Elt is EltAngleBase)
				{
					BaseMat.Add(t1.GetComponent<Renderer>().material);
					EltBase elt = smebb.m_SkinLB.m_Elt;
					// The collision material is built lazily, once per element.
					if (elt.m_CollisionMaterial == null)
					{
						elt.ComputeCollisionMaterial();
					}
					t1.GetComponent<Renderer>().material = elt.m_CollisionMaterial;
					continue;
				}

				t1.gameObject.layer = 0;
			}
			else
			{
				t1.gameObject.layer = 0;
			}
		}

		// Renders the prepared hierarchy into _tex.
		ShapeMgr.Inst.DrawCollisionCam(_tex);

		int i = 0;
		int i2 = 0;
		foreach (Transform t in go.gameObject.transform)
		{
			Transform t1 = GetEndOfBranch(t);
			if (t1.gameObject.GetComponent<SkinMeshEltBaseBehaviour>() != null)
			{
				SkinMeshEltBaseBehaviour smebb = t1.gameObject.GetComponent<SkinMeshEltBaseBehaviour>();
				if (smebb.m_SkinLB.m_Elt != null && smebb.m_SkinLB.m_Elt.m_DrawCollision)
				if (
					(smebb.m_SkinLB.m_Elt is EltLength && Array.IndexOf(_Atype, typeof(EltLength)) >= 0) ||
					smebb.m_SkinLB.m_Elt is EltAngleBase)
				{
	
					// BaseMat was filled in the same child order under the same condition, so i
					// stays in step only if that condition gives the same result as in pass one.
					t1.GetComponent<Renderer>().material = BaseMat[i];
					i++;
				}
			}

			t1.gameObject.layer = lsLay[i2];
			i2++;
		}
	}
	
	/// <summary>
	/// Returns the element's ID colour and records it in the cache. If the colour is already
	/// present, it keeps its first element ID.
	/// </summary>
	public Color GenerateColorFromID(EltBase _elt)
	{
		Color targetColor = _elt.GetColorID();
		
		if(!m_DEltIDCol.ContainsKey(targetColor))
		{
			m_DEltIDCol.Add(targetColor, _elt.m_ID);
		}
		
		return targetColor;
	}

	/// <summary>
	/// Checks the cache first. On a miss it scans LElt, caches the first element whose ID colour
	/// equals _col exactly and returns it, or returns null when none matches.
	/// </summary>
	public EltBase GetEltFromHashColor(Color _col, List<EltBase> LElt)
	{
		if(m_DEltIDCol.ContainsKey(_col))
		{
			return m_EltGraphMgr.GetEltByID(m_DEltIDCol[_col]);
		}
		else
		{
			//If is not in the dictionnary search.
			foreach (var elt in LElt)
			{
				if (elt.GetColorID() == _col)
				{
					m_DEltIDCol.Add(_col, elt.m_ID);
					return elt;
				}
			}
		}

		return null;
	}
	
	public Color GetMouseCollisionColor(Vector2 _pos)
	{
		// Converts the position to standard-screen pixels, then to map pixels. Y is flipped
		// because GetPixel counts rows from the bottom: a standard point (200,100) reads pixel
		// (100, height − 50).
		Vector2 posPixel = GUIUtil.AdaptRealToStd(_pos);
		posPixel /= m_RendSizeFactor;
		
		Color processed = Color.white;

		m_ColClicked = processed = m_TexCollision.GetPixel(Mathf.RoundToInt(posPixel.x), m_TexCollision.height - Mathf.RoundToInt(posPixel.y));

		return processed;
	}

	public void Draw()
	{
		if (GOLoader.m_IsLoading)
			return;

		// A rebuild requested by LateUpdate runs here once, and then the flag is cleared.
		if (m_GoComputeMap)
		{
			ComputeCollisionTexture();

			m_GoComputeMap = false;
		}

		//To Print Collision Texture.
		if (m_PrintCollisionMode)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard),m_TexCollision);
        }
	}

	public void SetDrawLength(bool _value)
	{
		// m_DrawLengthTmp holds the last value passed in, so repeated calls with the same value do
		// not request a rebuild.
		if (m_DrawLengthTmp != _value)
		{
			
			m_DrawLengthTmp = _value;
			m_DrawLength = _value;
			m_ComputeCollision++;
		}
	}

	public void ComputeCollisionTexture()
	{
		// This static switch turns off all rebuilds; the last map stays as it is.
		if (!m_ComputeMapCollision)
			return;

		Graphics.Blit(m_TexToBlit, m_RendTex);
		
		// With length display on, EltLength is added to the types, so length meshes also get
		// collision materials.
		if (m_DrawLength)
		{
			DrawMeshOnCollisionMap(m_RendTex, 
				typeof(EltLength),
				typeof(EltAngleBase), typeof(EltAngle30), typeof(EltAngle45), typeof(EltAngle60), typeof(EltAngleRight), typeof(EltAngleFlat));
		}
		else
		{
			DrawMeshOnCollisionMap(m_RendTex, 
				typeof(EltAngleBase), typeof(EltAngle30), typeof(EltAngle45), typeof(EltAngle60), typeof(EltAngleRight), typeof(EltAngleFlat));
		}
		// GUI elements are drawn after the meshes, so they cover the meshes wherever the two
		// overlap.
		DrawGUIEltOnCollisionMap(m_RendTex,
			typeof(EltShapeTriBase), typeof(EltShapeTriIso), typeof(EltShapeTriEquil), typeof(EltShapeTriRect)
			, typeof(EltMacaron), typeof(EltShapeQuadBase), typeof(EltShapeQuadParallelogram), typeof(EltShapeQuadSquare), typeof(EltShapeQuadDiamond), typeof(EltShapeQuadRect), typeof(EltShapeQuadTrapeze));

		
		// ReadPixels reads from the active render texture, so m_RendTex must be made active first.
		RenderTexture.active = m_RendTex;
		m_TexCollision.ReadPixels(new Rect(0, 0, m_RendTex.width, m_RendTex.height), 0, 0,false);
		m_TexCollision.Apply();
		RenderTexture.active = null;
	}

	

	public void Update()
	{
		bool setZoomMoveZoom = false;
		bool setZoomMovePos = false;

        // Each zoom or pan change raises the counter and marks the view as moving for this frame.
        if (m_LastZoom != GUIUtil.m_ZoomFactor)
        {
            m_ComputeCollision++;
            m_LastZoom = GUIUtil.m_ZoomFactor;
			
			setZoomMoveZoom = true;
        }

		if (m_LastPos != GUIUtil.m_ZoomPos)
		{
			m_ComputeCollision++;
			m_LastPos = GUIUtil.m_ZoomPos;
			setZoomMovePos = true;
		}

		if (setZoomMovePos || setZoomMoveZoom)
		{
			m_ZoomMove = true;
		}
		else
		{
			m_ZoomMove = false;
		}

	}

	public void LateUpdate()
	{
		// Debounces rebuilds: while the counter differs from the previous frame's value, it is
		// only recorded. If a zoom raises the counter to 1, 2 and 3 over three frames, the rebuild
		// is flagged on the first frame it stays at 3.
		if (m_ComputeCollision != 0)
		{
			if (m_LastComputeCount != m_ComputeCollision)
			{
				m_LastComputeCount = m_ComputeCollision;
				return;
			}
		}

		if (!m_GoComputeMap && m_ComputeCollision > 0)
		{
			// A view that is still moving postpones the rebuild and keeps the counter for a later
			// frame.
			if(!m_ZoomMove)
			{
				m_GoComputeMap = true;
				m_ComputeCollision = 0;
				m_LastComputeCount = 0;
			}
		}
		
	}

}
