/*
 * Trapeze quadrilateral that uses the trapeze goal image and character. It tracks which pair of
 * opposite sides is parallel, either from a macaron about to be created or, on first request, from
 * the corner points. GetFirstParallel and GetSecondParallel return the two sides of that pair.
 */
using UnityEngine;

public class EltShapeQuadTrapeze : EltShapeQuadBase
{
    /// <summary>
    /// Once set, either by SetCreatingMacaron or by ComputeParaPair, the pair choice is not
    /// computed again.
    /// </summary>
    private bool m_ParaComputed = false;
    private bool m_ParaIsFirstPair = true;

    public EltShapeQuadTrapeze()
        : base()
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Trapeze, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    }

    public EltShapeQuadTrapeze(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
    : base(_P1, _P2, _P3, _P4, _State)
    {
        string _NameRes = CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Trapeze, "Normal", 1);
        this.m_FaceTex = (Texture2D)Resources.Load(_NameRes);
    }

    public bool ParaIsFirstPair()
    {
        return m_ParaIsFirstPair;
    }

    public override EltBase Clone()
    {
        EltShapeQuadTrapeze _Elt = new EltShapeQuadTrapeze();
        _Elt.Copy(this);
        return _Elt;
    }

    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterTrapeze(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);
        return res;
    }

    /**
	 * We have to say which is the parallel pair, before to create a macaron
	 */
    public void SetCreatingMacaron(EltMacaron _Elt1)
    {

        // Compares the macaron's angle with the direction of side 0-1. PingPong folds the
        // difference into 0 to 90, so deltas near 0 or 180 both give about 0. For example, a delta
        // of 179.5 folds to 0.5, and side 0-1 is taken as the parallel pair.
        var _iDeg1 = _Elt1.m_Angle;
        var _iDeg2 = Mathf.Atan2(m_LPnt[0].y - m_LPnt[1].y, m_LPnt[0].x - m_LPnt[1].x) * Mathf.Rad2Deg;

        if (Mathf.Abs(Mathf.PingPong(Mathf.DeltaAngle(_iDeg1, _iDeg2), 90)) < 1f)
        {
            m_ParaIsFirstPair = true;
        }
        else
        {
            m_ParaIsFirstPair = false;
        }

        this.m_ParaComputed = true;
    }


    /// <summary>
    /// Tests sides 0-1 and 2-3 for parallelism. If they are not parallel, sides 1-2 and 3-0 are
    /// assumed to be the pair.
    /// </summary>
    private void ComputeParaPair()
    {
        if (this.m_ParaComputed)
            return;

        this.m_ParaComputed = true;

        if (EltFunc.AreParallel(m_LPnt[1] - m_LPnt[0], m_LPnt[3] - m_LPnt[2]))
        {
            m_ParaIsFirstPair = true;
        }
        else
        {
            m_ParaIsFirstPair = false;
        }
    }
    /// <summary>
    /// Returns side 0-1 when the first pair is parallel, and side 1-2 otherwise.
    /// </summary>
    public void GetFirstParallel(ref Vector2 _P1, ref Vector2 _P2)
    {
        if (!this.m_ParaComputed)
            ComputeParaPair();


        if (m_ParaIsFirstPair)
        {
            _P1 = m_LPnt[0];
            _P2 = m_LPnt[1];
        }
        else
        {
            _P1 = m_LPnt[1];
            _P2 = m_LPnt[2];
        }




    }
    /// <summary>
    /// Returns side 2-3 or side 3-0, the side opposite the one GetFirstParallel returns.
    /// </summary>
    public void GetSecondParallel(ref Vector2 _P1, ref Vector2 _P2)
    {
        if (!this.m_ParaComputed)
            ComputeParaPair();

        if (m_ParaIsFirstPair)
        {
            _P1 = m_LPnt[2];
            _P2 = m_LPnt[3];
        }
        else
        {
            _P1 = m_LPnt[3];
            _P2 = m_LPnt[0];
        }




    }
}
