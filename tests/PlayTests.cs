using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class PlayJobTests
{
    // Play -> the world map -> L1 (a Rule level: points A (412,284) and B (612,484) in level coordinates, target
    // segment AB; tools Point, Segment, HalfLine, Line, Circle).
    static readonly string ToL1 = PlayerRun.NewPlayerToMap + PlayerRun.TapLevel(0);
    // Screen (origin bottom-left): A = 412 484, B = 612 284; a free spot C = 700 484.
    const string Target = "drag 412 484 612 284 1\nwait 4\n";
    // One stroke A -> B -> C -> A over the starter points of L5 and L6 (screen 412 284, 662 284, 462 484).
    static string TriangleStroke() { return Stroke(412, 284, 662, 284, 462, 484, 412, 284); }
    // One stroke through the screen points p (x, y pairs), 12 moves a side.
    static string Stroke(params int[] p)
    {
        string stroke = "move " + p[0] + " " + p[1] + "\ndown\nframes 1\n";
        for (int side = 0; side < p.Length / 2 - 1; side++)
            for (int i = 1; i <= 12; i++)
                stroke += "move " + (p[side * 2] + (p[side * 2 + 2] - p[side * 2]) * i / 12) + " " + (p[side * 2 + 1] + (p[side * 2 + 3] - p[side * 2 + 1]) * i / 12) + "\nframes 1\n";
        return stroke + "up\nwait 2\n";
    }

    static JToken L1Status(PlayerRun run)
    {
        return JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][0];
    }

    [Fact]
    public void J8_RuleModeTapPlacesAPointDragsDrawLinesAndTheTargetSegmentWinsTheLevel()
    {
        // Tap a point at C, drag from A through C and beyond, then the target A-B; Escape leaves and saves.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 700 484\nwait 0.5\ndrag 412 484 850 484 1\nwait 1\n" + Target + "key Escape\nwait 3\n");
        Assert.Contains("L1:LevelFinish", run.Output);
        JToken l1 = L1Status(run);
        // Three moves are more than the level's minimums (m_NbMovesMin2 = m_NbMovesMin1 = 1): stars 2 and 3 are not earned.
        Assert.True((bool)l1["Won"] && (bool)l1["Star1"]);
        Assert.False((bool)l1["Star2"] || (bool)l1["Star3"]);
        Assert.True((int)JObject.Parse((string)run.Pref("PlayerStatus_Player1_1.txt"))["NbCoins"] > 0);
    }

    [Fact]
    public void J9_ComboModeAStrokeRoundTheThreePointsProvesTheTriangleCountsTheGoalAndWins()
    {
        // L5 (chapter 2, level 2, Combo mode, goal: one triangle), for a player who has won up to L4: one stroke
        // A -> B -> C -> A over its starter points.
        PlayerRun run = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(1) + "wait 2\n" + TriangleStroke() + "key Escape\nwait 3\n", null,
            PlayerRun.Saved(1, 0, "L1", "L2", "L3", "L4"));
        Assert.True(run.Output.Contains("C2 : L5:LevelFinish"), run.Output);
        Assert.True((bool)JObject.Parse((string)run.Pref("Players/Player1/C2"))["LevelsStatus"][1]["Won"], run.Output);
    }

    [Fact]
    public void J9_ComboModeAStrokeWhoseCornersSnapToThreeAlignedPointsIsTakenWithoutAnException()
    {
        // L5 with a fourth starter point D, the middle of AB: one stroke from A, turning below D and at B, then up.
        string data = PlayerRun.DataCopy(), l5 = Path.Combine(data, "Resources", "LD", "Level", "L5.txt");
        File.WriteAllText(l5, File.ReadAllText(l5).Replace("\"m_LStartingElt\": [", "\"m_LStartingElt\": [\n   {\"m_Name\": \"EltPoint\", \"m_State\": \"Starter\", \"m_Pos\": {\"x\": 537, \"y\": 484}},"));
        PlayerRun run = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(1) + "wait 2\n" + Stroke(412, 284, 537, 220, 662, 284, 662, 420),
            new Dictionary<string, string> { { "STANDIN_DATA_PATH", data } }, PlayerRun.Saved(1, 0, "L1", "L2", "L3", "L4"));
        Assert.Contains("C2 : L5:Start", run.Output);
        Assert.DoesNotContain("Exception:", run.Output);
    }

    [Fact]
    public void J15_TappingTheBookOpensThePolydexAndTheFlipButtonTurnsAnEarnedBadgesCard()
    {
        // The shipped tutorial badge (L6's triangle) has no verso; the test's data gives L6 the square popup tutorial,
        // whose two Quad badges (square and its reciprocal) are earned as play starts after its 3 s caption.
        string data = PlayerRun.DataCopy();
        foreach (string file in new[] { "LD/Chapter/C3.txt", "LD/Level/L6.txt" })
        {
            string path = Path.Combine(data, "Resources", file);
            File.WriteAllText(path, File.ReadAllText(path).Replace("TutoDrawTriangle", "TutoPopupSquare"));
        }
        // The book (tap), two swipes to the right: Goal -> Power -> Quad, whose first badge's card shows; its flip button.
        PlayerRun run = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(0) + "wait 8\ntap BT_PolydexCollider\nwait 1\n"
            + "drag 300 400 700 400 1\nwait 1\ndrag 300 400 700 400 1\nwait 1\ntap FlipButton\nwait 1\n",
            new Dictionary<string, string> { { "STANDIN_DATA_PATH", data } }, PlayerRun.Saved(2, 0, "L1", "L2", "L3", "L4", "L5"));
        Assert.DoesNotContain("Exception:", run.Output);
        int open = run.Output.IndexOf("Key unknown : Polydex.Title"), recto = run.Output.IndexOf("Key unknown : Polydex.Square_Name");
        Assert.True(open > run.Output.IndexOf("scene ScPlayLevel") && recto > open, run.Output);
        Assert.True(run.Output.IndexOf("Key unknown : Polydex.Reciprocal_Square_Name") > recto, run.Output);
    }

    [Fact]
    public void J17_AChapterEndOpensThePartyGameWhoseRoundOpensTheNextChapterAndChapterSevensEndsTheGame()
    {
        // The chapter's last level (a triangle) won, Next shows once its character jumps; the map plays the round: creatures of
        // the left row (screen y 494) are grabbed and thrown right across the eye points, or chapter 7's boss, until the gauge
        // is empty.
        string throws = "";
        for (int i = 0; i < 80; i++) throws += "move " + (35 + 16 * (i % 5)) + " 494\ndown\ntap Potatoes(Clone)\ndrag " + (35 + 16 * (i % 5)) + " 494 677 494 0.55\nwait 0.3\n";
        string round = "wait 9\n" + TriangleStroke() + "wait 8\nclick 512 154\nwait 8\n" + throws + "wait 15\n";
        PlayerRun first = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(2) + round + PlayerRun.TapLevel(0), null, PlayerRun.Saved(0, 0, "L1", "L2"));
        Assert.DoesNotContain("Exception:", first.Output);
        int won = first.Output.IndexOf("C1 : L3:LevelFinish");
        Assert.True(won > 0 && first.Output.IndexOf("C2 : L4:Start") > first.Output.IndexOf("scene ScWorldMap", won), first.Output);
        Assert.Equal(1, (int)JObject.Parse((string)first.Pref("PlayerStatus_Player1_1.txt"))["m_LastChapterPlayed"]);
        PlayerRun last = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(1) + round + "wait 10\n", null,
            PlayerRun.Saved(6, 0, "L1", "L2", "L3", "L4", "L5", "L6", "L7", "L8", "L9", "L10", "L11", "L12", "L13", "L14"));
        Assert.DoesNotContain("Exception:", last.Output);
        Assert.True(last.Output.IndexOf("scene ScWorldMap", last.Output.IndexOf("scene ScVideoEnd")) > 0, last.Output);
        Assert.True((bool)JObject.Parse((string)last.Pref("PlayerStatus_Player1_1.txt"))["m_IsGameFinished"]);
    }

    [Fact]
    public void J14_TheTutorialLevelStartsItsTutorialAndBackIsBlockedWhileItCannotBeInterrupted()
    {
        // L2 (chapter 1, level 2) names TutoSegmentLine; its demonstration blocks the level for about 4 s after the
        // intro. Back (top left) pressed then would leave at once (the back popup's open handler) if it were active.
        PlayerRun run = PlayerRun.Start(PlayerRun.SavedToMap + PlayerRun.TapLevel(1) + "wait 2\nclick 32 714\nwait 2\n", null, PlayerRun.Saved(0, 0, "L1"));
        int tuto = run.Output.IndexOf("Inst.Stop");
        Assert.True(tuto > run.Output.IndexOf("scene ScPlayLevel"), run.Output);
        Assert.DoesNotContain("scene ScWorldMap", run.Output.Substring(tuto));
    }

    [Fact]
    public void J11_EachPopupAnswersForItselfNoKeepsTheLevelReplayYesRestartsEscapeClosesBackAndBackYesLeaves()
    {
        // A move at C; Replay (top right) -> no; Back (top left) -> no; the target wins; Replay -> yes;
        // Back -> Escape closes it; Back -> yes leaves.
        const string no = "wait 0.5\ntap PopupNegativ\nwait 1\n", yes = "wait 0.5\ntap PopupPositiv\nwait 3\n";
        PlayerRun run = PlayerRun.Start(ToL1 + "click 700 484\nwait 0.5\nclick 992 728\n" + no + "click 32 714\n" + no + Target
            + "click 992 728\n" + yes + "click 32 714\nwait 0.5\nkey Escape\nwait 0.5\nclick 32 714\n" + yes);
        Assert.DoesNotContain("Exception:", run.Output);
        Assert.DoesNotContain("no such object", run.Output);
        // Neither no restarted nor left: the win counts both moves, so star 2 is not earned.
        int finish = run.Output.IndexOf("L1:LevelFinish");
        Assert.True(finish > 0 && run.Output.IndexOf("L1:Reset") > finish, run.Output);
        Assert.False((bool)L1Status(run)["Star2"]);
        int again = run.Output.IndexOf("scene ScPlayLevel", finish);
        int quit = run.Output.IndexOf("L1:Quit");
        Assert.True(again > finish && quit > again && run.Output.IndexOf("scene ScWorldMap", quit) > quit, run.Output);
    }

    [Fact]
    public void J12_UndoTakesBackAMoveSoTheWinKeepsAllStars()
    {
        // A point at C (one move), Undo (bottom right) takes it back, then the target: one move in all.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 700 484\nwait 0.5\nclick 810 711\nwait 0.5\n" + Target + "key Escape\nwait 3\n");
        Assert.Contains("L1:LevelFinish", run.Output);
        Assert.True((bool)L1Status(run)["Star2"] && (bool)L1Status(run)["Star3"], run.Output);
    }

    [Fact]
    public void J13_HelpButtonOpensThePopupNextRuleCountsAHelpAndSupportOpensTheFaqBehindTheAgeGate()
    {
        // Help (top centre) -> next rule (opens the Polydex at the rule; Escape closes it); Help again -> support ->
        // the age gate (the placeholder that PopUpBtHelpSupport's field m_AgeGate gets) held 3.5 s -> the FAQ.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 512 729\nwait 0.5\ntap PopUpBtHelpNR\nwait 1\nkey Escape\nwait 0.5\n"
            + "click 512 729\nwait 0.5\ntap PopUpBtHelpSupport\nwait 0.5\ntap m_AgeGate 3.5\nwait 1\n");
        Assert.Contains("L1:Help", run.Output);
        Assert.Contains("OpenURL http://support.example/about/faq", run.Output);
    }
}

