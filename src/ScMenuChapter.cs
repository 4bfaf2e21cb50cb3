/*
 * Builds a chapter-selection menu for the current book. On start it resets the GUI zoom, creates
 * one button per chapter, lays the buttons out and registers them. Each frame it moves their
 * vertical inset to follow the zoom position. Each chapter button shows how many of the chapter's
 * levels are won. On release it selects that chapter and loads the level menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScMenuChapter : ScBase
{
	public MouseUtil m_Mouse;
	List<BtChapters> m_LBt;

	public Vector2 m_Size = new Vector2(60f, 60f);
	public Vector2 m_Inter = new Vector2(100f, 100f);

	protected override void ScStart()
	{
		GUIUtil.m_ZoomPos = ScreenMgr.ScreenStandard.center;
		GUIUtil.m_ZoomFactor = 1f;
		m_Mouse = MouseUtil.Inst;
		
		CreateScBackButton("Intro");

		m_LBt = new List<BtChapters>();
		List<ChapterPto> LchapOfTheBook = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);
		for (int i = 0; i < LchapOfTheBook.Count; i++)
		{
			BtChapters bt = new BtChapters(LchapOfTheBook[i]);
			bt.m_FontSize = 20;
			if (LchapOfTheBook.Count <= 9)
			{
				// With nine or fewer chapters the buttons form one centred column, stepping down
				// 0.07 from 0.25; for example, i=3 gives (0.5, 0.46).
				bt.Position = new Vector2(0.5f, 0.25f + 0.07f * i);
			}
			else
			{
				// With more than nine, buttons alternate between x 0.4 and 0.6, two per row; for
				// example, i=5 gives (0.6, 0.39).
				bt.Position = new Vector2(0.4f + 0.2f * (i % 2), 0.25f + 0.07f * (i / 2));
			}
			
			m_LBt.Add(bt);
			ButtonMgr.Instance.AddButton(bt, string.Empty);
		}
		
		GameObject goFond = GameObject.Find("Fond");
		if (goFond != null)
		{
			GUITexture gui = goFond.GetComponent<GUITexture>();
			// Sizes the inset to the full screen and centres it on the texture's position.
			gui.pixelInset = new Rect(-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
		}
		ChapterMgr.m_Inst.GetPolydex().Init();
	}

	protected override void ScUpdate()
	{
		for (int i = 0; i < m_LBt.Count; i++)
		{
			BtChapters bt = m_LBt[i];
			Vector2 v = bt.PixelInset;
			// Only y changes, by the zoom position's offset from the standard centre, so the
			// buttons scroll with the zoom.
			v.y = ScreenMgr.ScreenStandard.center.y - GUIUtil.m_ZoomPos.y;
			bt.PixelInset = v;
		}
		
	}


	protected override void ScOnGUI()
	{
		FontMgr.SetStyle("Slappy");
		FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(40f, 5f, 300f, 50f)), "CHAPTERS", Color.black, 3, TextAnchor.MiddleCenter, false, true);
		FontMgr.SetBasicStyle();
		DrawCoinsCounter();
	}

	public class BtChapters : Button
	{
		public ChapterPto m_Chap;
		public Rect m_RctName = new Rect(0, 0, 0, 0);

		public BtChapters(ChapterPto _chap)
		{
			// CreatePlayerStatus reads ChapterMgr's current chapter, so that chapter is set first;
			// as a side effect it stays current.
			if (!StatusMgr.PlayerStatusExist(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name, _chap))
			{
				ChapterMgr.m_Inst.SetCurrentChapter(_chap);
				StatusMgr.CreatePlayerStatus(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name, ChapterMgr.m_Inst.m_CurrentChapter);
			}
			ChapterStatus status = StatusMgr.GetChapterStatus(PlPlayerMgr.m_CurrentPlayerAvatar.m_Name, _chap);
			int nbLevelWon = 0;
			int nbLevelTotal = 0;
			for (int i = 0; i < status.m_LStatus.Count; i++)
			{
				LevelStatus lvlStatus = status.m_LStatus[i];
				if (lvlStatus.m_IsWon)
				{
					nbLevelWon++;
				}
				nbLevelTotal++;
			}
			m_Chap = _chap;
			// Every level status adds to the total and each won one to the first count; for
			// example, "Name   3/5".
			m_BtName = m_Chap.m_ChapterName + "   " + nbLevelWon + "/" + nbLevelTotal + "";
			Size = new Vector2(240f, 50f);
			this.Position = Vector2.zero;
			Scale = Vector2.one;
			m_Texture = null;
			m_ClickedTexture = null;
			
			ButtonMgr.Instance.AddButton(this, string.Empty);

			InputUp += delegate
			{
				// Presses that arrive while the scene is already leaving are ignored, so no second
				// load starts.
				if (m_ScBaseInst.IsLeavingScene() ) 
					return;
				ChapterMgr.m_Inst.SetCurrentChapter(m_Chap);
				ScBase.PlayClickButtonSound();
				m_ScBaseInst.LoadLevel("ScMenuLevel", true);
			};
		}

		public override void Draw()
		{
			base.Draw();
			m_RctName = GetRect();

			m_RctName = GeometryUtil.ZoomRect(m_RctName, 5.0f, 1.5f);
		}
	}
}
