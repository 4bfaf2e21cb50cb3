// Stand-in for the unwritten scene and prefab files: per scene, the layout the scripts walk.
// Blank placeholders only; each value names the line of src/ it comes from.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALROVIA.MoreGames;

static class Layout
{
    /// <summary>Per scene, its layout: run after the scene table's objects are made, before their blank fields are filled and anything wakes.</summary>
    internal static readonly Dictionary<string, Action<List<GameObject>>> Scenes = new Dictionary<string, Action<List<GameObject>>>
    {
        { "Init", Init },
        { "Intro", Intro },
        { "ScProfile", Profile },
        { "ScWorldMap", WorldMap },
        { "ScOption", Option },
        { "ScParentsCorner", ParentsCorner },
        { "ScPlayLevel", PlayLevel },
    };

    /// <summary>Per Resources path, the prefab layouts.</summary>
    static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase)
    {
        { "Prefabs/Polydex/BadgeCard", BadgeCard },
        // ActionContext.cs:56-61,76-99: the selection particles set round a shape or a circle, under "Shapes".
        { "Skin/ShapesHead/SelectionLigne", () => Runtime.BuildAsset("SelectionLigne") },
        { "Skin/ShapesHead/SelectionCercle", () => Runtime.BuildAsset("SelectionCercle", typeof(ParticleSystem)) },
    };

    internal static GameObject Prefab(string path)
    {
        Func<GameObject> build;
        GameObject prefab = null;
        if (Prefabs.TryGetValue(path, out build)) Runtime.Lay(() => prefab = build());
        return prefab;
    }

    /// <summary>The script of type T on the scene's objects (none is added).</summary>
    static T Get<T>(List<GameObject> scene) where T : Component
    {
        return scene.SelectMany(g => g.GetComponents<T>()).First();
    }

    static GameObject Obj(string name, Transform parent, params Type[] scripts) { return Runtime.Placeholder(name, parent, scripts); }

    static GameObject At(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static Dictionary<string, object> Data(string path) { return (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>(path).text); }

    /// <summary>The persistent managers that BootLoader's prefab carries in Init.</summary>
    static readonly Type[] Managers = { typeof(GameMgr), typeof(ChapterMgr), typeof(StatusMgr), typeof(FontMgr), typeof(ScreenMgr), typeof(ButtonMgr), typeof(AmbianceMgr), typeof(FadeLevelMgr), typeof(FadeLevelAnim), typeof(DebugConsoleMgr), typeof(DebugModePanel), typeof(GOMusicMgr), typeof(VALROVIA.CrashLog.CompositeErrorReporter), typeof(CrashNotification) };

    static void Init(List<GameObject> scene)
    {
        // BootLoader.cs:5-35: it spawns its prefab once per key.
        BootLoader boot = Get<BootLoader>(scene);
        GameObject managers = Runtime.BuildPrefab("Managers", Managers);
        boot.prefab = managers;
        boot.key = "Managers";
        // GameMgr.cs:12,48: the object carrying the crash reporter, the same prefab.
        typeof(GameMgr).GetField("m_LogHandlers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(managers.GetComponent<GameMgr>(), managers);
    }

    /// <summary>ShepherdIntro.cs:11-36: one blank model per profile slot, each at yaw 0.</summary>
    static ShepherdIntro Shepherds()
    {
        ShepherdIntro intro = Obj("ShepherdIntro", null, typeof(ShepherdIntro)).GetComponent<ShepherdIntro>();
        intro.m_LShep = new List<GameObject>();
        for (int i = 1; i <= PrefMgr.GetMaxAllowedProfiles(); i++) intro.m_LShep.Add(Obj("Shepherd" + i, intro.transform));
        return intro;
    }

    static void Intro(List<GameObject> scene)
    {
        // BT_NextSlot.cs:21, BT_PreviousSlot.cs:20: the slot buttons turn the one ShepherdIntro, which wakes after ScIntro
        // (ShepherdIntro.cs:24 reads the slot that PrefMgr.EnsureLoaded fills in ScIntro.ScAwake).
        ShepherdIntro shepherds = Shepherds();
        Get<BT_NextSlot>(scene).m_ShepIntro = shepherds;
        Get<BT_PreviousSlot>(scene).m_ShepIntro = shepherds;
        // ScIntro.cs:71-72,134 and BT_OpenPopup.cs:8,35: the button ScIntro wraps opens ScIntro's popup.
        ScIntro intro = Get<ScIntro>(scene);
        intro.m_OpenMoreGamesButton = Get<BT_OpenPopup>(scene);
        // MoreGamesPopup.cs:47-87: active at start, so that its Start lists the games and then hides it; MoreGameScript.cs:18-22.
        intro.m_MoreGamesPopup = Obj("MoreGamesPopup", null, typeof(MoreGamesPopup), typeof(MoreGameScript)).GetComponent<MoreGamesPopup>();
        intro.m_OpenMoreGamesButton.m_MoreGamesPopup = intro.m_MoreGamesPopup.gameObject;
        // MoreGamesPopup.cs:43-44,87: the open button it shows or hides, and the collider blocking the input behind it.
        intro.m_MoreGamesPopup.m_BtOpenPopup = intro.m_OpenMoreGamesButton.gameObject;
        intro.m_MoreGamesPopup.m_ColliderBlockInput = Obj("ColliderBlockInput", intro.m_MoreGamesPopup.transform, typeof(BoxCollider));
        // MoreGamesPopup.cs:59-81, MoreGameScript.cs:21-22: the game item copied per game, its child 0 the tapped background.
        intro.m_MoreGamesPopup.m_GameItem = Obj("GameItem", intro.m_MoreGamesPopup.transform);
        Obj("BackGroundItem", intro.m_MoreGamesPopup.m_GameItem.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(BT_BuyApp));
        // BT_MoreGame_Arrow.cs:10-11,31-34: the arrows turn the popup's MoreGameScript, left and right of the item.
        foreach (BT_MoreGame_Arrow.Direction direction in new[] { BT_MoreGame_Arrow.Direction.Left, BT_MoreGame_Arrow.Direction.Right })
        {
            BT_MoreGame_Arrow arrow = At(Obj("Arrow" + direction, intro.m_MoreGamesPopup.transform, typeof(BoxCollider), typeof(BT_MoreGame_Arrow)), direction == BT_MoreGame_Arrow.Direction.Left ? -10f : 10f, 0f).GetComponent<BT_MoreGame_Arrow>();
            arrow.m_Direction = direction;
            arrow.mgs = intro.m_MoreGamesPopup.GetComponent<MoreGameScript>();
        }
        // BT_ClosePopup.cs:7-17: the close button hides the popup; its renderer and collider follow the age gate.
        At(Obj("BT_ClosePopup", intro.m_MoreGamesPopup.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(BT_ClosePopup)), 10f, 10f)
            .GetComponent<BT_ClosePopup>().m_MoreGamesPopup = intro.m_MoreGamesPopup.gameObject;
        // MoreGamesPopup.cs:27,148-152: the other apps, one file each under Resources/MoreGames in the format of
        // Resources/AppConfig.txt (AppConfigService.cs:28-52).
        Obj("MoreGamesData", null, typeof(MoreGamesMgr)).GetComponent<MoreGamesMgr>().AllGames = Resources.LoadAll<TextAsset>("MoreGames")
            .Select(file => { AppConfig app = ScriptableObject.CreateInstance<AppConfig>(); Newtonsoft.Json.JsonConvert.PopulateObject(file.text, app); return app; }).ToArray();
    }

    static void Profile(List<GameObject> scene)
    {
        // ScMenuEditProfile.cs:27,42: the difficulty selector's parent; BT_ChangeDifficulty.cs:47-53 walks its children,
        // BT_ChangeDifficulty_Item.cs:22 finds the sibling "BtChangeDifficulty".
        GameObject choice = Obj("DifficultyChoice", null);
        Get<ScMenuEditProfile>(scene).m_DifficultyChoice = choice;
        BT_ChangeDifficulty button = Obj("BtChangeDifficulty", choice.transform, typeof(BT_ChangeDifficulty)).GetComponent<BT_ChangeDifficulty>();
        button.m_BtIsOnTower = false;
        button.m_MeshEasy = Obj("MeshEasy", button.transform, typeof(MeshRenderer));
        button.m_MeshNormal = Obj("MeshNormal", button.transform, typeof(MeshRenderer));
        button.m_MeshHard = Obj("MeshHard", button.transform, typeof(MeshRenderer));
        foreach (PlPlayerStatus.Difficulty diff in new[] { PlPlayerStatus.Difficulty.Easy, PlPlayerStatus.Difficulty.Normal, PlPlayerStatus.Difficulty.Hard })
            Obj("Bt" + diff, choice.transform, typeof(BT_ChangeDifficulty_Item)).GetComponent<BT_ChangeDifficulty_Item>().m_Diff = diff;
        // BT_ChangeMainHand.cs:11,29: the profile screen's shepherd, mirrored for the hand.
        Get<BT_ChangeMainHand>(scene).m_ShepIntro = Shepherds();
    }

    /// <summary>ScWorldMap.cs CreateChapter: the chapter planes are 70.2 apart, centred at half height.</summary>
    static float ChapterY(int c) { return 70.2f * 0.5f + 70.2f * c; }

    static void WorldMap(List<GameObject> scene)
    {
        ScWorldMap map = Get<ScWorldMap>(scene);
        // ScWorldMap.cs SetFullScreen: the main camera's orthographic size is 35.
        Camera camera = Obj("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        camera.orthographicSize = 35f;
        // HSVEffect.cs:100, ParallaxItem.cs:13 find ChapterSelect on "Tower"; ChapterSelect.cs:27,169-173 and
        // ScWorldMap.cs:442,874: one target per chapter of a book, rising with the chapter.
        ChapterSelect select = Get<ChapterSelect>(scene);
        select.name = "Tower";
        map.m_ChapterSelect = select;
        for (int c = 0; c < 7; c++) select.LTarget.Add(At(Obj("Target" + (c + 1), select.transform), 0f, ChapterY(c)));
        // ChapterSelect.cs:54, ScWorldMap.cs:375: the fake screen takes input only once SetFullScreen enables it.
        GameObject fake = Obj("FakeScreen", null, typeof(BoxCollider));
        fake.GetComponent<Collider>().enabled = false;
        map.m_FakeScreen = fake;
        // Cinematic_Intro.cs:37-53, Cinematic_Shoot.cs:17, Shoot_TravellingDown.cs: the first visit's shot, its camera
        // going from Pos1 to Pos2 over its duration; Cinematic_Tools.cs AutoTranslate ends it on reaching x = 0.
        Cinematic_Intro cinematic = Get<Cinematic_Intro>(scene);
        Shoot_TravellingDown shot = Obj("Shoot", cinematic.transform, typeof(Shoot_TravellingDown)).GetComponent<Shoot_TravellingDown>();
        At(Obj("Pos1", shot.transform), 0f, ChapterY(6));
        At(Obj("Pos2", shot.transform), 0f, ChapterY(0));
        shot.m_Duration = 10f;
        cinematic.m_CamSettings = shot;
        At(Obj("End", cinematic.transform, typeof(AutoTranslate)), -10f, 0f).GetComponent<AutoTranslate>().speed = new Vector3(1f, 0f, 0f);
        Obj("World", null);
        // ScWorldMap.cs:181-198: the level positions of each difficulty; CreateLevelIcon (:595-648) clones the button.
        map.LvlPosNormal = LevelPositions("LvlPosNormal", 1);
        map.LvlPosEasy = LevelPositions("LvlPosEasy", 2);
        map.LvlPosHard = LevelPositions("LvlPosHard", 3);
        map.m_Prefab_BTLevel = LevelButton();
        PartyGameLayout(Get<PartyGame>(scene), camera.transform);
    }

    /// <summary>PartyGame.cs: the round played after a chapter, on the map's camera at the next chapter (ScWorldMap.cs:552-555).</summary>
    static void PartyGameLayout(PartyGame party, Transform camera)
    {
        // PartyGame.cs:124, MonsterSpawner.cs:11: set when a creature is grabbed or a monster spawned.
        Runtime.KeepEmpty(party, "m_SelectedBP");
        // ScWorldMap.cs:381-385,792-796, PartyGame.cs:353-383: the stages "C<chapter>" behind and in front of the tower.
        foreach (string stage in new[] { "BackGround", "ForeGround" })
        {
            GameObject stages = Obj(stage, null);
            for (int c = 1; c <= 7; c++) Obj("C" + c, stages.transform, typeof(HSVEffect), typeof(MeshRenderer));
        }
        // PartyGame.cs:133-170,464: one group of creatures per chapter (10 targets take their types in turn); PartyGame.cs:658-660:
        // the shepherd of each chapter.
        GameObject groups = Obj("Aficionados", null), shepherd = Obj("Shepherd", null);
        for (int c = 1; c <= 7; c++)
        {
            Obj("Creature", Obj("Chapter" + c, groups.transform).transform, typeof(MeshRenderer), typeof(BoucingPotatoes));
            Obj("Shepherd" + c, shepherd.transform);
        }
        // PartyGame.cs:138-141: the two rows of target spawners, at the sides of the camera's view.
        At(Obj("PotatoesPosition1", camera), -42f, 10f);
        At(Obj("PotatoesPosition3", camera), 30f, 10f);
        // PartyGame.cs:228-233, MonsterSpawner.cs:87-91: each chapter's eye spawn points, where its monsters come down, between the
        // rows in view of the round's chapter; chapter 7's circle 50 high (MonsterEyes.cs:100-103) from lower points.
        party.m_EyeSlot = Obj("EyeSlot", null);
        for (int c = 1; c <= 7; c++)
        {
            Transform eyes = Obj("EyeChapter_" + c, party.m_EyeSlot.transform).transform;
            for (int i = -1; i <= 1; i++) At(Obj("Eye" + (i + 2), eyes), 15f * i, ChapterY(Math.Min(c, 6)) + (c == 7 ? -25f : 10f));
        }
        // PotatoesSpawner.cs:19-23,79-97: the spawner and the creature it makes; BoucingPotatoes.cs:121-132 throws it with gravity,
        // MonsterEyes.cs:434 and BossCollider.cs:15 know it by its name.
        GameObject potatoes = Runtime.BuildPrefab("Potatoes", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(BoucingPotatoes));
        potatoes.GetComponent<Rigidbody>().useGravity = false;
        party.m_PotaSpawnerPrefab = Runtime.BuildPrefab("PotatoesSpawner", typeof(MeshRenderer), typeof(PotatoesSpawner));
        PotatoesSpawner spawner = party.m_PotaSpawnerPrefab.GetComponent<PotatoesSpawner>();
        spawner.m_PotatoesPrefab = potatoes;
        Runtime.KeepEmpty(spawner, "m_Pota");
        // MonsterSpawner.cs:28-60: the eye spawner draws a line (two points) to its monster; MonsterEyes.cs:97,112-118: the monster's
        // renderer, trigger collider and its children "Glow" and "Quad"; the name's digit picks its path.
        party.m_EyePrefab = Runtime.BuildPrefab("Eye", typeof(MeshRenderer), typeof(LineRenderer), typeof(MonsterSpawner));
        party.m_EyePrefab.GetComponent<LineRenderer>().SetVertexCount(2);
        MonsterSpawner eye = party.m_EyePrefab.GetComponent<MonsterSpawner>();
        Runtime.KeepEmpty(eye, "m_Spawned");
        eye.m_Monster1Prefab = Monster("Monster1");
        eye.m_Monster2Prefab = Monster("Monster2");
        eye.m_Monster3Prefab = Monster("Monster3");
        // PartyGame.cs:455-461, BossCollider.cs: chapter 7's boss, hit by the creatures, with its hit sounds (tab 4, tching 3).
        party.m_BossCollider = At(Obj("BossCollider", null, typeof(BoxCollider), typeof(AudioSource), typeof(BossCollider)), 0f, ChapterY(6) + 10f);
        party.m_BossCollider.GetComponent<BoxCollider>().isTrigger = true;
        party.m_BossCollider.GetComponent<BoxCollider>().size = new Vector3(30f, 30f, 10f);
        BossCollider boss = party.m_BossCollider.GetComponent<BossCollider>();
        boss.tab = Enumerable.Range(0, 4).Select(i => new AudioClip()).ToArray();
        boss.tching = Enumerable.Range(0, 3).Select(i => new AudioClip()).ToArray();
    }

    static GameObject Monster(string name)
    {
        GameObject monster = Runtime.BuildPrefab(name, typeof(MeshRenderer), typeof(BoxCollider), typeof(MonsterEyes));
        monster.GetComponent<BoxCollider>().isTrigger = true;
        monster.GetComponent<BoxCollider>().size = new Vector3(6f, 1f, 6f);
        Obj("Glow", monster.transform, typeof(MeshRenderer));
        Obj("Quad", monster.transform, typeof(MeshRenderer));
        return monster;
    }

    /// <summary>ScWorldMap.cs FindLevelPosition, LinkChildWithLineRenderer.cs: per chapter of the book, one marker
    /// "index#levelId" per level, in level order, apart from each other and climbing through the chapter's height.</summary>
    static GameObject LevelPositions(string name, int book)
    {
        GameObject prefab = Runtime.BuildPrefab(name);
        List<object> chapters = (List<object>)Data("LD/Book/B" + book)["m_LChapPtoNames"];
        for (int c = 0; c < chapters.Count; c++)
        {
            GameObject chapter = Obj("Chapter_" + c, prefab.transform, typeof(LinkChildWithLineRenderer));
            List<object> levels = (List<object>)Data("LD/Chapter/" + chapters[c])["m_LLvlID"];
            for (int i = 0; i < levels.Count; i++) At(Obj(i.ToString("000") + "#" + levels[i], chapter.transform), -30f + 20f * i, ChapterY(c) - 15f + 15f * i);
        }
        return prefab;
    }

    /// <summary>BT_Level.cs:80-90,177-181, ScWorldMap.cs CreateLevelIcon: the level button.</summary>
    static GameObject LevelButton()
    {
        GameObject prefab = Runtime.BuildPrefab("BtLevel", typeof(MeshRenderer), typeof(BoxCollider), typeof(BT_Level), typeof(BT_Level_Popping));
        BT_Level button = prefab.GetComponent<BT_Level>();
        button.m_PicTuto = Obj("PictoTuto", prefab.transform, typeof(MeshRenderer));
        button.m_PicName = Obj("Name", prefab.transform, typeof(MeshRenderer), typeof(TextMesh));
        return prefab;
    }

    static void Option(List<GameObject> scene)
    {
        // ScOption.cs:52-56: the label texts, each with a TextMesh.
        foreach (string name in new[] { "LanguageTxt", "LanguageVal", "MusicTxt", "SoundTxt" }) Obj(name, null, typeof(TextMesh));
        // ScOption.cs:59-60,182-183: the volume values.
        foreach (string name in new[] { "MusicVal", "SoundVal" }) Obj(name, null, typeof(GUIText));
        // ScOption.cs:62-101: the volume buttons' rects (GetScreenRect, viewport position and scale), left of the flags
        // (ScOption.cs:106-109: from 0.4 of the width): music on one row, sound below, minus then plus.
        string[] buttons = { "MusicMinus", "MusicPlus", "SoundMinus", "SoundPlus" };
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject button = Obj(buttons[i], null, typeof(GUITexture));
            button.transform.position = new Vector3(0.1f + 0.15f * (i % 2), 0.4f - 0.2f * (i / 2), 0f);
            button.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
        }
    }

    static void ParentsCorner(List<GameObject> scene)
    {
        // Bt_PBHyperLien.cs:7,13: the link it opens, the company site that ScAbout.cs:141 names.
        Get<Bt_PBHyperLien>(scene).m_Lien = "http://game.example/";
    }

    static void PlayLevel(List<GameObject> scene)
    {
        // BT_PolydexCollider.cs:13,18: the collider button's child 0 is the book, whose BT_Polydex it clicks;
        // BT_Polydex.cs:83-90 sets the book's renderer texture; ScPlayLevel.cs:16,1194,1210 hides and shows the same book.
        BT_PolydexCollider collider = Obj("BT_PolydexCollider", null, typeof(BoxCollider), typeof(BT_PolydexCollider)).GetComponent<BT_PolydexCollider>();
        BT_Polydex book = Get<BT_Polydex>(scene);
        book.transform.SetParent(collider.transform);
        book.gameObject.AddComponent<MeshRenderer>();
        collider.m_BtPoly = book;
        Get<ScPlayLevel>(scene).m_BtPolydex = book.gameObject;
        // Polydex.cs:237-240: the goal text (Polydex.cs:1317,1605-1611: a TextMesh and its renderer) and the Polydex camera.
        Obj("PolydexGoaText", null, typeof(TextMesh), typeof(MeshRenderer));
        Obj("CamPolyDex", null, typeof(Camera));
        // ScPlayLevel.cs:14-15,224-258: the Replay and Back popups, each answering for itself.
        ScPlayLevel play = Get<ScPlayLevel>(scene);
        play.m_PopReStart = Popup("PopReStart");
        play.m_PopBack = Popup("PopBack");
    }

    /// <summary>Popup.cs:11-57: a popup's text, background and its two answers (PopupPositiv.cs, PopupNegativ.cs: tapped, each pointing at it).</summary>
    static Popup Popup(string name)
    {
        Popup popup = Obj(name, null, typeof(Popup)).GetComponent<Popup>();
        popup.m_TextMesh = Obj("Text", popup.transform, typeof(TextMesh)).GetComponent<TextMesh>();
        popup.m_BackGround = Obj("BackGround", popup.transform);
        popup.m_PositivAnswer = Obj("PopupPositiv", popup.transform, typeof(BoxCollider), typeof(PopupPositiv));
        popup.m_PositivAnswer.GetComponent<PopupPositiv>().m_Popup = popup;
        popup.m_NegativAnswer = Obj("PopupNegativ", popup.transform, typeof(BoxCollider), typeof(PopupNegativ));
        popup.m_NegativAnswer.GetComponent<PopupNegativ>().m_Popup = popup;
        return popup;
    }

    /// <summary>Polydex.cs:713,803-831: the badge card, a recto and a verso face, each with its flip button
    /// (PolydexFlipBt.cs:21-23, tapped), texts and picture.</summary>
    static GameObject BadgeCard()
    {
        GameObject card = Runtime.BuildPrefab("BadgeCard");
        foreach (string side in new[] { "CardRecto", "CardVerso" })
        {
            Transform face = Obj(side, card.transform).transform;
            Obj("FlipButton", face, typeof(BoxCollider), typeof(PolydexFlipBt));
            Obj("CardContent", face, typeof(AutoMultiligual));
            Obj("CardName", face, typeof(AutoMultiligual));
            Obj("CardPic", face, typeof(MeshRenderer));
        }
        return card;
    }
}
