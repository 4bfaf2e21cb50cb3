using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every marker; at most one marker per line and group is kept.
/// </summary>
public class EltMacaronMgr {

	public List<EltMacaron> m_LMac;
    public bool m_DrawElt = true;
    
     public EltMacaronMgr(){
	   m_LMac = new List<EltMacaron>();
	}

    /// <summary>
    /// Refuses a marker when one with the same group already sits on the same line.
    /// </summary>
    public bool Add(EltMacaron _mac){
		if(FindIfAlreadyExistMac(_mac) == null){
			m_LMac.Add(_mac);
			return true;
		}
		return false;
	}

	public bool RemoveElt(EltMacaron _mac){
		EltMacaron mac = FindIfAlreadyExistMac(_mac);
		if(mac != null){ 
			mac.DestroySkin();
			m_LMac.Remove(mac);
			return true;
		}
		else{
			return false;
		}
	}

	public EltMacaron FindIfAlreadyExistMac(EltMacaron _mac){
		for(int i = 0 ; i < m_LMac.Count ; i++){
            // A match needs the same line and the same group; markers of other groups on that line
            // do not count.
            if (_mac.IsOnSameLine(m_LMac[i]) && m_LMac[i].m_GroupID == _mac.m_GroupID) { // this value can only be true if the macaron is ALREADY registered ...
    			return m_LMac[i];
            }
		}
		return null;
	}

    public bool LinesGetSameMacaron(List<EltLineBase> _lines) {
        return this.LinesGetSameMacaron(_lines.ToArray());
    }

    /// <summary>
    /// True when some group appears on the lines at least once per line. This counts markers, so
    /// two markers of one group on one line count twice.
    /// </summary>
    public bool LinesGetSameMacaron(params EltLineBase[] _lines) {

        // This function will verify if a set of lines, all own the same macaron, meaning that macaron is own by all the lines ... 

        // create a dictionnary - ( all elts by id of group = number of occurences).
        Dictionary<int, int> dico = new Dictionary<int, int>();

        // FOR EACH LINE
        // we will take each macaron OWN by the selected lines 
        // for each macaron, we will add 1 if the group does not exist, or add +1 as occurences if it exist ... 
        
        for (int i = 0; i < _lines.Length; ++i) {
            List<EltMacaron> l = GetLMacOnLine(_lines[i]);

            for (int j = 0; j < l.Count; ++j) {
                if (dico.ContainsKey(l[j].m_GroupID)) {
                    dico[l[j].m_GroupID]++;
                }
                else {
                    dico.Add(l[j].m_GroupID, 1);
                }
            }
        }

        // FOR EACH GROUP

        // we verify if one of these numbers equal _lines.Length. 
        // if there is, we can easily say that these lines do share the same macaron ...
        // we will then, return true.
        // else, we will return false;
        foreach ( int group in dico.Keys ) {
            if (dico[group] >= _lines.Length) {
                return true;
            }
        }
        
		return false;
	}

	public void Draw(){
		for(int i = 0 ; i < m_LMac.Count ; i++){
			m_LMac[i].Draw();
		}
	}
    
    /// <summary>
    /// Non-EltLine inputs are rebuilt as a Constructed EltLine on the same end points. A marker
    /// belongs to the line when it lies within 3 units of it, is inside the line's sector, and is
    /// parallel either way within 0.01.
    /// </summary>
    public List<EltMacaron> GetLMacOnLine(EltLineBase _elt){

        BugFix.FailIf(_elt == null, "EltMacaronMgr.GetLMacOnLine: null _elt");

		List<EltMacaron> ret = new List<EltMacaron>();

		EltLine elt = null;
		if( _elt.GetType() != typeof(EltLine) ){
			elt = new EltLine(_elt.m_P1 , _elt.m_P2 , EltBase.State.Constructed);
		}
		else{
			elt = (EltLine)_elt;
		}

        Vector2 dir = elt.GetDirection( elt.m_P1 );
		for(int i = 0 ; i < m_LMac.Count ; i++){
			bool c1 = EltFunc.LineTouchPnt(m_LMac[i].m_Pnt , elt.m_P1 , elt.m_P2 , 3 );
			bool c2 = elt.PntIsInSector(m_LMac[i].m_Pnt);
            bool c3 = EqualUtil.AreSameDirection( dir, m_LMac[i].m_Direction, 0.01f ) || EqualUtil.AreSameDirection( dir, -m_LMac[i].m_Direction, 0.01f );

			if( c1 && c2 && c3 ){
				ret.Add(m_LMac[i]);
			}
		}

		return ret;
	}

