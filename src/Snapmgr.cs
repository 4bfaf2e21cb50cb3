/*
 * Finds which level element lies near a position, so the cursor can lock onto it and show a
 * snapped point. Each frame Update asks GetSnapElt for the nearest element within m_Dst of the
 * current mouse position. The GetSnapLElt* methods collect candidates by asking each element of
 * m_LvInst.m_ELtGraphMgr for its Snap projection and keeping those close enough, and the
 * GetSnapElt* variants then pick the closest. The element locked last time is kept so its
 * m_IsSelected flag can be cleared when the lock moves. A second route finds an element from the
 * collision color under a point, searching outward in rings when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class SnapMgr
{
	public static float m_ColorSnapDist = 40f;
	public LvInst m_LvInst;
	public EltBase m_EltLocked;
	/// <summary>
	/// Element locked on the previous Update; comparing it with the new lock lets the old element's
	/// m_IsSelected flag be cleared once when the lock changes or is lost.
	/// </summary>
	EltBase m_EltLockedPrec;
	public EltBase m_EltSelected;
	public bool m_IsActive = true;
	/// <summary>
	/// Projection of the mouse onto the locked element, or Vector2.zero when nothing is locked;
	/// Draw marks this point.
	/// </summary>
	public Vector2 m_SnapedPos = Vector2.zero;
	/// <summary>
	/// Default snap radius used by Update and GetSnapPos, in the same units as the positions given
	/// to Snap.
	/// </summary>
	public static float m_Dst = 50f;
	/// <summary>
	/// Scratch list reused by GetSnapPos, cleared at the start of each call.
	/// </summary>
	List<Vector2> m_LSnap = new List<Vector2>();

	public SnapMgr (LvInst _inst)
	{
		m_LvInst = _inst;
	}

	public void Update ()
	{
		
		if (!m_IsActive) {
			if (m_EltLocked != null) {
				m_EltLocked.m_IsSelected = false;
				m_EltLocked = null;
			}
		}	
	
		// Snaps to the nearest non-target element of any type within m_Dst; with no type names the
		// type filter is off.
		m_EltLocked = GetSnapElt (m_LvInst.m_MouseUtil.m_CurrentEvt.m_RealPos, m_Dst, AcceptSnap.NoTarget);
		
		if (m_EltLocked != null) {
			// First lock after having none: the new element becomes both current and remembered,
			// and is flagged selected.
			if (m_EltLockedPrec == null) {
				m_EltLockedPrec = m_EltLocked;
				m_EltLocked.m_IsSelected = true;
			}
			if (m_EltLockedPrec != null) {
				// Switching from one element to another: the old one is deselected before the new
				// one is selected, so only one element shows as selected.
				if (m_EltLocked != m_EltLockedPrec) {
					m_EltLockedPrec.m_IsSelected = false;
					m_EltLockedPrec = m_EltLocked;
					m_EltLocked.m_IsSelected = true;
				}
			}
			m_SnapedPos = m_EltLocked.Snap (m_LvInst.m_MouseUtil.m_CurrentEvt.m_RealPos);
		} else {
			// With no lock the snapped point resets and the last locked element loses its selected
			// flag.
			m_SnapedPos = Vector2.zero;
			if (m_EltLockedPrec != null) {
				m_EltLockedPrec.m_IsSelected = false;
				m_EltLockedPrec = null;
			}
		}
	}

	public void Draw ()
	{
		if (m_IsActive) {
			if (m_EltLocked != null) {
				DrawMgr.DrawPnt (m_SnapedPos, 5f, Color.red, DrawMgr.AdaptMode.AdaptWidth);
			}
		}
	}

	/// <summary>
	/// Scans all elements and, each time one has a snap projection closer than the best so far and
	/// under m_Dst, moves the lock and selection flags to it. Afterwards the lock is dropped if the
	/// final snap point lies farther than m_Dst from _pos.
	/// </summary>
	Vector2 GetSnapPos (Vector2 _pos)
	{
		if (m_LvInst == null || !m_IsActive) {
			return Vector2.zero;
		}
		
		//recherche des element proches et selection current snap fixe le prochain snap
		m_LSnap.Clear ();
		m_SnapedPos = Vector2.zero;
		// d shrinks as closer points are found; the strict comparison keeps the earlier element on
		// a tie.
		float d = m_Dst;
		for (int i = 0; i < m_LvInst.m_ELtGraphMgr.GetEltCount(); i++) {
			m_LSnap.Add (m_LvInst.m_ELtGraphMgr.GetElt (i).Snap (_pos));
			if (Vector2.Distance (m_LSnap [m_LSnap.Count - 1], _pos) < d) {
				d = Vector2.Distance (m_LSnap [m_LSnap.Count - 1], _pos);
				m_SnapedPos = m_LSnap [m_LSnap.Count - 1];
				if (m_EltLocked == null || m_EltLocked != m_LvInst.m_ELtGraphMgr.GetElt (i)) {
					if (m_EltLocked != null) {
						m_EltLockedPrec = m_EltLocked;
						m_EltLockedPrec.m_IsSelected = false;
					}
					m_EltLocked = m_LvInst.m_ELtGraphMgr.GetElt (i);
					m_EltLocked.m_IsSelected = true;
				}
			}
		}
		if (m_EltLocked != null) {
			if ((_pos - m_SnapedPos).magnitude > m_Dst) {
				m_EltLockedPrec = m_EltLocked;
				m_EltLockedPrec.m_IsSelected = false;
				m_EltLocked = null;
			}
		}
		return Vector2.zero;
	}

	/// <summary>
	/// _IsMinimized is a three-way filter: positive keeps only minimized points, negative only
	/// non-minimized ones, zero keeps both. Returns the point whose snap is nearest and strictly
	/// closer than _distance, or null.
	/// </summary>
	public EltPoint GetSnapPoint (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget, int _IsMinimized = 0)
	{
		EltPoint res = null;
		float d = _distance;
		List<EltPoint> l = m_LvInst.m_ELtGraphMgr.GetLPoint ();
		for (int i = 0; i < l.Count; i++) {
			if (_IsMinimized > 0 && (!l [i].IsMinimized())) {
				continue;
			}
			if (_IsMinimized < 0 && (l [i].IsMinimized())) {
				continue;
			}
			if (_AcceptSnap == AcceptSnap.NoTarget && (l [i].IsTarget ())) {
				continue;
			}
			float avg = Vector2.Distance (_pos, l [i].Snap (_pos));
			if (avg < d) {
				res = l [i];
				d = avg;
			}
		}
		return res;
	}

	/// <summary>
	/// Gathers every element within _distance, targets included, then returns the nearest one that
	/// is not exactly an EltPoint, not a line, circle or cargo element. Subclasses of EltPoint
	/// pass, since the first test compares exact types.
	/// </summary>
	public EltBase GetSnapEltNoLine (Vector2 _pos, float _distance)
	{
		List<EltBase> l = GetSnapLEltAllType (_pos, _distance, AcceptSnap.All);
		EltBase res = null;
		// Large starting distance so the first remaining candidate always wins.
		float d = 3000000f;
		for (int i = 0; i < l.Count; i++) {
			if (l [i].GetType () == typeof(EltPoint) || (l [i]) is EltLineBase || (l [i]) is EltCircle || (l [i]) is ELtCargoBase) {
				continue;
			}
			if (Vector2.Distance (l [i].Snap (_pos), _pos) < d) {
				d = Vector2.Distance (l [i].Snap (_pos), _pos);
				res = l [i];
			}
		}
		return res;
	}

	/// <summary>
	/// With one candidate it is returned without measuring; otherwise the nearest snap wins and
	/// ties go to the earliest in list order.
	/// </summary>
	public EltBase GetSnapElt (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap, params string[] _Ltype)
	{
		List<EltBase> lSnapElt = GetSnapLEltP (_pos, _distance, _AcceptSnap, _Ltype);
		if (lSnapElt.Count == 0) {
			return null;
		}
		if (lSnapElt.Count == 1) {
			return lSnapElt [0];
		}
		
		EltBase res = lSnapElt [0];
		float d = Vector2.Distance (lSnapElt [0].Snap (_pos), _pos);
		for (int i = 1; i < lSnapElt.Count; i++) {
			if (Vector2.Distance (lSnapElt [i].Snap (_pos), _pos) < d) {
				d = Vector2.Distance (lSnapElt [i].Snap (_pos), _pos);
				res = lSnapElt [i];
			}
		}
		return res;
	}

	public List<EltBase> GetSnapLEltP (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap, params string[] _Ltype)
	{
		// An empty params array becomes null, which GetSnapLEltL treats as accepting every type.
		return GetSnapLEltL (_pos, _distance, _AcceptSnap, _Ltype.Count() > 0 ? _Ltype.ToList() : null);
	}

	/// <summary>
	/// Walks GetFullElements(true) and tests each element by its own snap distance, cargo elements
	/// included rather than expanded. Cargo subclasses skip the target filter, and the distance
	/// bound is inclusive.
	/// </summary>
	public List<EltBase> GetSnapLEltAllType (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget)
	{
		List<EltBase> res = new List<EltBase> ();
		List<EltBase> full = m_LvInst.m_ELtGraphMgr.GetFullElements (true);
		for (int i = 0; i < full.Count; i++) {
			if (full [i].GetType ().IsSubclassOf (typeof(ELtCargoBase))) {
				Vector2 v = full [i].Snap (_pos);
				if (Vector2.Distance (v, _pos) <= _distance) {
					res.Add (full [i]);
				}
			} else {
				if (_AcceptSnap == AcceptSnap.NoTarget && (full [i].IsTarget ())) {
					continue;
				}
				Vector2 v = full [i].Snap (_pos);
				if (Vector2.Distance (v, _pos) <= _distance) {
					res.Add (full [i]);
				}
			}
		}
		LvInst.GetEltLengthMgr ().GetLEltFromPos (_pos, _distance, _AcceptSnap, null);
		return res;
	}

	/// <summary>
	/// Keeps only elements whose exact runtime type name is in _Ltype when it is non-empty,
	/// reapplies the target filter, and returns the nearest; null when nothing passes.
	/// </summary>
	public EltBase GetSnapEltAllType (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget, params string[] _Ltype)
	{
		List<EltBase> full = GetSnapLEltAllType (_pos, _distance, _AcceptSnap);
		if (full.Count == 0) {
			return null;
		}
		EltBase res = null;
		float d = Mathf.Infinity;

		for (int i = 0; i < full.Count; i++) {
			string n = full [i].GetType ().Name;
			if (_Ltype != null && _Ltype.Count() > 0 && (!_Ltype.Contains (n))) {
				continue;
			}
			if (_AcceptSnap == AcceptSnap.NoTarget && (full [i].IsTarget ())) {
				continue;
			}
			if (Vector2.Distance (full [i].Snap (_pos), _pos) < d) {
				d = Vector2.Distance (full [i].Snap (_pos), _pos);
				res = full [i];
			}
		}
		return res;
	}
	
		// _LType are names from types of elements to accept
	public List<EltBase> GetSnapLEltL (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget, List<string> _Ltype = null)
	{
		List<EltBase> res = new List<EltBase> ();

		for (int i = 0; i < m_LvInst.m_ELtGraphMgr.GetEltCount(); i++) {
			if (m_LvInst.m_ELtGraphMgr.GetElt (i).GetType ().IsSubclassOf (typeof(ELtCargoBase))) {
				res.AddRange (((ELtCargoBase)m_LvInst.m_ELtGraphMgr.GetElt (i)).GetLEltFromPos (_pos, _distance, _AcceptSnap, _Ltype));
			} else {
				if (_Ltype != null) {
					if (_Ltype.Count > 0) {		
						if (!_Ltype.Contains (m_LvInst.m_ELtGraphMgr.GetElt (i).GetType ().Name)) {
							continue;
						} 
					}
				}
				if (_AcceptSnap == AcceptSnap.NoTarget && (m_LvInst.m_ELtGraphMgr.GetElt (i).IsTarget ())) {
					continue;
				}
			
				Vector2 v = m_LvInst.m_ELtGraphMgr.GetElt (i).Snap (_pos);
				if (Vector2.Distance (v, _pos) <= _distance) {
					res.Add (m_LvInst.m_ELtGraphMgr.GetElt (i));
				}
			}
		}
		return res;
	}

	public List<EltBase> GetSnapLEltLParams (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget, params string[] _Ltype)
	{
		// Unlike GetSnapLEltP, an empty params array stays an empty list, which GetSnapLEltL also
		// treats as no type filter.
		return GetSnapLEltL (_pos, _distance, _AcceptSnap, _Ltype.ToList ());
	}

	/// <summary>
	/// Returns the first element of _LElt with the same runtime type for which IsSamePlace holds,
	/// or null; SelectElt uses it to map _elt onto the current full element list.
	/// </summary>
	public static EltBase SelectElt_LL (EltBase _elt, List<EltBase> _LElt)
	{
		for (int i = 0; i < _LElt.Count; i++) {
			if (_elt.GetType () == _LElt [i].GetType ()) {
				if (_elt.IsSamePlace (_LElt [i])) {
					return _LElt [i];
				}
			}
		}
		return null;
	}

	public void SelectElt (EltBase _elt)
	{
		EltGraphMgr g = m_LvInst.m_ELtGraphMgr;			
		EltBase e = null;
		// When no match exists nothing changes, so the previous selection stays.
		e = SelectElt_LL (_elt, g.GetFullElements (true));	
		if (e != null) {
			if (m_EltSelected != null)
				m_EltSelected.m_IsSelected = false;
			e.m_IsSelected = true;
			m_EltSelected = e;
		}
	}

	public void UnSelect ()
	{
		if (m_EltSelected != null) {
			m_EltSelected.m_IsSelected = false;
			m_EltSelected = null;
		}
	}

	public EltBase GetSnapEltFromColor (Vector2 _pos, float _distance, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget, params string[] _Ltype)
	{
		return GetSnapEltFromColor (_pos, _distance, _Ltype.ToList (), _AcceptSnap);
	}
	
	/// <summary>
	/// Tries the exact color under _pos first; if no element matches, or its type is not in _Ltype,
	/// it probes rings of growing radius stepping by 1 / GUIUtil.m_ZoomFactor until an element is
	/// found or the radius passes _distance. Example: zoom factor 2 and _distance 2 give radii 0.5,
	/// 1, 1.5 and 2.
	/// </summary>
	public EltBase GetSnapEltFromColor (Vector2 _pos, float _distance, List<string> _Ltype, AcceptSnap _AcceptSnap = AcceptSnap.NoTarget)
	{
		
		EltBase c = null;
		Color b = Color.white;
		b = m_LvInst.m_ELtGraphMgr.m_CCmgr.GetMouseCollisionColor (_pos);
		List<EltBase> lEltFullSelect = m_LvInst.m_ELtGraphMgr.GetFullElements (false);
		c = m_LvInst.m_ELtGraphMgr.m_CCmgr.GetEltFromHashColor (b, lEltFullSelect);
		if (c != null && _Ltype != null && _Ltype.Count > 0 && (!_Ltype.Contains (c.GetType ().Name))) {
			c = null;
		}
		if (c == null) {
			float i = 1f / GUIUtil.m_ZoomFactor;
			while (i <= _distance && c == null) {
				// GetCol skips colors whose element has a rejected type, and the color it returns
				// is resolved against the same element list.
				b = GetCol (_pos, i, lEltFullSelect, _Ltype);
				i += 1f / GUIUtil.m_ZoomFactor;
				c = m_LvInst.m_ELtGraphMgr.m_CCmgr.GetEltFromHashColor (b, lEltFullSelect);
			}
		}
		return c;
	}

	/// <summary>
	/// Reads the collision color at the point on a circle of _radius around _center at _angle
	/// radians.
	/// </summary>
	Color GetCol_LL (Vector2 _center, float _angle, float _radius)
	{
		Vector2 v = Vector2.zero;
		v.x = _center.x + Mathf.Cos (_angle) * _radius;
		v.y = _center.y + Mathf.Sin (_angle) * _radius;
		return m_LvInst.m_ELtGraphMgr.m_CCmgr.GetMouseCollisionColor (v);
	}

	/// <summary>
	/// Samples the ring from angle 0 in steps of PI/16 for up to one full turn, returning the first
	/// color that is neither black nor already rejected. A sample whose element has a type outside
	/// _Ltype is recorded as rejected and turned into black. If every sample is rejected, black is
	/// returned.
	/// </summary>
	Color GetCol (Vector2 _center, float _radius, List<EltBase> t, List<string> _Ltype = null)
	{
		
		Color r = Color.white;
		float i = 0f;
		List<Color> listBefore = new List<Color> ();
		// Black is seeded as rejected, so black samples are always skipped.
		listBefore.Add (Color.black);
		bool gaeBefore = false;
		do {
			r = GetCol_LL (_center, i, _radius);
			i += Mathf.PI / 16f;
			gaeBefore = listBefore.Contains (r);
			if (gaeBefore) {
				r = Color.black;
			}
			if (!gaeBefore&&_Ltype != null) {
				if (_Ltype.Count > 0) {
					EltBase e = m_LvInst.m_ELtGraphMgr.m_CCmgr.GetEltFromHashColor (r, t);
					if (e != null && (!_Ltype.Contains (e.GetType ().Name))) {
						listBefore.Add (new Color (r.r, r.g, r.b, r.a));
						gaeBefore = true;
						r = Color.black;
					}
				}
			}
		} while (gaeBefore && i < Mathf.PI * 2f);

		return r;
	}

	/// <summary>
	/// Only NoTarget is tested by this file's filters; any other value leaves target elements in.
	/// </summary>
	public enum AcceptSnap
	{
		All,
		NoTarget,
		OnlyTarget}
}
