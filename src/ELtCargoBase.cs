/*
 * Abstract container holding an ordered list of points, m_LPont, and a list of sub-elements,
 * m_LSubElt, in which null marks an unfilled gap. Counting, listing, typed lookup and drawing all
 * skip the nulls. Copy appends the source's points and clones of its sub-elements. ContainElt
 * accepts a line only when both endpoints match stored points and no gap lies between their
 * indices. Many lookup and mutation members are virtual stubs returning false or null for
 * subclasses to fill in. GetCargot builds an EltCargoLine from the three line type names it knows.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ELtCargoBase : EltBase { //Pratical container for Elt. A route of point and lines/

    protected int m_IDCount = new int(); //To give to the EltPoint a unique ID
    public List<EltPoint> m_LPont = new List<EltPoint>(); // (any_elts/cargot/container dedicated)
    protected List<EltBase> m_LSubElt = new List<EltBase>(); // Elts, maybe null elt (unfilled space) ( EltSegement EltAngle EltLine )

    public ELtCargoBase() { }

    /// <summary>
    /// Copy appends rather than replacing, so copying into a non-empty cargo keeps its existing
    /// contents. Null gaps are preserved position for position.
    /// </summary>
    public override void Copy(EltBase _Src) {
        if (_Src is ELtCargoBase == false) {
            Debug.Log("ELtCargoBase.Copy : Wrong type of src");
            return;
        }

        ELtCargoBase srcCargo = (ELtCargoBase)_Src;

        m_LPont.AddRange(srcCargo.m_LPont);

        for (int i = 0; i < srcCargo.m_LSubElt.Count; ++i) {
            if (srcCargo.m_LSubElt[i] == null)
                m_LSubElt.Add(null);
            else
                m_LSubElt.Add(srcCargo.m_LSubElt[i].Clone());
        }
    }

    /// <summary>
    /// Casts after a runtime type check and throws if the object is not a T. GetLSubExistingElt
    /// tests is T first, so it never reaches the throw.
    /// </summary>
    private T Encode<T>(object _obj) {
        if (_obj is T)
            return (T)(_obj);
        else throw new System.Exception("Obj is not : " + typeof(T).ToString());
    }

    public List<T> GetLSubExistingElt<T>() {
        List<T> LELt = new List<T>();

        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null && m_LSubElt[i] is T)
                LELt.Add(Encode<T>(m_LSubElt[i]));
        }


        return LELt;
    }

    public virtual bool AddElt(EltBase _elt) { return false; }

    public virtual void ComputeSubElts() { }

    public virtual void AddToListExistingSubElt(ref List<EltBase> _List) {
        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null)
                _List.Add(m_LSubElt[i]);
        }
    }

    public virtual List<EltBase> GetLExistingSubElt() {
        List<EltBase> LSubElt = new List<EltBase>();
        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null)
                LSubElt.Add(m_LSubElt[i]);
        }
        return LSubElt;
    }

    public int GetNbSubElt() {
        int nb = 0;
        for (int i=0;i<m_LSubElt.Count;++i){
            if(m_LSubElt[i] != null)
                nb++;
        }
        return nb;
    }

    public virtual bool TestTargetOnNewElt() { return false; }

    public virtual EltBase GetEltByID(string _ID) { return null; }

    public override void Draw() {
        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null)
                m_LSubElt[i].Draw();
        }
    }

    public virtual bool RemoveElt(EltBase _elt) { return false; }

    /// <summary>
    /// Both overloads compare positions through EltFunc.IsSamePlace and return the first matching
    /// index, or -1.
    /// </summary>
    protected int FindPntInList(EltPoint _ELP) {
        return FindPntInList(_ELP.m_Pos);
    }

	protected int FindPntInList(Vector2 _P) {
        for (int i = 0; i < m_LPont.Count; ++i) {
            if (EltFunc.IsSamePlace(_P, m_LPont[i].m_Pos))
                return i;
        }
        return -1;
    }

    public virtual bool ContainElt(EltBase _elt) {
        // The exact type must match, so a subclass of EltPoint that is not an EltLineBase falls
        // through to false.
        if (_elt.GetType() == typeof(EltPoint)) {
            for (int i = 0; i < m_LPont.Count; ++i) {
                if (_elt.IsSamePlace(m_LPont[i]))
                    return true;
            }
        }
        else if (_elt is EltLineBase) {
            int indexElt1 = -1;
            int indexElt2 = -1;
            // If several stored points match an endpoint, the last index wins.
            for (int j = 0; j < m_LPont.Count; ++j) {
                if (EltFunc.IsSamePlace(m_LPont[j].m_Pos, ((EltLineBase)_elt).m_P1)) {
                    indexElt1 = j;
                }
                if (EltFunc.IsSamePlace(m_LPont[j].m_Pos, ((EltLineBase)_elt).m_P2)) {
                    indexElt2 = j;
                }
            }
            if (indexElt1 == -1 || indexElt2 == -1)
                return false;
            // Slot k is checked against the half-open range between the two point indices, in
            // either order. For example, with endpoints at points 1 and 3, a null in slot 1 or 2
            // fails but a null in slot 3 does not. If both endpoints hit the same point, the range
            // is empty and the result is true.
            for (int k = 0; k < m_LSubElt.Count; ++k) {
                if (m_LSubElt[k] == null && (k >= indexElt1 && k < indexElt2))
                    return false;
                if (m_LSubElt[k] == null && (k >= indexElt2 && k < indexElt1))
                    return false;
            }
            return true;
        }
        return false;
    }

    public static ELtCargoBase GetCargot(EltBase _elt) {
        ELtCargoBase res = null;
        // Dispatch is by type name, so any other type, including other subclasses, is logged and
        // yields null.
        switch (_elt.GetType().Name) {
            case "EltLine":
            case "EltLineHalf":
            case "EltLineSegment":
                res = new EltCargoLine(((EltLineBase)_elt).m_P1, ((EltLineBase)_elt).m_P2);
                break;
            default:
                Debug.Log(_elt.GetType().Name + " : type non pris en charge par les cargots");
                break;
        }
        return res;
    }

    /// <summary>
    /// Rejects a new element that is itself a target or is not a strict subclass of EltLineBase.
    /// Every stored target at the same place, or included by the new line (LineIncludeLine
    /// returning 1), is marked TargetComplete. The result is true if any target was marked.
    /// </summary>
    public virtual bool TestTargetOnNewElt(EltBase _Elt) {
        bool validateOtherElt = false;
        if (_Elt.IsTarget() || _Elt.GetType().IsSubclassOf(typeof(EltLineBase)) == false)
            return false;
        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null && m_LSubElt[i].IsTarget()) {
                if (m_LSubElt[i].IsSamePlace(_Elt) || EltFunc.LineIncludeLine((EltLineBase)_Elt, (EltLineBase)m_LSubElt[i]) == 1) {
                    m_LSubElt[i].SetState(EltBase.State.TargetComplete, true);
                    validateOtherElt = true;
                }
            }
        }
        return validateOtherElt;
    }

    /// <summary>
    /// Only sub-elements of exactly the same runtime type are compared. Under NoTarget, a target
    /// _Elt skips every candidate, so the result is false.
    /// </summary>
    public virtual bool FindIfEltAlreadyExist(EltBase _Elt, SnapMgr.AcceptSnap _AcceptedState = SnapMgr.AcceptSnap.All) {
        for (int i = 0; i < m_LSubElt.Count; ++i) {
            if (m_LSubElt[i] != null && m_LSubElt[i].GetType() == _Elt.GetType()) {
                if (_AcceptedState == SnapMgr.AcceptSnap.NoTarget && _Elt.IsTarget())
                    continue;
                if (_Elt.IsSamePlace(m_LSubElt[i]))
                    return true;
            }
        }
        return false;
    }

    public virtual List<EltBase> ComputeEltToDraw_LL() { return null; }

    public virtual bool EltOwnToMe(EltBase _elt) { return false; }

    public virtual List<EltBase> GetLEltFromPos(Vector2 _pos, float _distance, SnapMgr.AcceptSnap _AcceptSnap = SnapMgr.AcceptSnap.NoTarget, List<string> _Ltype = null) { return null; }

    public virtual int GetNbPoint() { return m_LPont.Count; }

    public virtual EltPoint GetPoint(int _which) { return m_LPont[_which]; }
}
