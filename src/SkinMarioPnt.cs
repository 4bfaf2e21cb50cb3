/*
 * Point skin drawn in two ways: a small flat IMGUI texture when minimized, a target or forced
 * minimized, and otherwise a wrapped SkinPicminPnt character. State changes reach both skins.
 * SetState_LL picks the flat texture and, for targets, starts the coin spin and the coin flight
 * into the wallet. These effects depend on the screen rect, which only exists once Draw has run in
 * the minimized look.
 */
using UnityEngine;

public class SkinMarioPnt : SkinPntBase
{
	/// <summary>
	/// Static, so one assignment forces every instance into the minimized look.
	/// </summary>
	static public bool m_ForceMinimized = false;

    public Texture2D m_TxtPnt;

    public static Texture2D m_TxtPntStarter;
    public static Texture2D m_TxtPntConstruit;
    public static Texture2D m_TxtPntObjectif1;
    public static Texture2D m_TxtPntObjectif2;
    public static Texture2D m_TxtPntObjectifComplete;

    RealRect m_RRect;
    public bool m_Complete = false;

    ActionPlaySpriteSheet m_ActTargeting;

    public SkinPicminPnt m_SkinPic;
	public bool m_Done;

	/// <summary>
	/// This field shadows the inherited m_Color, so this class's constructor and Draw use it, while
	/// base-class code sees the inherited one. The red start value is replaced by the constructor.
	/// </summary>
	public Color m_Color = Color.red;

