using System;
using System.Collections.Generic;
using UnityEngine;

public class LinkChildWithLineRenderer : MonoBehaviour {
	public void Init() {
		// The spline is built only if every child marker was found before index 1000.
		if (!this.isChildSyntaxOK()) {
			return;
		}
		List<Vector2> list = this.GetList();
		List<Vector2> data = new List<Vector2>();
		data = GeometryUtil.CreateSpline(list, 1f);
		string[] array = base.name.Split(new char[]{
			'_'
		});
		// The object name must contain an underscore; the part after the first one picks the
		// SplinePlane to use.
		GameObject gameObject = GameObject.Find("SplinePlane" + array[1]);
		FxTrail2 component = gameObject.GetComponent("FxTrail2") as FxTrail2;
		component.SetLPnt(data);
		component.CreateRibbonMesh();
		// Each call moves the plane 1 unit further toward the camera on z.
		gameObject.transform.position += new Vector3(0f, 0f, -1f);
	}

	public List<Vector2> GetList() {
		List<Vector2> list = new List<Vector2>();
		int num = 0;
		int num2 = 0;
		// This loop has no cap, so a child with no matching three-digit index keeps it searching
		// forever; isChildSyntaxOK guards against that.
		while (base.transform.childCount > list.Count) {
			// Markers are searched in index order "000", "001" and so on, so the spline follows
			// the numbering rather than the hierarchy order.
			Transform transform = this.FindIndex(num.ToString("000"));
			if (transform != null) {
				list.Add(transform.transform.position);
			}
			num++;
			num2++;
		}
		return list;
	}

	public bool isChildSyntaxOK() {
		List<Vector2> list = new List<Vector2>();
		int num = 0;
		int num2 = 0;
		while (base.transform.childCount > list.Count && num != 1000) {
			Transform transform = this.FindIndex(num.ToString("000"));
			if (transform != null) {
				list.Add(transform.transform.position);
			}
			num++;
			num2++;
		}
		return num != 1000;
	}

	public Transform FindIndex(string index) {
		for (int i = 0; i < base.transform.childCount; i++) {
			string name = base.transform.GetChild(i).name;
			string[] array = name.Split(new char[]{
				'#'
			});
			// This is a substring match on the text before '#', so "001" also matches a name such
			// as "1001".
			if (array[0].Contains(index)) {
				return base.transform.GetChild(i);
			}
		}
		return null;
	}

	public void RemoveUselessLevelPosition(ChapterStatus chap, int c, List<ChapterPto> LchapPto) {
		// DestroyImmediate shifts the later children down, so the index is stepped back after a
		// removal.
		for (int i = 0; i < base.transform.childCount; i++) {
			string name = base.transform.GetChild(i).name;
			string[] array = name.Split(new char[]{
				'#'
			});
			// Only children with a "#" suffix can be removed, and the suffix is the level position
			// that is checked.
			if (array.Length > 1) {
				bool flag = !(ScBase.m_ScBaseInst as ScWorldMap).IsLevelPositionOnChapter(chap, c, LchapPto, array[1]);
				if (flag) {
					UnityEngine.Object.DestroyImmediate(base.transform.GetChild(i).gameObject);
					i--;
				}
			}
		}
	}
}
