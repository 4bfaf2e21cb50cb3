/*
 * Rectangle quadrilateral that uses the rectangle goal image and character. It counts as complete
 * once the graph holds at least four corner angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltShapeQuadRect : EltShapeQuadBase
{
    public EltShapeQuadRect()
        : base()
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Rectangle, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}

    public EltShapeQuadRect(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
    : base(_P1, _P2, _P3, _P4, _State)
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Rectangle, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}
    public override EltBase Clone()
    {
        EltShapeQuadRect _Elt = new EltShapeQuadRect();
        _Elt.Copy(this);
        return _Elt;
    }

    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterRect(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);

        return res;
    }

    /// <summary>
    /// Only angles are checked here; side lengths do not affect the result.
    /// </summary>
    public override bool AllMyPropertiesArePresent()
    {

        /**Check how many angle we got */

        List<EltBase> LAngle = GetListAngle();
        if (LAngle.Count < 4)
            return false;


        return true;
    }

}
