/*
 * Skin for point elements that draws a character's head plus an eye layer. On first construction
 * the static table of nine characters is loaded from Resources. Each new skin takes a random
 * character different from the one chosen just before it. State changes pick which head of that
 * character is shown. Draw positions a zoom-scaled rectangle, applies a squash animation for the
 * happy or stoned head and a breathing one for the target head, then draws the eye offset toward
 * the mouse pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinPicminPnt : SkinPntBase
{
	/// <summary>
	/// Built once and shared by every instance; slot 0 being null marks it as not yet loaded.
	/// </summary>
	private static SkinPicminPnt.Personnage[] m_APersonnage = new SkinPicminPnt.Personnage[9];

	private float m_DecalTimer;

	/// <summary>
	/// Static, so consecutive skins, whatever their element, never get the same character twice in
	/// a row.
	/// </summary>
	private static int m_LastRandomPersonnage = -1;

	public SkinPicminPnt.Personnage m_CurrentPersonnage;

	public SkinPicminPnt.HeadTextureSet m_CurrentHead;

	private RealRect m_RRect;

	public SkinPicminPnt(EltBase _elt) : base(_elt)
	{
		if (SkinPicminPnt.m_APersonnage[0] == null)
		{
			SkinPicminPnt.m_APersonnage[0] = new SkinPicminPnt.Personnage("buisson");
			SkinPicminPnt.m_APersonnage[1] = new SkinPicminPnt.Personnage("champignon");
			SkinPicminPnt.m_APersonnage[2] = new SkinPicminPnt.Personnage("chataigne");
			SkinPicminPnt.m_APersonnage[3] = new SkinPicminPnt.Personnage("citron");
			SkinPicminPnt.m_APersonnage[4] = new SkinPicminPnt.Personnage("machoire");
			SkinPicminPnt.m_APersonnage[5] = new SkinPicminPnt.Personnage("oeil");
			SkinPicminPnt.m_APersonnage[6] = new SkinPicminPnt.Personnage("rouge");
			SkinPicminPnt.m_APersonnage[7] = new SkinPicminPnt.Personnage("scarabe");
			SkinPicminPnt.m_APersonnage[8] = new SkinPicminPnt.Personnage("trou");
		}
		this.SetRandomPersonnage();
	}

	public override SkinBase Clone()
	{
		SkinPicminPnt skinPicminPnt = new SkinPicminPnt(this.m_Elt);
		skinPicminPnt.Copy(this);
		return skinPicminPnt;
	}

	public override void Copy(SkinBase _Src)
	{
		SkinPicminPnt skinPicminPnt = (SkinPicminPnt)_Src;
		this.m_CurrentPersonnage = skinPicminPnt.m_CurrentPersonnage;
		this.m_CurrentHead = skinPicminPnt.m_CurrentHead;
		// Copies references, so the clone shares its character, head and RealRect object with the
		// source.
		this.m_RRect = skinPicminPnt.m_RRect;
	}

	public void SetRandomPersonnage()
	{
		int pick = UnityEngine.Random.Range(0, SkinPicminPnt.m_APersonnage.Length);
		// Rolls again on a repeat; with nine characters each roll repeats with probability 1/9, so
		// the recursion ends quickly.
		if (pick == SkinPicminPnt.m_LastRandomPersonnage)
		{
			this.SetRandomPersonnage();
			return;
		}
		this.SetPersonnage(pick);
		SkinPicminPnt.m_LastRandomPersonnage = pick;
		// A random phase offset of 0 to 5 s keeps the animations of different points out of step.
		this.m_DecalTimer = UnityEngine.Random.Range(0f, 5f);
	}

	public void SetPersonnage(int _Which)
	{
		// Wraps out-of-range indices, e.g. 11 selects character 2.
		_Which %= SkinPicminPnt.m_APersonnage.Length;
		this.m_CurrentPersonnage = SkinPicminPnt.m_APersonnage[_Which];
	}

	public override void SetState_LL(EltBase.State _State, bool _IsStoned, SkinPntBase.VisualState _VisualState)
	{
		base.SetState_LL(_State, _IsStoned, _VisualState);
		// Starter and Constructed both show the frightened head; states not listed keep the
		// current head.
		switch (this.m_SkinState)
		{
		case EltBase.State.Starter:
			this.m_CurrentHead = this.m_CurrentPersonnage.m_HeadEffraye;
			break;
		case EltBase.State.Target:
			this.m_CurrentHead = this.m_CurrentPersonnage.m_HeadTarget;
			break;
		case EltBase.State.Target2:
			this.m_CurrentHead = this.m_CurrentPersonnage.m_HeadTarget2;
			break;
		case EltBase.State.TargetComplete:
			this.m_CurrentHead = this.m_CurrentPersonnage.m_HeadHeureux;
			break;
		case EltBase.State.Constructed:
			this.m_CurrentHead = this.m_CurrentPersonnage.m_HeadEffraye;
			break;
		}
	}

	private bool CanStartStonedAction()
	{
		// Refuses to start when an ActionPntIsStoned already exists for this element.
		List<ActionBase> actionsOfType = LvInst.m_Inst.m_ActMgr.GetActionsOfType(typeof(ActionPntIsStoned));
		for (int i = 0; i < actionsOfType.Count; i++)
		{
			if (((ActionPntIsStoned)actionsOfType[i]).m_Elt == this.m_Elt)
			{
				return false;
			}
		}
		return true;
	}

	public override void SetIsStoned(bool _value)
	{
		// The action is queued only on a change from not stoned to stoned and only if none is
		// pending for this element.
		if (_value && !this.m_IsStoned && this.CanStartStonedAction())
		{
			LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned((EltPoint)this.m_Elt));
		}
		base.SetIsStoned(_value);
	}

	private void PlayAnimHeureux(ref RealRect _Rect)
	{
		float phaseDuration = 0.5f;
		// One cycle lasts 1.25 s: 0 to 0.5 s squashes width from 1 to 0.9 and stretches height
		// from 1 to 1.2; 0.5 to 1.0 s bounces both back to 1; the last 0.25 s rests at scale 1.
		float cycleTime = Mathf.Repeat(Time.time + this.m_DecalTimer, 2.5f * phaseDuration);
		float scaleW = 1f;
		float scaleH = 1f;
		if (cycleTime < phaseDuration)
		{
			scaleW = InterpolateFct.QuadEaseOut(cycleTime, 1f, -0.1f, phaseDuration);
			scaleH = InterpolateFct.QuadEaseOut(cycleTime, 1f, 0.2f, phaseDuration);
		}
		else if (cycleTime < 2f * phaseDuration)
		{
			scaleW = InterpolateFct.BounceEaseOut(cycleTime - phaseDuration, 0.9f, 0.1f, phaseDuration);
			scaleH = InterpolateFct.BounceEaseOut(cycleTime - phaseDuration, 1.2f, -0.2f, phaseDuration);
		}
		Rect originRect = _Rect.OriginRect;
		originRect = GeometryUtil.ZoomRect(originRect, scaleW, scaleH);
		_Rect.SetOriginRect(originRect);
	}

	private void PlayAnimFantom(ref RealRect _Rect)
	{
		float phaseDuration = 1f;
		// A 2 s cycle: width eases from 1 to 1.14 and height from 1 to 0.84 over the first second,
		// then both ease back to 1.
		float cycleTime = Mathf.Repeat(Time.time + this.m_DecalTimer, 2f * phaseDuration);
		float scaleW = 1f;
		float scaleH = 1f;
		if (cycleTime < phaseDuration)
		{
			scaleW = InterpolateFct.QuadEaseInOut(cycleTime, 1f, 0.14f, phaseDuration);
			scaleH = InterpolateFct.QuadEaseInOut(cycleTime, 1f, -0.16f, phaseDuration);
		}
		else if (cycleTime < 2f * phaseDuration)
		{
			scaleW = InterpolateFct.QuadEaseInOut(cycleTime - phaseDuration, 1.14f, -0.14f, phaseDuration);
			scaleH = InterpolateFct.QuadEaseInOut(cycleTime - phaseDuration, 0.84f, 0.16f, phaseDuration);
		}
		Rect originRect = _Rect.OriginRect;
		originRect = GeometryUtil.ZoomRect(originRect, scaleW, scaleH);
		_Rect.SetOriginRect(originRect);
	}

	public override void Draw(Vector2 _RealPos, Vector2 _Zoom)
	{
		// The zoom is divided by at least 2; e.g. with zoom factor 1 an incoming zoom of 1 becomes
		// 0.5, giving a 60-unit head.
		_Zoom = new Vector2(_Zoom.x / Mathf.Max(2f, GUIUtil.m_ZoomFactor), _Zoom.y / Mathf.Max(2f, GUIUtil.m_ZoomFactor));
		int size = 120;
		int halfSize = size / 2;
		if (this.m_RRect == null)
		{
			// The rectangle is created on the first draw and reused afterwards; it is always 120
			// zoomed units square and centred on the point.
			this.m_RRect = new RealRect(new Rect(_RealPos.x - halfSize * _Zoom.x, _RealPos.y - halfSize * _Zoom.y, size * _Zoom.x, size * _Zoom.y));
		}
		else
		{
			this.m_RRect.SetOriginRect(new Rect(_RealPos.x - halfSize * _Zoom.x, _RealPos.y - halfSize * _Zoom.y, size * _Zoom.x, size * _Zoom.y));
		}
		// A stoned point plays the happy bounce whatever head it shows.
		if (this.m_CurrentHead == this.m_CurrentPersonnage.m_HeadHeureux || this.m_IsStoned)
		{
			this.PlayAnimHeureux(ref this.m_RRect);
		}
		if (this.m_CurrentHead == this.m_CurrentPersonnage.m_HeadTarget)
		{
			this.PlayAnimFantom(ref this.m_RRect);
		}
		GUI.DrawTexture(this.m_RRect.ScreenRect, this.m_CurrentHead.m_TexHead);
		// The unit direction toward the pointer moves the eye rectangle 2 zoomed units that way,
		// so the eyes follow the mouse; if the pointer is exactly on the point, Normalize gives
		// zero and the eyes stay centred.
		Vector2 realPos = MouseUtil.Inst.m_CurrentEvt.m_RealPos;
		Vector2 toPointer = realPos - _RealPos;
		toPointer.Normalize();
		this.m_RRect.SetOriginRect(new Rect(_RealPos.x - halfSize * _Zoom.x + toPointer.x * 2f * _Zoom.x, _RealPos.y - halfSize * _Zoom.y + toPointer.y * 2f * _Zoom.y, size * _Zoom.x, size * _Zoom.y));
		// The eye texture can be absent, in which case only the head is drawn.
		if (this.m_CurrentHead.m_TexEye != null)
		{
			GUI.DrawTexture(this.m_RRect.ScreenRect, this.m_CurrentHead.m_TexEye);
		}
	}

	public class HeadTextureSet
	{
		public Texture2D m_TexHead;

		public Texture2D m_TexEye;

		public HeadTextureSet()
		{
		}

		public void ResourcesLoadTex(string name)
		{
			this.m_TexHead = (Texture2D)Resources.Load(name);
			// The eye texture is loaded from the head path with "Oeil" appended.
			this.m_TexEye = (Texture2D)Resources.Load(name + "Oeil");
		}
	}

	public class Personnage
	{
		public SkinPicminPnt.HeadTextureSet m_HeadEffraye;

		public SkinPicminPnt.HeadTextureSet m_HeadHeureux;

		public SkinPicminPnt.HeadTextureSet m_HeadHypnotise;

		public SkinPicminPnt.HeadTextureSet m_HeadTarget;

		public SkinPicminPnt.HeadTextureSet m_HeadTarget2;

		public string m_name = string.Empty;

		public Personnage(string name)
		{
			this.m_name = name;
			// The constructor loads this path set, which also fills m_HeadTarget2; the happy and
			// hypnotised heads load the same textures.
			this.LoadTexChloe(name);
		}

		public void LoadTex(string name)
		{
			// Loads from the other path set and leaves m_HeadTarget2 unassigned.
			this.m_HeadEffraye = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadHeureux = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadHypnotise = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadTarget = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadEffraye.ResourcesLoadTex("Skin/Picmin/EltPnt/" + name + "/PointEffraye");
			this.m_HeadHeureux.ResourcesLoadTex("Skin/Picmin/EltPnt/" + name + "/PointHeureux");
			this.m_HeadHypnotise.ResourcesLoadTex("Skin/Picmin/EltPnt/" + name + "/PointHypnotise");
			this.m_HeadTarget.ResourcesLoadTex("Skin/Picmin/EltPnt/FantomeGenerique");
		}

		public void LoadTexChloe(string name)
		{
			this.m_HeadEffraye = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadHeureux = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadHypnotise = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadTarget = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadTarget2 = new SkinPicminPnt.HeadTextureSet();
			this.m_HeadEffraye.ResourcesLoadTex(string.Concat(new string[]
			{
				"Skin/Chloe/EltPnt/",
				name,
				"/",
				name,
				"-malheureux"
			}));
			this.m_HeadHeureux.ResourcesLoadTex(string.Concat(new string[]
			{
				"Skin/Chloe/EltPnt/",
				name,
				"/",
				name,
				"-heureux"
			}));
			this.m_HeadHypnotise.ResourcesLoadTex(string.Concat(new string[]
			{
				"Skin/Chloe/EltPnt/",
				name,
				"/",
				name,
				"-heureux"
			}));
			this.m_HeadTarget.ResourcesLoadTex("Skin/Picmin/EltPnt/FantomeGenerique");
			this.m_HeadTarget2.ResourcesLoadTex(string.Concat(new string[]
			{
				"Skin/Chloe/EltPnt/",
				name,
				"/",
				name,
				"-fantome"
			}));
		}
	}
}
