using UnityEngine;

/// <summary>
/// Angle element fixed at 60 degrees. Init does not call base.Init; it loads its own textures,
/// chosen by whether the state is Contextible. As a result, neither the angle nor the snap radius
/// is measured from the sides, and the snap radius keeps its default of 10.
/// </summary>
public class EltAngle60 : EltAngleBase {
    public EltAngle60() : base() { }

    public EltAngle60(Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, EltBase.State _State) : base(_Pnt, _Seg1, _Seg2, _State) { }

    protected override void Init() {
        m_AngleValue = 60;
        m_TexOffset = new Vector2(10f, 7f);

        if (m_State == State.Contextible)
            m_Texture = Resources.Load("Skin/Night/EltAngle/angle90rubis") as Texture2D;
        else
            m_Texture = Resources.Load("Skin/Night/EltAngle/angle90rubisRuban") as Texture2D;

        PostInit();
    }

    public override EltBase Clone() {
        EltAngle60 NewElt = new EltAngle60();
        NewElt.Copy(this);
        return NewElt;
    }
}
