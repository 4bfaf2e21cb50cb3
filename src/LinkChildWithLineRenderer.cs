/*
 * Turns numbered marker children into a ribbon: Init first checks that every child can be matched
 * to an index, GetList collects their positions in index order, GeometryUtil builds a spline from
 * them, and the FxTrail2 on the object named SplinePlane plus the text after this object's first
 * underscore builds its mesh from it. RemoveUselessLevelPosition deletes markers whose '#' suffix
 * ScWorldMap says is not a level position on the chapter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LinkChildWithLineRenderer : MonoBehaviour {
	public void Init() {
		if (!this.isChildSyntaxOK()) {
			return;
		}
		List<Vector2> points = this.GetList();
		List<Vector2> spline = GeometryUtil.CreateSpline(points, 1f);
		string[] nameParts = base.name.Split(new char[]{
			'_'
		});
		GameObject splinePlane = GameObject.Find("SplinePlane" + nameParts[1]);
		FxTrail2 trail = splinePlane.GetComponent("FxTrail2") as FxTrail2;
		trail.SetLPnt(spline);
		trail.CreateRibbonMesh();
		splinePlane.transform.position += new Vector3(0f, 0f, -1f);
	}

	public List<Vector2> GetList() {
		List<Vector2> points = new List<Vector2>();
		int index = 0;
		while (base.transform.childCount > points.Count) {
			Transform marker = this.FindIndex(index.ToString("000"));
			if (marker != null) {
				points.Add(marker.transform.position);
			}
			index++;
		}
		return points;
	}

	/// <summary>
	/// Same walk as GetList but stops at index 1000, so a child with no matchable number makes Init
	/// return instead of GetList looping on.
	/// </summary>
	public bool isChildSyntaxOK() {
		List<Vector2> points = new List<Vector2>();
		int index = 0;
		while (base.transform.childCount > points.Count && index != 1000) {
			Transform marker = this.FindIndex(index.ToString("000"));
			if (marker != null) {
				points.Add(marker.transform.position);
			}
			index++;
		}
		return index != 1000;
	}

	/// <summary>
	/// The index is zero-padded, e.g. 7 becomes 007, and the first child whose name before '#'
	/// contains it is returned.
	/// </summary>
	public Transform FindIndex(string index) {
		for (int i = 0; i < base.transform.childCount; i++) {
			string childName = base.transform.GetChild(i).name;
			string[] nameParts = childName.Split(new char[]{
				'#'
			});
			if (nameParts[0].Contains(index)) {
				return base.transform.GetChild(i);
			}
		}
		return null;
	}

	public void RemoveUselessLevelPosition(ChapterStatus chap, int c, List<ChapterPto> LchapPto) {
		// DestroyImmediate shifts the later children down, so the index is stepped back after a
		// removal.
		for (int i = 0; i < base.transform.childCount; i++) {
			string childName = base.transform.GetChild(i).name;
			string[] nameParts = childName.Split(new char[]{
				'#'
			});
			if (nameParts.Length > 1) {
				bool isUseless = !(ScBase.m_ScBaseInst as ScWorldMap).IsLevelPositionOnChapter(chap, c, LchapPto, nameParts[1]);
				if (isUseless) {
					UnityEngine.Object.DestroyImmediate(base.transform.GetChild(i).gameObject);
					i--;
				}
			}
		}
	}
}
