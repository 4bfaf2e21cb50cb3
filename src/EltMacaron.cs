/*
 * Holds a marker that sits on a line, storing a point and that line's direction, and handles its
 * drawing, serialization and same-line comparison. SetPos keeps it on its own line by projecting
 * along m_Direction, and IsOnSameLine matches markers lying on one infinite line. The first Draw
 * (m_TimeStamp 0) builds the HSV material, computes m_Angle and only then creates the character,
 * because CreateCharacter reads m_Angle. Later draws either leave rendering to that character or
 * draw the shared texture rotated about the rect centre.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class EltMacaron : EltBase {

    /// <summary>
    /// Shared by every instance and loaded once in Draw when m_Tex is null; DrawMe and
    /// DrawCollision read these textures without loading them, so they depend on an earlier Draw.
    /// </summary>
    static public Texture2D m_Tex = null;
    static public Texture2D m_ColTex = null;

    public Vector2  m_Pnt = Vector2.zero;
    public Vector2  m_Direction = Vector2.zero; // direction du macaron ...
    public Rect m_Rct = new Rect( 0 ,  0 , 0 , 0);
    /// <summary>
    /// Degrees, written only by ComputeAngle on the first Draw.
    /// </summary>
    public float    m_Angle;
    public Material m_Material;

    public EltMacaron(){
        // default constructor
    }

    public EltMacaron(Vector2 _pnt , Vector2 _dir){
        this.m_Direction = _dir;
        m_Pnt = _pnt;

    }

    public EltMacaron(EltLineBase _line){
        m_Direction = _line.GetDirection(_line.m_P1);
        float dist = Vector2.Distance(_line.m_P2,_line.m_P1);
        m_Pnt = _line.m_P2 + (_line.m_P1 - _line.m_P2).normalized * (dist/Random.Range(1.0f,5.0f)) ;
    }

    public Material GetMaterial(){
        return m_Material;
    }

    public void SetPos(Vector2 _pos){
        m_Pnt = EltFunc.PntProjectedOnLine(_pos , m_Pnt , m_Pnt+m_Direction*10); // 10 est juste  une longueur arbitraire sur la direction. Attention la droite doit passer par le macaron
    }

    public override EltBase Clone(){
        EltMacaron elt = new EltMacaron();
        elt.Copy(this);
        return elt;
    }

    /// <summary>
    /// Only the point and direction are copied here; m_Angle, m_Rct and m_Material are left as they
    /// are on the target.
    /// </summary>
    override public void Copy(EltBase _Src){
        EltMacaron elt = (EltMacaron)_Src;
        base.Copy(_Src);
        this.m_Pnt = elt.m_Pnt;
        this.m_Direction = elt.m_Direction;
    }

    /// <summary>
    /// Ignores _pos and always returns the marker's own point.
    /// </summary>
    public override Vector2 Snap(Vector2 _pos){
        return m_Pnt;
    }

    private void ComputeAngle(){
        // Atan2 gives radians in (-π, π], converted to degrees for GUIUtility.RotateAroundPivot;
        // direction (0,1) gives 90.
        m_Angle = Mathf.Atan2(m_Direction.y, m_Direction.x);
        m_Angle = m_Angle * 180 / Mathf.PI;
    }

    override protected void CreateAndAddCharacter() {

        m_Character = CreateCharacter();
        if (m_Character != null) {
            EltCharacterMgr.Inst.AddCharacter(m_Character);
        }
    }

    public override void Draw(){
        // LOAD TEXTURE
        if (m_Tex == null) {
            m_Tex = (Texture2D) Resources.Load("Skin/ShapesHead/inZeGame/Parallele");
            m_ColTex = (Texture2D) Resources.Load("Skin/Picmin/macaronPCol");
        }

        if(m_TimeStamp == 0){
            m_Material = m_HSV.CreateHSVMaterial();
            ComputeAngle();
            CreateAndAddCharacter();
        }
        base.Draw();
        m_TimeStamp = Time.time;
                
        // Draw resource macaron
        if (m_DrawElt) {
            // The square takes its side from the texture width and is centred on m_Pnt. A 64-wide
            // texture at (100,100) gives (68,68,64,64) before ZoomRect applies half the global
            // macaron zoom.
            m_Rct.width = m_Rct.height = m_Tex.width;
            m_Rct.x = m_Pnt.x - m_Tex.width/2.0f;
            m_Rct.y = m_Pnt.y - m_Tex.height/2.0f;

            m_Rct = GeometryUtil.ZoomRect(m_Rct , 0.5f*LvInst.m_Inst.m_Pto.m_ZoomMacaron);

            if (m_Character == null)
            {
                // The rotation is undone after drawing, so later GUI calls are not rotated.
                if (m_Angle != 0)
                    GUIUtility.RotateAroundPivot(m_Angle, GUIUtil.AdaptRealToScreen(m_Rct.center));
                var destRect = GetDrawRect(m_Rct);
                Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(destRect), m_Tex, m_Material);
                if (m_Angle != 0)
                    GUIUtility.RotateAroundPivot(-m_Angle, GUIUtil.AdaptRealToScreen(m_Rct.center));
            }
        }
    }

    /// <summary>
    /// Draws at any point with a 0.75 zoom factor instead of 0.5, leaves m_Rct unchanged and
    /// ignores m_DrawElt and the character.
    /// </summary>
    public void DrawMe(Vector2 _pnt){
        Rect rct = new Rect(0 , 0 , 0 , 0);
        rct.width = rct.height = m_Tex.width;
        rct.x = _pnt.x - m_Tex.width/2.0f;
        rct.y = _pnt.y - m_Tex.height/2.0f;

        rct = GeometryUtil.ZoomRect(rct , 0.75f*LvInst.m_Inst.m_Pto.m_ZoomMacaron);
        if (m_Angle != 0)
            GUIUtility.RotateAroundPivot(m_Angle, GUIUtil.AdaptRealToScreen(rct.center));
        var destRect = GetDrawRect(rct);
        Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(destRect), m_Tex, m_Material);
        if (m_Angle != 0)
            GUIUtility.RotateAroundPivot(-m_Angle, GUIUtil.AdaptRealToScreen(rct.center));
        
    }

    /// <summary>
    /// Scales the rect by m_FxZoom and the global macaron zoom while keeping its centre. A 32x32
    /// rect at (0,0) with FxZoom (1,1) and zoom 2 becomes 64x64 at (-16,-16).
    /// </summary>
    public Rect GetDrawRect(Rect _rct)
	{
        Rect rect = _rct;
        float zoom = LvInst.m_Inst.m_Pto.m_ZoomMacaron;
        rect.width = m_FxZoom.x * rect.width * zoom;
        rect.height = m_FxZoom.y * rect.height * zoom;
        rect.x = rect.x + _rct.width / 2 - rect.width / 2;
        rect.y = rect.y + _rct.height / 2 - rect.height / 2;
        return rect;
    }
    /// <summary>
    /// Same computation, applied to the stored m_Rct instead of a parameter.
    /// </summary>
    public Rect GetDrawRect()
    {
        Rect rect = m_Rct;
        float zoom = LvInst.m_Inst.m_Pto.m_ZoomMacaron;
        rect.width = m_FxZoom.x * rect.width * zoom;
        rect.height = m_FxZoom.y * rect.height * zoom;
        rect.x = rect.x + m_Rct.width / 2 - rect.width / 2;
        rect.y = rect.y + m_Rct.height / 2 - rect.height / 2;
        return rect;
    }

    public override Dictionary<string, object> GenerateDico(){
        Dictionary<string , object> data = base.GenerateDico();
        data.Add("m_Pnt" , m_Pnt.ToJson());
        data.Add("m_Direction" , m_Direction.ToJson());
        data.Add("m_GroupID" , m_GroupID);

        return data;
    }

    public override EltBase Deserialize(Dictionary<string , object> _data){
        base.Deserialize(_data);

        JSONRequest json = new JSONRequest(_data);
        this.m_Pnt = json.DecodeType<Vector2>("m_Pnt" , null );
        this.m_Direction = json.DecodeType<Vector2>("m_Direction" , null );
        
        // A missing group key falls back to -1 and still goes through SetGroupID.
        SetGroupID( json.DecodeOptionalInt("m_GroupID" , -1));

        return this;
    }

    public override string Serialize(){
        string strjson = MiniJSON.Json.Serialize(GenerateDico(), true);
        return strjson;
    }

    /// <summary>
    /// Position along the line is ignored: any marker on the same infinite line counts as the same
    /// place.
    /// </summary>
    override public bool IsSamePlace(EltBase _Src){
        if(_Src is EltMacaron){
            if(IsOnSameLine((EltMacaron)_Src)){
                return true;
            }
        }

        return false;
    }

    public bool IsOnSameLine(EltMacaron _mac){

        if(EltFunc.LineTouchPnt(_mac.m_Pnt , m_Pnt , (m_Pnt+ m_Direction*10))){ // on vérifie si la droite passe par le macaron
        	// Opposite directions also match, at a 0.001 tolerance, so the direction's sign never
        	// separates two markers.
        	if( EqualUtil.AreSameDirection( _mac.m_Direction, m_Direction, 0.001f ) || EqualUtil.AreSameDirection( _mac.m_Direction, -m_Direction, 0.001f ) ){
        		return true;
        	}
        }
    	return false;
    }

    public override void DrawCollision(Material _mat , Color _col){// draw la couche des collisions
        Color save = GUI.color;
        GUI.color = _col;
        // GUI.color is saved and restored so the tint applies only to this draw.
        GUI.DrawTexture( GUIUtil.AdaptRealToScreen( m_Rct ) , m_ColTex ); // img rose lorsque le macaron est selectionné
        GUI.color = save;
    }

    public override EltCharacterBase CreateCharacter() {

        // The character is pivoted on the draw rect centre, takes the rect width as its size and
        // turns by m_Angle.
        EltCharacterMac ret = new EltCharacterMac(this);
        Rect localRect = GetDrawRect();
        Vector2 pivot = localRect.center;
        float disp = localRect.width ;
        ret.Init(pivot, disp);
        ret.SetOrientation(m_Angle);

        return ret;
    }

}
