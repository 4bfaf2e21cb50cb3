/*
 * Draws one finger stroke. Positions from MouseUtil's current event are converted to camera space,
 * thinned so that kept points lie more than 2 units apart, and shown by a LineRenderer on a
 * "UserShape" object under ShapeMgr's root. Each Update first lets the Morpher act. While it is
 * not morphing, Update drops the oldest point once it is older than 3 seconds, or as soon as the
 * drag has ended, so the trail shrinks from its tail. DragStart must precede DragUpdate, and
 * DragEnd only clears the hold flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchPen
{

	private LineRenderer LRender;

	public GameObject m_CurrentShapeDrawnByUser=null;

	/// <summary>
	/// Parallel to m_LPointTime: index i in both lists describes the same point, so every add or
	/// remove must touch both.
	/// </summary>
	public List<Vector2> m_LPointHistory = new List<Vector2>();

	public List<float> m_LPointTime = new List<float>();
	/// <summary>
	/// Applied as the material's _TintColor: mid grey at 0.15 alpha.
	/// </summary>
	public Color m_StartColor = new Color(0.5f, 0.5f, 0.5f, 0.15f);

	private bool isHold = false;

	public Morpher m_Morpher;

	public TouchPen()
	{
		this.m_Morpher = new Morpher(this);
	}

	public bool IsHold()
	{
		return this.isHold;
	}

	public bool IsDrawn() {
		if (this.m_CurrentShapeDrawnByUser != null)
			return this.m_CurrentShapeDrawnByUser.GetComponent<Renderer>().enabled;
		return false;
	}

	/// <summary>
	/// Clears history and replaces the line object, then records the first point immediately.
	/// </summary>
	public void DragStart() {
		this.m_LPointHistory.Clear();
		this.m_LPointTime.Clear();
		this.CreateLineRenderer();
		this.m_Morpher.Clean();
		this.DragUpdate();
	}

	public void DragUpdate() {
		this.isHold = true;
		Vector2 pos = MouseUtil.Inst.m_CurrentEvt.m_RealPos;
		Vector3 camPos = GUIUtil.V2RealToV3Cam(pos);
		// Keeps only x and y of the camera-space position.
		pos = new Vector2(camPos.x, camPos.y);
		this.AddPointToLineRenderer(pos);
	}

	public void DragEnd() {
		this.isHold = false;
	}

	public void Update() {
		this.m_Morpher.MorphUserShape();
		if (!this.m_Morpher.isMorphing && this.m_LPointTime.Count > 0) {
			// One point is removed per call. A point added at time 10 expires after time 13 while
			// held. After release, one point goes each call regardless of its age. When the list
			// becomes empty, UpdateMesh returns early and the line keeps its last vertex until
			// TouchPenMgr destroys the object.
			if (this.m_LPointTime[0] + 3f < Time.time || !this.isHold) {
				this.m_LPointTime.RemoveAt(0);
				this.m_LPointHistory.RemoveAt(0);
				this.UpdateMesh(this.m_LPointHistory);
			}
		}
	}

	/// <summary>
	/// Hides the line but keeps the points; Update goes on removing them.
	/// </summary>
	public void Cancel() {
		this.isHold = false;
		if (this.m_CurrentShapeDrawnByUser)
			this.m_CurrentShapeDrawnByUser.GetComponent<Renderer>().enabled = false;
	}
	private void CreateLineRenderer()
	{
		GameObject parentUserShape = ShapeMgr.Inst.m_ObjRoot;
		if (this.m_CurrentShapeDrawnByUser)
		{
			UnityEngine.Object.Destroy(this.m_CurrentShapeDrawnByUser);
		}
		// With no active root no new object is made. UpdateMesh's null test on LRender then stops
		// drawing, because Unity compares a destroyed component equal to null.
		if (parentUserShape == null || !parentUserShape.activeInHierarchy) {
			return;
		}
		this.m_CurrentShapeDrawnByUser = new GameObject("UserShape");
		this.m_CurrentShapeDrawnByUser.transform.parent = parentUserShape.transform;
		this.m_CurrentShapeDrawnByUser.layer = 10;
		this.LRender = this.m_CurrentShapeDrawnByUser.AddComponent<LineRenderer>();
		this.LRender.material = Resources.Load<Material>("Fx/Mat_UserLine");
		this.LRender.material.SetColor("_TintColor", this.m_StartColor);

		this.LRender.SetWidth(3.5f, 3.5f);
		// Positions are taken relative to the object's transform, which is parented under the
		// shape root.
		this.LRender.useWorldSpace = false;
	}

	public void AddPointToLineRenderer( Vector2 _newPt)
	{
		bool write = this.MustBeWrite(this.m_LPointHistory, _newPt);
		if(write)
		{
			this.m_LPointHistory.Add(_newPt);
			this.m_LPointTime.Add(Time.time);
		}
		else
		{
			return;
		}
		UpdateMesh(this.m_LPointHistory);
	}

	private void CleanTrail()
	{
		if (SwipeTrail.m_LPointHistory.Count < 10) {
			return;
		}

		int startIndex = SwipeTrail.m_LPointHistory.Count -20;
		startIndex = Mathf.Max (startIndex,0);
		for (int i=startIndex; i<SwipeTrail.m_LPointHistory.Count-4; ++i)
		{
			SwipeTrail.m_LPointHistory[i] = (SwipeTrail.m_LPointHistory[i] + SwipeTrail.m_LPointHistory[i+3])/2;
		}
	}
	/// <summary>
	/// The first point is always kept. Later points need a distance greater than 2 from the last
	/// kept point: from (0,0), (1.5,1.5) at about 2.12 is kept, while (1,1) at about 1.41 is
	/// dropped.
	/// </summary>
	public bool MustBeWrite(List<Vector2> _lPt, Vector2 _newPt)
	{
		if(_lPt.Count == 0)
		{
			return true;
		}
		else
		{
			Vector3 pt = _lPt[_lPt.Count-1];
			if(Vector2.Distance(new Vector2(pt.x, pt.y), _newPt) > 2)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rewrites every vertex on each call and recreates the line object if none exists.
	/// </summary>
	public void UpdateMesh(List<Vector2> _lPt)
	{
		if(_lPt.Count == 0)
		{
			return;
		}

		if ((this.m_CurrentShapeDrawnByUser == null) && (_lPt.Count > 0))
		{
			CreateLineRenderer();
		}

		if(this.LRender == null)
		{
			return;
		}

		this.LRender.SetVertexCount(_lPt.Count);
		for (int i = 0; i< _lPt.Count; ++i)
		{
			if(this.LRender)
			{
				this.LRender.SetPosition(i, _lPt[i]);
			}
		}
	}
}
