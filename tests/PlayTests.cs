using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

public class PlayJobTests
{
    // Editor build; the debug console (left, right, left, right, centre, centre) toggles `prod`, which shows Intro's
    // developer buttons; "Proof Normal" -> ScMenuChapter -> first chapter -> ScMenuLevel -> L1 (a Rule level: points
    // A (412,284) and B (612,484) in level coordinates, target segment AB; tools Point, Segment, HalfLine, Line, Circle).
    const string ToL1 = "wait 1\nclick 50 384\nclick 970 384\nclick 50 384\nclick 970 384\nclick 512 384\nclick 512 384\n"
        + "click 600 25\ntype prod\nclick 949 25\nwait 1\nclick 150 298\nwait 3\nclick 512 576\nwait 3\nclick 200 518\nwait 3\n";
    // Screen (origin bottom-left): A = 412 484, B = 612 284; a free spot C = 700 484.
    const string Target = "drag 412 484 612 284 1\nwait 4\n";
    static readonly Dictionary<string, string> Editor = new Dictionary<string, string> { { "STANDIN_EDITOR", "1" } };

    static JToken L1Status(PlayerRun run)
    {
        return JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][0];
    }

    [Fact]
    public void J8_RuleModeTapPlacesAPointDragsDrawLinesAndTheTargetSegmentWinsTheLevel()
    {
        // Tap a point at C, drag from A through C and beyond, then the target A-B; Escape leaves and saves.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 700 484\nwait 0.5\ndrag 412 484 850 484 1\nwait 1\n" + Target + "key Escape\nwait 3\n", Editor);
        Assert.Contains("L1:LevelFinish", run.Output);
        JToken l1 = L1Status(run);
        // Three moves are more than the level's minimum of one: the third star is not earned.
        Assert.True((bool)l1["Won"] && (bool)l1["Star1"]);
        Assert.False((bool)l1["Star3"]);
        Assert.True((int)JObject.Parse((string)run.Pref("PlayerStatus_Player1_1.txt"))["NbCoins"] > 0);
    }

    [Fact]
    public void J11_ReplayYesRestartsTheLevelAndEscapeClosesTheBackPopupThenLeaves()
    {
        // Replay (top right) -> popup -> yes; Back (top left) -> popup; Escape closes it; Escape leaves.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 992 728\nwait 0.5\ntap PopupPositiv\nwait 3\nclick 32 714\nwait 0.5\nkey Escape\nwait 0.5\nkey Escape\nwait 3\n", Editor);
        int reset = run.Output.IndexOf("L1:Reset");
        int again = run.Output.IndexOf("scene ScPlayLevel", reset + 1);
        Assert.True(reset > 0 && again > reset, run.Output);
        Assert.True(run.Output.IndexOf("scene ScMenuLevel", again) > again, run.Output);
    }

    [Fact]
    public void J12_UndoTakesBackAMoveSoTheWinKeepsAllStars()
    {
        // A point at C (one move), Undo (bottom right) takes it back, then the target: one move in all.
        PlayerRun run = PlayerRun.Start(ToL1 + "click 700 484\nwait 0.5\nclick 810 711\nwait 0.5\n" + Target + "key Escape\nwait 3\n", Editor);
        Assert.Contains("L1:LevelFinish", run.Output);
        Assert.True((bool)L1Status(run)["Star3"], run.Output);
    }

    [Fact]
    public void J13_HelpButtonOpensThePopupAndNextRuleCountsAHelp()
    {
        PlayerRun run = PlayerRun.Start(ToL1 + "click 512 729\nwait 0.5\ntap PopUpBtHelpNR\nwait 1\n", Editor);
        Assert.Contains("L1:Help", run.Output);
    }
}
