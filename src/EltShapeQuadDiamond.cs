/*
 * Diamond quadrilateral that uses the diamond goal image as its face and a diamond character. It
 * counts as complete unless some, but not all four, side lengths are found.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltShapeQuadDiamond : EltShapeQuadBase
{
    public EltShapeQuadDiamond()
        : base()
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Diamond, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    }

    public EltShapeQuadDiamond(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
    : base(_P1, _P2, _P3, _P4, _State)
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Diamond, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    }
    public override EltBase Clone()
    {
        EltShapeQuadDiamond _Elt = new EltShapeQuadDiamond();
        _Elt.Copy(this);
        return _Elt;
    }
    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterDiamond(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);
        return res;
    }

    public override bool AllMyPropertiesArePresent()
    {

        // Holds side lengths despite its name. A count of 1 to 3 fails; 0 or 4 passes.
        List<EltBase> LAngle = GetListLength();
        if (LAngle.Count > 0 && LAngle.Count < 4)
            return false;

        return true;
    }

}