    public List<EltMacaron> GetLMacOnLine(EltCargoLine _elt) {
        return this.GetLMacOnLine(_elt.GetLineSupport());
    }

    /// <summary>
    /// With _macPara given, only markers parallel to it either way within 0.01 are kept.
    /// </summary>
    public List<EltMacaron> GetMacaronFromGroupID(int _Group , EltMacaron _macPara = null){

        List<EltMacaron> ret = new List<EltMacaron>();
    	for(int i = 0 ; i < m_LMac.Count ; i++){
    		if(m_LMac[i].m_GroupID == _Group){
                bool isAcceptable = true;
                if (_macPara != null) {
                    // on verifie si les 2 droites sont parallèles
                    if (!EqualUtil.AreSameDirection(_macPara.m_Direction, m_LMac[i].m_Direction, 0.01f) && !EqualUtil.AreSameDirection(_macPara.m_Direction, -m_LMac[i].m_Direction, 0.01f)) {
                        isAcceptable = false;
                    }
                }
                if (isAcceptable) {
                    ret.Add(m_LMac[i]);
                }
    		}
    	}
    	return ret;
    }

    /// <summary>
    /// Two markers touch when they lie on the same line and are less than 15 units apart.
    /// </summary>
    static public bool MacTouchMac(EltMacaron _m1 , EltMacaron _m2){

        BugFix.FailIf(_m1 == null, "EltMacaronMgr.MacTouchMac: null _m1");
        BugFix.FailIf(_m2 == null, "EltMacaronMgr.MacTouchMac: null _m2");

        // HOW CAN WE DETERMINE IF A MACARON BELONG TO A SPECIFIC SKIN GROUP ?
        // verify for each macaron of a group if the distance between them is less than 15 px ...
        
        // verify with one of the 2 macarons belong to the group on a line ...
        if(_m1.IsOnSameLine(_m2)){
            if( Vector2.Distance(_m1.m_Pnt , _m2.m_Pnt) < 15){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first other marker that _mac touches, or null.
    /// </summary>
    public EltMacaron MacTouchAnotherMac( EltMacaron _mac ){// return la key (dans m_LMac) d'un macaron que _mac touche ( car a priori il ne peut etre que sur 1 seule droite). 
        for (int i = 0; i < m_LMac.Count; i++) {
            if (m_LMac[i] != _mac) {
                if (MacTouchMac(_mac, m_LMac[i])) {
                    return m_LMac[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// After a drag, a marker of another group on the same line that the dragged marker passed, or
    /// any marker on the line closer than 60 units, has its whole group moved into the dragged
    /// marker's group, with new material and character.
    /// </summary>
    public void TransformedMacaron(EltMacaron _src , Vector2 _dragStart) {

        // release all the linked macarons and set par d default skin
        EltLine src_line = LvInst.m_Inst.m_ELtGraphMgr.GetLineFromMacaron(_src);
        List<EltMacaron> src_line_macarons = this.GetLMacOnLine(src_line);
        for(int i =0 ; i < src_line_macarons.Count ; i++){
            if (_src.m_ID == src_line_macarons[i].m_ID) {
                continue;
            }
            float src_dst = Vector2.Distance(_src.m_Pnt, src_line.Snap(_dragStart));
            float macCurrDist = Vector2.Distance(src_line_macarons[i].m_Pnt, src_line.Snap(_dragStart));
            float d = Vector2.Distance(src_line_macarons[i].m_Pnt, _src.m_Pnt);

            // le mec qu'on drag and drop, et le mac qu'on test sont sur la même droite, ET le mac a une id différente
            // IDEM mais les 2 mac sont très proches.
            if (((_src.m_Pnt - src_line.Snap(_dragStart)).normalized == (src_line_macarons[i].m_Pnt - src_line.Snap(_dragStart)).normalized &&
                src_dst > macCurrDist &&
                src_line_macarons[i].m_GroupID != _src.m_GroupID) || d < 60.0f) {

                List<EltMacaron> dst_line_macarons = GetMacaronFromGroupID(src_line_macarons[i].m_GroupID);

                for (int j = 0; j < dst_line_macarons.Count; j++) {

                    if (dst_line_macarons[j].m_GroupID != _src.m_GroupID) {
                        dst_line_macarons[j].SetGroupID(_src.m_GroupID);
                        dst_line_macarons[j].m_Material = dst_line_macarons[j].m_HSV.CreateHSVMaterial();
						dst_line_macarons[j].RefreshCharacter();
                        GOMusicMgr.PlayClip2D("Sounds/Gameplay/Swish");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes markers that share a line, a group and a point within 0.1.
    /// </summary>
    public void CleanMacaron(){
        for (int i = 0; i < m_LMac.Count;i++ ) {
            for (int j = i + 1; j < m_LMac.Count;j++ ) {
                if (i != j) {
                    if (m_LMac[i].IsSamePlace(m_LMac[j])) {
                        if (m_LMac[i].m_GroupID == m_LMac[j].m_GroupID) {
                            if (EqualUtil.AreSamePoint(m_LMac[i].m_Pnt, m_LMac[j].m_Pnt, 0.1f)) {
                                // Removal happens through the graph manager, which is expected to
                                // take it out of m_LMac; the decrement and break then run the same
                                // i again on the shifted list.
                                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_LMac[i], true);
                                i--; // pour revalider l'index de départ ( qui vient d'etre delete )
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public bool ContainMac(EltMacaron _mac){
        EltMacaron mac = FindIfAlreadyExistMac(_mac);
        if(mac != null){
            return m_LMac.Contains(mac);
        }
        return false;
    }

    /// <summary>
    /// Makes one marker on each line, both in a new group, only when the lines are parallel and
    /// share no group yet. Both are moved toward _Pos along their own lines, and a beam from _Pos
    /// is played to each.
    /// </summary>
    public bool CreateMacOnPara(EltLineBase _para1 , EltLineBase _para2 , Vector2 _Pos){

        if(EltFunc.AreLinesParallel(_para1 , _para2) && !LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron(_para1, _para2)){ // on vérifie que les lignes soient paralèlle avant de crée les macarons
            EltMacaron mac = new EltMacaron(_para1);
            EltMacaron mac2 = new EltMacaron(_para2);

            int gr = LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup();
            mac.SetGroupID(gr);
            mac2.SetGroupID(gr);

            mac.SetSkinColor(mac.m_HSV.ComputeRGB(0.8f));
            mac2.SetSkinColor(mac2.m_HSV.ComputeRGB(0.8f));

            mac.SetPos(_Pos);
            mac2.SetPos(_Pos);

            LvInst.m_Inst.m_ELtGraphMgr.AddElt(mac , 0 , null , true , true);
            LvInst.m_Inst.m_ELtGraphMgr.AddElt(mac2 , 0 , null , true , true);
            
            ActionThunder act = new ActionThunder(_Pos , mac.m_Pnt, 0.6f);
            act.SetFadeOut(true , 0.5f);
            act.SetSnapAlpha(0.0f);
            act.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(mac.m_HSV ,  1) , false);
            act.m_PlaySound = false;

            ActionThunder act2 = new ActionThunder(_Pos , mac2.m_Pnt, 0.6f);
            act2.SetFadeOut(true , 0.5f);
            act2.SetSnapAlpha(0.0f);
            act2.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(mac2.m_HSV , 1) , false);
            act2.m_PlaySound = false;

            LvInst.m_Inst.m_ActMgr.Add(act);
            LvInst.m_Inst.m_ActMgr.Add(act2);

            return true;

        }
        else{
            return false;
        }
    }

    static public bool MacOwnToLine( EltMacaron _mac , EltLineBase _line) {

        EltLine elt = null;
        if (_line.GetType() != typeof(EltLine)) {
            elt = new EltLine(_line.m_P1, _line.m_P2, EltBase.State.Constructed);
        }
        else {
            elt = (EltLine)_line;
        }

        Vector2 dir = elt.GetDirection(elt.m_P1);

        bool c1 = EltFunc.LineTouchPnt(_mac.m_Pnt, elt.m_P1, elt.m_P2, 3);
        bool c2 = elt.PntIsInSector(_mac.m_Pnt);
        bool c3 = EqualUtil.AreSameDirection(dir, _mac.m_Direction, 0.01f) || EqualUtil.AreSameDirection(dir, -_mac.m_Direction, 0.01f);

        return c1 && c2 && c3;
    }

	public EltMacaron GetMacOnLine( EltLineBase _line , int _GroupId ){
		List<EltMacaron> macs = GetLMacOnLine( _line );
		if(  macs != null ){
			for(int i = 0 ; i < macs.Count ; ++i){
				if(macs[i].m_GroupID == _GroupId){
					return macs[i];
				}
			}
		}
		return null;
	}

    /// <summary>
    /// Returns one marker per line, in line order, for the first group found on every line; returns
    /// null when there are fewer than two lines or none is shared.
    /// </summary>
    public List<EltMacaron> GetSameMacFromLines(params EltLineBase[] _lines) {
        // returns each of the same macros that you find on the given lines
        List<EltMacaron> ret = new List<EltMacaron>();// we create a new list to return
        // Returns null rather than the empty list when the check fails.
        if (_lines.Length >= 2 && LinesGetSameMacaron(_lines)) {// we verify if at least 2 lines given, and if they share a macaron. If not, we return null 
            List<EltMacaron> l = GetLMacOnLine(_lines[0]);// we will get all of the macaron that own to this first line.
            for (int i = 0; i < l.Count; i++) {// for each of the macaron ... 
                int groupId = l[i].m_GroupID;// we keep the group ID

                bool isThereCommonMacaron = true;// we will guess if there is common The same macaron on the line
                for (int j = 1; j < _lines.Length; j++) {  // now we have to check if same macaron appear on other lines. 
                    if (GetMacOnLine(_lines[j], groupId) == null) {// if no macaron are founded on the line with the searched group ID... 
                        isThereCommonMacaron = false;// turn the guess to false 
                        break;// break the for
                    }
                }
                if (isThereCommonMacaron) {// if there is a macaron for each lines and these 2 macaron are the same ...
                    for (int k = 0; k < _lines.Length; k++) {// for each of the given lines
                        ret.Add(GetMacOnLine(_lines[k], groupId));// we add a the macaron we found in to our output list
                    }
                    return ret;// we do not need to look for anything else, we found our set of macaron. So we can return our currents value 
                }
            }// end LOOP our lines has been checked
        }
        return null;
    }

    static public List<EltBase> GetBaseListFromLMac( List<EltMacaron> _lmac )
	{		
		List<EltBase> LElt = new List<EltBase>();
		for(int i=0;i<_lmac.Count;++i)
		{
			LElt.Add( _lmac[i] as EltBase );
		}
		return LElt;
	}

}