	public SkinMarioPnt(EltBase _elt) : base(_elt)
	{
		// Created before LoadTex, because the override calls into the wrapped skin.
		m_SkinPic = new SkinPicminPnt(_elt);

		this.LoadTex();

        m_TxtPnt = m_TxtPntStarter;

        if (LvInst.m_Inst != null)
        {
            m_SkinPic.SetState_LL(m_SkinState, m_IsStoned, m_VisualState);
        }

        // Random opaque tint, applied only to non-target points drawn minimized.
        m_Color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1.0f);
	}

	public override void SetState(EltBase.State _State)
	{
		base.SetState(_State);
        m_SkinPic.SetState(_State);
	}
	
	public override SkinBase Clone()
	{
		SkinMarioPnt sklb = new SkinMarioPnt(m_Elt); ;
        sklb.Copy(this);
        sklb.m_SkinPic.Copy(this.m_SkinPic);

		return sklb;
	}

	/// <summary>
	/// Nothing prevents reloading, so the shared static textures are reloaded on each construction.
	/// </summary>
	public override void LoadTex()
	{
		m_SkinPic.LoadTex();

        m_TxtPntStarter = Resources.Load("Skin/Mario/PointBlanc") as Texture2D;
        m_TxtPntConstruit = Resources.Load("Skin/Mario/PointBlanc") as Texture2D;
        m_TxtPntObjectif1 = Resources.Load("Skin/Mario/FacePieceBleu") as Texture2D;
        m_TxtPntObjectif2 = Resources.Load("Skin/Mario/FacePieceJaune") as Texture2D;
        m_TxtPntObjectifComplete = Resources.Load("Skin/Mario/PointBlanc") as Texture2D;
	}

	public override void SetIsStoned(bool _value)
	{
		// This compares against the flag before base.SetIsStoned changes it, so only a change from
		// false to true queues the stoned action.
		if (_value == true && m_IsStoned == false) {
			LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned((EltPoint)m_Elt));
		}

		base.SetIsStoned(_value);
		m_SkinPic.SetIsStoned(_value);
	}

    public override void SetState_LL(EltBase.State _State, bool _IsStoned, SkinPntBase.VisualState _VisualState)
    {
        if (m_SkinPic == null)
        {
            m_SkinPic = new SkinPicminPnt(m_Elt);
        }
         
        // The wrapped skin always receives the new state, even when this skin's state is
        // unchanged.
        m_SkinPic.SetState_LL(_State, _IsStoned, _VisualState);

        if (m_SkinState != _State || m_IsStoned != _IsStoned || m_VisualState != _VisualState)
        {
            base.SetState_LL(_State, _IsStoned, _VisualState);

            // A stoned point keeps the starter texture regardless of its state.
            if (m_IsStoned == true)
            {
                m_TxtPnt = m_TxtPntStarter;
            }
            else
            {
                switch (m_SkinState)
                {
                    case EltBase.State.Starter:
                        m_TxtPnt = m_TxtPntStarter;
                        break;

                    case EltBase.State.Target:
                        m_TxtPnt = m_TxtPntObjectif1;
                        break;

                    case EltBase.State.Target2:

                        // Without a rect from a minimized Draw, the spin and sound are skipped,
                        // but the second target texture is still set.
                        if (m_RRect != null)
                        {
                            m_ActTargeting = new ActionPlaySpriteSheet(ref m_RRect, Resources.Load("Skin/Mario/atlascoinspinBleu") as Texture2D, 0.004f, 24, 2);
                            LvInst.m_Inst.m_ActMgr.Add(m_ActTargeting);
							GOMusicMgr.PlayClip2D("Std/Sound/Coin1", 0.7f, false);
                        }

                        m_TxtPnt = m_TxtPntObjectif2;
                        break;

                    case EltBase.State.TargetComplete:

                        // The reward runs once per instance, guarded by m_Complete.
                        if (m_Complete == false)
                        {
                            m_TxtPnt = m_TxtPntObjectifComplete;

                            if (m_RRect != null)
                            {
                                // The wallet's coin position is converted from screen to real
                                // coordinates as the flight's end point. The wallet is credited
                                // only when the rect exists.
                                Vector2 endpos = GUIUtil.AdaptScreenToReal(LvInst.m_Inst.m_Wallet.GetCoinsPos());
                                LvInst.m_Inst.m_ActMgr.Add(new ActionCoinFromTo(GeometryUtil.GetPosFromRect(m_RRect.OriginRect), endpos, 1));

                                if (LvInst.m_Inst != null)
                                {
                                    LvInst.m_Inst.m_Wallet.AddCoinsFromPoint();
                                }
                            }

                            m_Complete = true;
                        }
                        break;

                    case EltBase.State.Constructed:
                        m_TxtPnt = m_TxtPntConstruit;
                        break;
                }
            }
        }

    }
	
	public override void Draw(Vector2 _RealPos, Vector2 _Zoom)
	{
		if(m_VisualState == SkinPntBase.VisualState.Minimized || m_Elt.IsTarget() || m_ForceMinimized)
        {
       		Color prevColor = GUI.color;

            float sizeWH = 13;
            if (m_Elt.IsTarget()) sizeWH = 32;

            // Zoom above 1 shrinks the size. A plain point at zoom 1 is 13 by 13, and a target at
            // zoom 2 is 16, which the rect below doubles to 32 around the point.
            float widthReal = sizeWH / Mathf.Max(1,GUIUtil.m_ZoomFactor);
            float heightReal = sizeWH / Mathf.Max(1,GUIUtil.m_ZoomFactor);

            // Created once and then moved with SetOriginRect, so the spin action keeps the same
            // rect object.
            if (m_RRect == null)
            {
                m_RRect = new RealRect(new Rect(_RealPos.x - (widthReal / 2), _RealPos.y - (heightReal / 2), widthReal, heightReal));
            }

            if (!m_Elt.IsTarget())
            {
                m_RRect.SetOriginRect(new Rect(_RealPos.x - (widthReal / 2), _RealPos.y - (heightReal / 2), widthReal, heightReal));
                GUI.color = m_Color;
            }
            else 
            {
                m_RRect.SetOriginRect(new Rect(_RealPos.x - (widthReal ), _RealPos.y - (heightReal ), widthReal*2, heightReal*2)); 
            }

            // While the spin animation runs, the flat texture is left undrawn.
            if (m_ActTargeting == null || !m_ActTargeting.m_DoAction)
            {
                GUI.DrawTexture(m_RRect.ScreenRect, m_TxtPnt);
            }

            // Restoring GUI.color keeps the tint from affecting later IMGUI calls.
            GUI.color = prevColor;

		}
		else
        {
			// The first full-size draw chooses a random character once and refreshes the wrapped
			// skin.
			if (m_Done == false) {
				m_Done = true;
				m_SkinPic.SetRandomPersonnage();
				m_SkinPic.RefreshState();
			}
            m_SkinPic.Draw(_RealPos, _Zoom);
		}
	}

    public override void SetSkinInfoFromState(EltBase.State _State)
    {
        base.SetSkinInfoFromState(_State);
        m_SkinPic.SetSkinInfoFromState(_State);
    }

}
