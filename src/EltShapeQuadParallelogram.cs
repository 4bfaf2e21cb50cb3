/*
 * Parallelogram quadrilateral that uses the parallelogram goal image and character. It counts as
 * complete only when both pairs of opposite sides share a macaron.
 */
using UnityEngine;

public class EltShapeQuadParallelogram : EltShapeQuadBase
{
    public EltShapeQuadParallelogram()
        : base()
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Paralg, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}

    public EltShapeQuadParallelogram(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
    : base(_P1, _P2, _P3, _P4, _State)
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Paralg, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    
	}
    public override EltBase Clone()
    {
        EltShapeQuadParallelogram _Elt = new EltShapeQuadParallelogram();
        _Elt.Copy(this);
        return _Elt;
    }
    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterParall(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);
        return res;
    }

    /// <summary>
    /// Needs four points. Sides 0-1 and 2-3 must share a macaron, and so must sides 1-2 and 3-0, as
    /// reported by the macaron manager. Temporary segments are built only for these queries.
    /// </summary>
    public override bool AllMyPropertiesArePresent()
    {

        EltLineSegment _SegOne = new EltLineSegment(m_LPnt[0], m_LPnt[1], State.Constructed);
        EltLineSegment _SegTwo = new EltLineSegment(m_LPnt[1], m_LPnt[2], State.Constructed);
        EltLineSegment _SegThree = new EltLineSegment(m_LPnt[2], m_LPnt[3], State.Constructed);
        EltLineSegment _SegFour = new EltLineSegment(m_LPnt[3], m_LPnt[0], State.Constructed);

        if (!LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron(new EltLineBase[] { _SegOne, _SegThree }))
            return false;
        if (!LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron(new EltLineBase[] { _SegTwo, _SegFour }))
            return false;



        return true;
    }
}
