/*
 * Lazily created singleton that owns a "Shapes" root GameObject, under which element skins are
 * built as meshes, plus two cameras instantiated from the CamMesh prefab. UpdateObjRoot runs on
 * every Update and before each mesh is built, moving and scaling the root to follow the editor's
 * zoom and pan. Draw renders the mesh camera, and DrawCollisionCam renders the collision camera
 * into a given texture. Kill destroys both cameras, while ClearObjRoot destroys the built meshes.
 */
using UnityEngine;
using System.Collections.Generic;

//This class manages any object that must draw a shape (example EltShape)
public class ShapeMgr  
{
	public static GameObject m_TrailPrefab;
	private static bool m_DebugDrawMesh = true;
	public static Camera m_MeshCam;
    public static Camera m_CollisionCam;
	
	public GameObject m_ObjRoot;
	
	private static ShapeMgr m_Inst;
	
	/// <summary>
	/// The constructor fills the static trail prefab, so m_TrailPrefab stays null until Inst is
	/// first read.
	/// </summary>
	private ShapeMgr()
	{
		m_TrailPrefab = (GameObject) Resources.Load("Std/Fx/TrailMesh");
		InitObjRoot();
	}
	
	public static void DebugDrawMesh()
	{
		// Reads m_Inst directly, so calling this before Inst has ever been read throws.
		GameObject r = m_Inst.m_ObjRoot;
		if(r == null)
			return;
		
		m_DebugDrawMesh = !m_DebugDrawMesh;
		r.SetActive(m_DebugDrawMesh);
	}
		
	public static ShapeMgr Inst
    {
        get
        {
            if (m_Inst == null)
            {
                m_Inst = new ShapeMgr();
            }
            return m_Inst;
        }
    }
	
	private void InitObjRoot()
	{
		m_ObjRoot = new GameObject("Shapes");
		m_ObjRoot.transform.position = Vector3.zero;
		m_ObjRoot.transform.rotation = Quaternion.identity;
	}
	
