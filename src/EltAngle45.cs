using UnityEngine;

/// <summary>
/// Angle element fixed at 45 degrees. It uses the base texture setup, then overrides the angle
/// value and pivot offset and reruns PostInit to rescale that offset.
/// </summary>
public class EltAngle45 : EltAngleBase {
    public EltAngle45() : base() { }

    public EltAngle45(Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, EltBase.State _State) : base(_Pnt, _Seg1, _Seg2, _State) { }

    protected override void Init() {
        base.Init();
        m_AngleValue = 45;
        m_TexOffset = new Vector2(5f, 5f);
        PostInit();
    }

    public override EltBase Clone() {
        EltAngle45 NewElt = new EltAngle45();
        NewElt.Copy(this);
        return NewElt;
    }
}
