/*
 * Skin for line-shaped elements. It tracks when width changes require the mesh to be rebuilt,
 * picks atlas line count and speed from the element state, and, for target elements, lays out a
 * row of animated coins along a line or around a circle. The coins are built lazily the first time
 * Draw runs on a target element and are drawn by the nested Coin class, which spins through a
 * sprite sheet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinLineBase : SkinEltBase
{
	public class Coin
	{
		/// <summary>
		/// Shared by every coin and loaded by the first coin constructed.
		/// </summary>
		private static Texture m_TexSheet = null;

		private int m_Index;

		public RealRect m_Rct;

		private float m_StartTime;

		private bool m_Animate;

		private Rect m_RctCrop = new Rect(0f, 0f, 0f, 0f);

		private Vector2 m_Size = Vector2.zero;

		private int m_NbrFrame = 24;

		private float m_Duration = 0.1f;

		private bool m_ForceAnim;

		public Coin(Vector2 _pos, bool _forceAnim = false)
		{
			if (SkinLineBase.Coin.m_TexSheet == null)
			{
				SkinLineBase.Coin.m_TexSheet = (Texture2D)Resources.Load("Skin/Mario/atlascoinspinJaune");
			}
			this.m_Size = new Vector2(115f, 115f);
			this.m_StartTime = Time.time;
			// The coin rectangle is 32 by 32 units, centred on the given position.
			this.m_Rct = new RealRect(new Rect(_pos.x - 16f, _pos.y - 16f, 32f, 32f));
			this.m_Index = 0;
			this.SetIndex(this.m_Index);
			this.m_ForceAnim = _forceAnim;
		}

		private void Update()
		{
			// Frame = elapsed time divided by 0.1 s, wrapped to 24 frames; e.g. 0.75 s after the
			// start gives frame 7.
			this.m_Index = (int)((Time.time - this.m_StartTime) / this.m_Duration);
			this.m_Index %= this.m_NbrFrame;
			this.SetIndex(this.m_Index);
			// Reaching the last frame stops the spin and shows frame 0 again, so each spin plays
			// once.
			if (this.m_Index == this.m_NbrFrame - 1)
			{
				this.m_Animate = false;
				this.m_Index = 0;
				this.SetIndex(this.m_Index);
			}
		}

		public void SetPos(Vector2 _pos)
		{
			this.m_Rct.SetOriginRect(new Rect(_pos.x - this.m_Rct.OriginRect.width / 2f, _pos.y - this.m_Rct.OriginRect.height / 2f, this.m_Rct.OriginRect.width, this.m_Rct.OriginRect.height));
		}

		public void SetScreenPos(Vector2 _pos)
		{
			this.m_Rct.SetOriginRect(new Rect(GUIUtil.AdaptScreenToIpad(_pos, false).x - this.m_Rct.OriginRect.width / 2f, GUIUtil.AdaptScreenToIpad(_pos, false).y - this.m_Rct.OriginRect.height / 2f, this.m_Rct.OriginRect.width, this.m_Rct.OriginRect.height));
		}

		public void SetIndex(int _index)
		{
			// Each frame takes 1/24 of the sheet's width, stepped along x by frame index times 115
			// pixels over the sheet width.
			this.m_RctCrop.width = 1f / this.m_NbrFrame;
			this.m_RctCrop.height = 1f;
			this.m_RctCrop.y = 0f;
			this.m_RctCrop.x = this.m_Index * this.m_Size.x / SkinLineBase.Coin.m_TexSheet.width;
		}

		public void Draw()
		{
			if (this.m_Animate || this.m_ForceAnim)
			{
				this.Update();
			}
			if (!this.m_Animate)
			{
				// Random.Range(0, 1000) returns 0 to 999, so an idle coin starts a spin on only
				// one draw call in 1000.
				this.m_Animate = (UnityEngine.Random.Range(0, 1000) >= 999);
				if (this.m_Animate)
				{
					this.m_Index = 0;
					this.m_StartTime = Time.time;
				}
			}
			// The drawn size shrinks as GUIUtil.m_ZoomFactor grows.
			float width = 32f / GUIUtil.m_ZoomFactor;
			float height = 32f / GUIUtil.m_ZoomFactor;
			this.m_Rct.SetOriginRect(new Rect(this.m_Rct.OriginRect.x - width / 2f, this.m_Rct.OriginRect.y - height / 2f, width, height));
			Graphics.DrawTexture(GeometryUtil.ZoomRect(this.m_Rct.ScreenRect, 1f), SkinLineBase.Coin.m_TexSheet, this.m_RctCrop, 0, 0, 0, 0);
		}
	}

	protected EltBase.State m_State;

	public List<SkinLineBase.Coin> m_LCoin;

	public bool m_WidthHasChanged;

	public bool m_ForceRecomputeMesh;

	public SkinLineBase(EltBase _elt) : base(_elt)
	{
	}

	public override SkinBase Clone()
	{
		SkinLineBase skinLineBase = new SkinLineBase(this.m_Elt);
		skinLineBase.Copy(this);
		return skinLineBase;
	}

	public void Copy(SkinLineBase _Src)
	{
		// Copies colour and the element reference through SkinEltBase.Copy before the
		// line-specific fields.
		base.Copy(_Src);
		this.m_Material = _Src.m_Material;
		this.m_PatchLength = _Src.m_PatchLength;
		this.m_Width = _Src.m_Width;
		this.m_PercentVisible = _Src.m_PercentVisible;
		this.m_InvertThreshold = _Src.m_InvertThreshold;
	}

	public void GenerateLcoin()
	{
		Debug.Log("GenerateLcoin");
		if (this.m_LCoin == null)
		{
			this.m_LCoin = new List<SkinLineBase.Coin>();
		}
		this.m_LCoin.Clear();
		// IsSubclassOf is false for EltLineBase itself, so only derived line types take this
		// branch.
		if (this.m_Elt.GetType().IsSubclassOf(typeof(EltLineBase)))
		{
			Vector2 delta = ((EltLineBase)this.m_Elt).m_P2 - ((EltLineBase)this.m_Elt).m_P1;
			Vector2 dir = delta.normalized;
			float length = delta.magnitude;
			// e.g. a length of 232 gives floor(200 / 64) = 3 steps, so 4 coins.
			float nbStep = Mathf.FloorToInt((length - 32f) / 64f);
			// The unused length is split evenly between both ends; for 232 it is 232 − 192 = 40,
			// so the coins sit at 20, 84, 148 and 212 from m_P1.
			float spareLength = length - nbStep * 64f;
			for (int i = 0; i < nbStep + 1f; i++)
			{
				Vector2 coinPos = ((EltLineBase)this.m_Elt).m_P1 + dir * (i * 64 + spareLength / 2f);
				this.m_LCoin.Add(new SkinLineBase.Coin(coinPos, false));
				Debug.Log("Adding a coin");
			}
		}
		else if (this.m_Elt is EltCircle)
		{
			int sampleCount = 0;
			List<Vector2> pntShape = this.m_Elt.GetPntShape();
			// Samples every tenth shape point; sample counts with remainder 0 to 5 get a coin and
			// 6 to 9 do not, which leaves regular gaps around the circle.
			for (int j = 0; j < pntShape.Count; j += 10)
			{
				sampleCount++;
				if (sampleCount % 10 < 6)
				{
					this.m_LCoin.Add(new SkinLineBase.Coin(pntShape[j], false));
				}
			}
		}
	}

	public virtual void Draw()
	{
		// Coins are built once; after that m_LCoin is non-null and later calls do nothing.
		if (this.m_Elt != null && this.m_Elt.IsTarget() && this.m_LCoin == null)
		{
			this.GenerateLcoin();
		}
	}

	public override void SetWidth(float _w)
	{
		this.m_Width = _w;
		this.m_ForceRecomputeMesh = true;
	}

	public override void SetWidthMeshFactor(float _w)
	{
		this.m_WidthMeshFactor = _w;
		this.m_ForceRecomputeMesh = true;
	}

	public override bool UpdateNeedRecomputeLPnt()
	{
		// Consumes both flags, so one width change makes this return true exactly once.
		if (this.m_WidthHasChanged || this.m_ForceRecomputeMesh)
		{
			this.m_WidthHasChanged = false;
			this.m_ForceRecomputeMesh = false;
			return true;
		}
		return false;
	}

	public override int GetNbAtlasLine()
	{
		switch (this.m_State)
		{
		// Target and Contextible states use 48 atlas lines, the other listed states 56, and any
		// remaining state 1.
		case EltBase.State.Target:
		case EltBase.State.Contextible:
			return 48;
		case EltBase.State.Starter:
		case EltBase.State.TargetComplete:
		case EltBase.State.Constructed:
			return 56;
		default:
			return 1;
		}
	}

	public override float GetAtlasSpeed()
	{
		switch (this.m_State)
		{
		case EltBase.State.Target:
		case EltBase.State.Contextible:
			return 25f;
		case EltBase.State.Starter:
		case EltBase.State.TargetComplete:
		case EltBase.State.Constructed:
			return 30f;
		default:
			return 1f;
		}
	}
}