	public void UpdateObjRoot()
	{
		if(m_ObjRoot != null)
		{
            //use the referencial 0,0 in the lvl editor bottom left
            var c = (ScreenMgr.ScreenStandard.center * GUIUtil.m_ZoomFactor);
            var z = GUIUtil.m_ZoomPos * GUIUtil.m_ZoomFactor;
            // Example: screen center (400,300), zoom 2 and zoom position (100,50) put the root at
            // (800,600)-(200,100) = (600,500), scaled by 2.
            m_ObjRoot.transform.localPosition = GUIUtil.V2ToV3( c ) - GUIUtil.V2ToV3( z );
			m_ObjRoot.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor, 1f);
		}
	}
	
	public void InitScene()
	{
		if(m_CollisionCam == null)
		{
			// The collision camera is built from the CamMesh prefab, renamed and kept inactive;
			// the mesh camera is reused under its default clone name when one exists.
			m_CollisionCam = (GameObject.Instantiate((GameObject) Resources.Load("Prefabs/CamMesh")) as GameObject).GetComponent<Camera>();
			
			m_CollisionCam.name = "CamCollision";
			m_CollisionCam.gameObject.SetActive(false);
		}
		else
			m_CollisionCam = GameObject.Find("CamCollision").GetComponent<Camera>();
		
		
		if(GameObject.Find("CamMesh(Clone)") == null)
		{
			m_MeshCam = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/CamMesh"))).GetComponent<Camera>() ;
			m_MeshCam.gameObject.SetActive(false);
		}
		else
			m_MeshCam = GameObject.Find("CamMesh(Clone)").GetComponent<Camera>();
    }
	
	public void Update()
	{
		UpdateObjRoot();
	}
	
	public void CreateRibbonMeshFromSkin(SkinLineBase _sklb)
	{
		if (this.m_ObjRoot == null)
			this.InitObjRoot();
		UpdateObjRoot();
		
		GameObject go = GameObject.Instantiate(m_TrailPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.layer = 11; //to draw independannt of camera
		go.GetComponent<SkinFxMeshBehaviour>().SetSkin(_sklb);
		
		if(_sklb.m_Elt != null)
			go.name = _sklb.m_Elt.m_ID;
		
		// Resetting the root to unit scale before parenting keeps the new object's own scale as
		// its local scale; the zoom scale is then applied to the root.
		m_ObjRoot.transform.localScale = new Vector3(1f,1f,1f);
		
		go.transform.parent = m_ObjRoot.transform;
		go.transform.localPosition = Vector3.zero;
		
		m_ObjRoot.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor, 1f);
		
        if (_sklb.m_Elt != null && _sklb.m_Elt.GetState() == EltBase.State.Constructed
            && _sklb.m_DoDecreaseOpacity)
        {
            LvInst.m_Inst.m_ActMgr.Add(new ActionDecreaseEltOpacity(_sklb.m_Elt));
        }

	}
	
	public GameObject CreateShapeMeshFromSkin(SkinEltBase _sklb, List<Vector2> _lPntV2, List<Vector2> _lUV, Vector2 _ReferencePnt)
	{
		if (this.m_ObjRoot == null)
			this.InitObjRoot();
		UpdateObjRoot();
		
		List<Vector3> lPntV3 = new List<Vector3>();
		for(int i = 0; i < _lPntV2.Count; i++)
		{
			// Vertices are made relative to _ReferencePnt, and the object is later placed at that
			// point, so the mesh pivots on the reference point.
			lPntV3.Add(GUIUtil.V2ToV3(_lPntV2[i]) - GUIUtil.V2ToV3(_ReferencePnt));
		}
	
		// Returns null without building a mesh when the skin or its element is missing.
		if(_sklb == null || _sklb.m_Elt == null)
			return null;
		GameObject go = PolyMeshUtil.CreateMesh(lPntV3, _sklb.m_Elt.m_ID, _lUV);
		go.layer = 11; //to draw independannt of camera
		
		// The skin is bound only when CreateMesh returned an object without this behaviour.
		if(go.GetComponent<SkinMeshEltBaseBehaviour>() == null)
		{
			go.AddComponent<SkinMeshEltBaseBehaviour>();
			go.GetComponent<SkinMeshEltBaseBehaviour>().SetSkin(_sklb);
		}
		
		m_ObjRoot.transform.localScale = new Vector3(1f,1f,1f);
		
		go.transform.parent = m_ObjRoot.transform;
		m_ObjRoot.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor, 1f);
		go.transform.localPosition = GUIUtil.V2ToV3(_ReferencePnt);

		
        if (_sklb.m_Elt != null && _sklb.m_Elt.GetState() == EltBase.State.Constructed
            && _sklb.m_DoDecreaseOpacity)
        {
            LvInst.m_Inst.m_ActMgr.Add(new ActionDecreaseEltOpacity(_sklb.m_Elt));
        }
		
        if (_sklb.m_Elt != null)
        {
            go.name = _sklb.m_Elt.m_ID;
        }
		
		return go;
	}
	
  	public void Draw()
    {
        if(ShapeMgr.m_MeshCam != null)
        {
            ShapeMgr.m_MeshCam.Render();
        }
    }

    public void DrawCollisionCam(RenderTexture _tex)
    {
        if(ShapeMgr.m_CollisionCam != null)
        {
            // The target texture is set only for this render and reset to null afterwards.
            ShapeMgr.m_CollisionCam.targetTexture = _tex;
            ShapeMgr.m_CollisionCam.Render();
            ShapeMgr.m_CollisionCam.targetTexture = null;
        }
    }
	
	public void ClearAll()
	{
	}
	
	public void ClearObjRoot()
	{
		// A missing root is recreated empty. Otherwise children are destroyed, which Unity defers
		// to the end of the frame.
		if(m_ObjRoot == null)
			InitObjRoot();
		else
		{
		
			foreach(Transform child in m_ObjRoot.transform)
		    {
				GameObject.Destroy(child.gameObject);
			}
		}
	}
	
	public void Kill()
	{
		// Only the cameras are destroyed; the root and its meshes remain. Because the field is
		// null, the next InitScene instantiates a new collision camera.
		if(m_MeshCam != null)
		{
			GameObject.Destroy(m_MeshCam.gameObject);
			m_MeshCam = null;
		}
		if(m_CollisionCam!=null)
		{
			GameObject.Destroy(m_CollisionCam.gameObject);
			m_CollisionCam = null;
		}
	}
	
}
