/*
 * Angle element fixed at 30 degrees. Init runs the base setup, then sets the angle value and
 * texture pivot offset, and reruns PostInit so the new offset is scaled.
 */
using UnityEngine;

public class EltAngle30 : EltAngleBase {
    public EltAngle30 () : base() {}

    public EltAngle30(Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, EltBase.State _State) : base(_Pnt,_Seg1,_Seg2,_State) { }

    protected override void Init() {
        base.Init();
        m_AngleValue = 30;
        m_TexOffset = new Vector2(9f, 8f);
        PostInit();
    }

    public override EltBase Clone() {
        EltAngle30 NewElt = new EltAngle30();
        NewElt.Copy(this);
        return NewElt;
    }
}
