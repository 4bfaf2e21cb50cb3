/*
 * Square quadrilateral that uses the square goal image and character. It counts as complete with
 * at least four angles and with either no side lengths or all four.
 */
using UnityEngine;
using System.Collections.Generic;
public class EltShapeQuadSquare : EltShapeQuadBase
{
    public EltShapeQuadSquare()
        : base()
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Square, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}

    public EltShapeQuadSquare(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
    : base(_P1, _P2, _P3, _P4, _State)
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Square, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}
    public override EltBase Clone()
    {
        EltShapeQuadSquare _Elt = new EltShapeQuadSquare();
        _Elt.Copy(this);
        return _Elt;
    }

    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterSquare(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);
        return res;
    }

    public override bool AllMyPropertiesArePresent()
    {


        // Every corner angle must be present.
        List<EltBase> LAngle = GetListAngle();
        if (LAngle.Count < 4)
            return false;

        // Lengths are optional, but a partial set of 1 to 3 fails the check.
        List<EltBase> LLength = GetListLength();
        if (LLength.Count > 0 && LLength.Count < 4)
            return false;


        return true;

    }
}
