/*
 * Tolerance comparisons for directions, lengths, points and colour values. The first three take a
 * small default epsilon that callers may override.
 */
using UnityEngine;


public class EqualUtil {

    // constantes
    public const float m_RadianStdEpsillon = 0.001f;
    public const float m_LengthStdEpsillon = 0.001f;
    public const float m_PntStdEpsillon = 0.001f;

    // statiques 

    public static bool AreSameDirection(Vector2 _Dir1, Vector2 _Dir2, float _RadianEpsilon = m_RadianStdEpsillon)
    {
        // Vector2.Angle gives an unsigned angle in degrees, converted here to radians; opposite
        // directions give 180 degrees and never match.
        float angle = Vector2.Angle(_Dir1, _Dir2);
        angle = angle * Mathf.Deg2Rad;
        return (angle < _RadianEpsilon);
    }

    public static bool AreSameLength(float _Length1, float _Length2, float _LengthEpsilon = m_LengthStdEpsillon)
    {
        return (Mathf.Abs(_Length1 - _Length2) < _LengthEpsilon);
    }

    public static bool AreSamePoint(Vector2 _pnt1, Vector2 _pnt2, float _PntEpsillon = m_PntStdEpsillon)
    {
        return (Vector2.Distance(_pnt1, _pnt2) < _PntEpsillon);
    }

    public static  bool AreSameHSV(HSV _hsv1, HSV _hsv2)
    {
        // Only h and s are compared, exactly; a null on either side gives false.
        if ((null == _hsv1) || (null == _hsv2) || 
            (_hsv1.h != _hsv2.h) || (_hsv1.s != _hsv2.s))
        {
            return false;
        }
        return true;
    }
}
