/*
 * Holds a point element with a position, a skin taken from the skin manager and a minimized flag
 * mirrored into that skin. Each constructor creates the skin and records the current style, and
 * Draw recreates the skin when the style string changes, then reapplies the state. In editor mode
 * CreateSkin forces the point to be shown expanded.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class EltPoint : EltBase {
    public Vector2 m_Pos = new Vector2();
    /// <summary>
    /// The style in effect when the skin was last created; Draw compares it each frame to decide
    /// whether to rebuild.
    /// </summary>
    private string LastSkin = string.Empty;
    private bool m_IsMinimized = true;

    public EltPoint() {
        // default constructor
        CreateSkin();
        LastSkin = SkinMgr.Inst.GetStyle();
        ((SkinPntBase)m_SkinBase).SetState(State.Constructed);
    }

    public EltPoint(Vector2 _Pos, State _State = State.Constructed) {
        m_Pos = _Pos;
        m_State = _State;
        CreateSkin();
        LastSkin = SkinMgr.Inst.GetStyle();
        ((SkinPntBase)m_SkinBase).SetState(_State);
    }

    public override EltBase Clone() {
        EltPoint res = new EltPoint();
        res.Copy(this);
        return res;
    }

    override public void Copy(EltBase _Src) {
        EltPoint elt = _Src as EltPoint;
        base.Copy(elt);
        m_Pos = elt.m_Pos;
        // Going through SetMinimized also pushes the flag onto this copy's skin.
        this.SetMinimized(elt.IsMinimized());
    }

    override public void CreateSkin() {

        m_SkinBase = SkinMgr.Inst.GetNewSkinPnt();
        m_SkinBase.m_Elt = this;
		
		// on oblige l'affichage visu elements dans l'editeur ...
		if( LvInst.IsInEditorMode() ){
			SetMinimized(false);
		}
		else{
        	// Pushes the stored flag onto the newly obtained skin object.
        	this.SetMinimized(this.IsMinimized());
		}
    }
    override public bool IsSamePlace(EltBase _Src) { // vérifie si 2 point ont les memes coordonnées
        if (_Src is EltPoint) {
            EltPoint elt_Src = (EltPoint)_Src;

            if (EltFunc.IsSamePlace(elt_Src.m_Pos, m_Pos) == true) {
                return true;
            }
        }

        return false;
    }
    override public bool DoTouch(Vector2 _P, float _Dist) { // Dire si la souris est proche de l'element graphique
        // The hit area is a square of side 2·_Dist, not a circle. For _P (10,10) and _Dist 5, a
        // point at (14,14) counts as touched although it lies about 5.66 away.
        Rect R = new Rect(_P.x - _Dist, _P.y - _Dist, _Dist * 2, _Dist * 2);
        return R.Contains(m_Pos);
    }
    override public void Draw() {
        if (!m_DrawElt) {
            return;
        }

        // If the style has been changed, we refresh it
        if (LastSkin != SkinMgr.Inst.GetStyle()) {
            CreateSkin();
            LastSkin = SkinMgr.Inst.GetStyle();

            ((SkinPntBase)m_SkinBase).SetState(this.m_State);
        }
        ((SkinPntBase)m_SkinBase).Draw(m_Pos, this.m_FxZoom);
    }

    public override EltBase Deserialize(Dictionary<string, object> _data) {
        base.Deserialize(_data);

        JSONRequest json = new JSONRequest(_data);
        m_Pos = json.DecodeType<Vector2>("m_Pos", null);
        // A missing key gives false (expanded), while a new instance starts as true.
        this.SetMinimized(json.DecodeOptionalBool("m_IsMinimized", false));

        return this;
    }
    override public Dictionary<string, object> GenerateDico() { // generate dico if point ...
        Dictionary<string, object> data = base.GenerateDico();
        data.Add("m_Pos", m_Pos.ToJson());
        data.Add("m_IsMinimized", m_IsMinimized);

        return data;
    }
    override public string Serialize() {// serialize the data in a string ( JSON format )
        string strjson = MiniJSON.Json.Serialize(GenerateDico(), true);
        return strjson;
    }
    override public Vector2 Snap(Vector2 _pos) {
        // Ignores _pos and always snaps to the point itself.
        return m_Pos;
    }
    public bool IsMinimized() {
        return this.m_IsMinimized;
    }
    public void SetMinimized(bool _b) {
        this.m_IsMinimized = _b;
        // The flag is always stored; the skin is updated only once it exists and is a SkinPntBase.
        if (this.m_SkinBase != null && this.m_SkinBase is SkinPntBase) {
            (this.m_SkinBase as SkinPntBase).SetMinimized(this.m_IsMinimized);
        }
    }
}