public class PlayRuleTests
{
    // Elements build their skins, which read the chapter and the console managers of the running game.
    internal static void Managers()
    {
        if (ChapterMgr.m_Inst == null) new UnityEngine.GameObject("Managers", typeof(ChapterMgr), typeof(DebugConsoleMgr));
    }

    class Graph : EltGraphMgr
    {
        public Graph() : base(false) { }
        public void Put(EltBase elt) { m_LElt.Add(elt); }
    }

    [Fact]
    public void SnapPointTakesTheNearestPointStrictlyWithinTheDistanceAndSkipsTargetsUnlessAllAreAccepted()
    {
        Managers();
        Graph graph = new Graph();
        EltPoint target = new EltPoint(new UnityEngine.Vector2(100, 100), EltBase.State.Target);
        EltPoint near = new EltPoint(new UnityEngine.Vector2(130, 100));
        EltPoint far = new EltPoint(new UnityEngine.Vector2(170, 100));
        graph.Put(far);
        graph.Put(near);
        graph.Put(target);
        LvInst inst = (LvInst)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LvInst));
        inst.m_ELtGraphMgr = graph;
        SnapMgr snap = new SnapMgr(inst);
        UnityEngine.Vector2 at = new UnityEngine.Vector2(100, 100);
        Assert.Same(near, snap.GetSnapPoint(at, SnapMgr.m_Dst, SnapMgr.AcceptSnap.NoTarget));
        Assert.Same(target, snap.GetSnapPoint(at, SnapMgr.m_Dst, SnapMgr.AcceptSnap.All));
        Assert.Null(snap.GetSnapPoint(at, 30f, SnapMgr.AcceptSnap.NoTarget));
        Assert.Same(far, snap.GetSnapPoint(new UnityEngine.Vector2(200, 100), SnapMgr.m_Dst, SnapMgr.AcceptSnap.NoTarget));
    }

    [Fact]
    public void ATargetSegmentOnACargoLineIsCompletedByALineOrSegmentCoveringItButNotByAShorterOrDistantOne()
    {
        Managers();
        UnityEngine.Vector2 a = new UnityEngine.Vector2(412, 284), b = new UnityEngine.Vector2(612, 484), mid = new UnityEngine.Vector2(512, 384);
        foreach (EltLineBase drawn in new EltLineBase[] { new EltLine(mid, b), new EltLineSegment(a, b), new EltLineHalf(a, mid) })
        {
            EltCargoLine cargo = new EltCargoLine(a, b);
            EltLineSegment target = new EltLineSegment(a, b, EltBase.State.Target);
            Assert.True(cargo.AddElt(target));
            Assert.True(cargo.TestTargetOnNewElt(drawn), drawn.GetType().Name);
            Assert.Equal(EltBase.State.TargetComplete, target.GetState());
        }
        foreach (EltLineBase drawn in new EltLineBase[] { new EltLineSegment(a, mid), new EltLine(a, new UnityEngine.Vector2(612, 284)), new EltLine(a, b, EltBase.State.Target) })
        {
            EltCargoLine cargo = new EltCargoLine(a, b);
            cargo.AddElt(new EltLineSegment(a, b, EltBase.State.Target));
            Assert.False(cargo.TestTargetOnNewElt(drawn), drawn.GetType().Name);
        }
    }

    [Fact]
    public void LengthAndAngleGoalsAreWonOnlyByTheirExactValueAndTheGameIsWonWhenNoGoalIsOpen()
    {
        Managers();
        CbGoalMgr goals = new CbGoalMgr();
        goals.m_LCbGoal.Add(new CbGoalMgr.CbGoal(new CbGoalMgr.CbDescriptor(CbGoalMgr.CbType.Length, 3)));
        goals.m_LCbGoal.Add(new CbGoalMgr.CbGoal(new CbGoalMgr.CbDescriptor(CbGoalMgr.CbType.Angle, 2, 1)));
        Assert.False(goals.AreGoalEltNComplete("EltLength", 2, -1));
        Assert.False(goals.AreGoalEltNComplete("EltAngle60", 2, 0));
        Assert.False(goals.GameIsWon());
        Assert.True(goals.AreGoalEltNComplete("EltLength", 3, -1));
        Assert.True(goals.IsGoalTypePresent("EltAngleRight"));
        Assert.True(goals.AreGoalEltNComplete("EltAngle60", 2, 1));
        Assert.True(goals.GameIsWon());
        Assert.Equal(CbGoalMgr.CbType.Tri, CbGoalMgr.CbTypeFromEltName("EltShapeTriBase"));
    }

    [Fact]
    public void FourRightAnglesAtOneCrossingOfTwoLinesMakeNoRectangleOrSquare()
    {
        // Four right angles at the two opposite corners of one crossing pass the bisector test but leave two distinct corners.
        Managers();
        List<CbInputMgr.CbNode> nodes = new List<CbInputMgr.CbNode>();
        for (int i = 0; i < 4; i++)
            nodes.Add(new CbInputMgr.CbNode { m_Elt = i % 2 == 0
                ? new EltAngleRight(new UnityEngine.Vector2(100, 100), new UnityEngine.Vector2(1, 0), new UnityEngine.Vector2(0, 1), EltBase.State.Constructed)
                : new EltAngleRight(new UnityEngine.Vector2(200, 200), new UnityEngine.Vector2(-1, 0), new UnityEngine.Vector2(0, -1), EltBase.State.Constructed) });
        foreach (CbDefShape def in new CbDefShape[] { new CbDefRectangleFromAngle(), new CbDefSquareFromAngle() })
        {
            Assert.Equal(CbDefBase.CbState.Finished, def.TestInput(nodes));
            def.ApplyEffect(nodes);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task ALineThroughAPointOffScreenAndPointingAwayFromItStillGivesItsOnScreenPoints()
    {
        UnityEngine.Rect r = ScreenMgr.ScreenReal;
        var t = System.Threading.Tasks.Task.Run(() => EltLine.GetPntShapeLL(new UnityEngine.Vector2(r.xMax + 100, r.center.y), new UnityEngine.Vector2(r.xMax + 200, r.center.y)));
        Assert.True(await System.Threading.Tasks.Task.WhenAny(t, System.Threading.Tasks.Task.Delay(5000)) == t, "no end within 5 s");
        Assert.Contains(await t, p => r.Contains(p));
    }

    [Fact]
    public void ASegmentFromOffThePathOfACargoLineCoversNoneOfItsSubSegments()
    {
        Managers();
        EltCargoLine cargo = new EltCargoLine(new UnityEngine.Vector2(100, 100), new UnityEngine.Vector2(300, 100));
        cargo.AddElt(new EltPoint(new UnityEngine.Vector2(100, 100), EltBase.State.Constructed));
        cargo.AddElt(new EltPoint(new UnityEngine.Vector2(300, 100), EltBase.State.Constructed));
        Assert.Empty(cargo.GetLSubSegFromSeg(new EltLineSegment(new UnityEngine.Vector2(150, 100), new UnityEngine.Vector2(300, 100), EltBase.State.Constructed)));
    }

    [Fact]
    public void TheReciprocalDiamondRuleFindsTheReciprocalDiamondBadge()
    {
        Assert.Equal("Polydex.Reciprocal_Diam_Length_Name", TutoBk.GetBadgeFromRuleName("Reciprocal_EltShapeQuadDiamond").m_Name);
    }

    [Fact]
    public void AQuadsDefaultUvsGoRoundTheTextureAsItsPointsGoRoundTheOutline()
    {
        List<UnityEngine.Vector3> square = new List<UnityEngine.Vector3> { new UnityEngine.Vector3(0, 0, 0), new UnityEngine.Vector3(1, 0, 0), new UnityEngine.Vector3(1, 1, 0), new UnityEngine.Vector3(0, 1, 0) };
        UnityEngine.Mesh mesh = PolyMeshUtil.CreateMesh(square).GetComponent<UnityEngine.MeshFilter>().mesh;
        Assert.Equal(square.ConvertAll(p => new UnityEngine.Vector2(p.x, p.y)), mesh.uv);
    }

    [Fact]
    public void RedoStepsThroughEveryStateOfALoadedHistory()
    {
        // A loaded history of four states, two steps back from its last: Redo twice.
        LvInst inst = (LvInst)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LvInst));
        inst.m_ELtGraphMgr = new Graph();
        inst.m_Wallet = new CoinsWallet();
        LvInst old = LvInst.m_Inst;
        try
        {
            LvInst.m_Inst = inst;
            UndoMgr undo = inst.m_UndoMgr = new UndoMgr(inst);
            undo.LoadHistory(new List<List<EltBase>> { new List<EltBase>(), new List<EltBase>(), new List<EltBase>(), new List<EltBase>() });
            undo.m_CurrentIndex = 1;
            undo.Redo();
            undo.Redo();
            Assert.Equal(3, undo.m_CurrentIndex);
        }
        finally
        {
            LvInst.m_Inst = old;
        }
    }
}
