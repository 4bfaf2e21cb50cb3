using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The designer and developer tools, reached from Intro in the engine's editor once the console's `prod` has made the build non-prod.</summary>
public class ToolsJobTests
{
    static PlayerRun Run(string script, string data, string persistentPath = null)
    {
        return PlayerRun.Start(PlayerRun.NonProd + script, new Dictionary<string, string> { { "STANDIN_EDITOR", "1" }, { "STANDIN_DATA_PATH", data } }, persistentPath);
    }

    static JObject Json(string data, string path) { return JObject.Parse(File.ReadAllText(Path.Combine(data, "Resources", path))); }

    [Fact]
    public void J25_LevelEditorDrawsTestsSavesAndLoadsALevel()
    {
        string data = PlayerRun.DataCopy();
        // ScEditor; mode button to Draw; two points and a segment; Menu > Action > AllStarter; Info: difficulty 3,
        // input mode Combo, add a goal; Rules: Circle on, theorem OppAngles on; Test Level, Edit Level; save as T1; load T1; save it again as T2.
        PlayerRun run = Run("click 150 478\nwait 2\nclick 949 155\nwait 0.6\nclick 949 155\nwait 0.6\n"
            + "click 400 300\nwait 0.6\nclick 600 500\nwait 0.6\ndrag 400 300 600 500 0.5\nwait 0.6\n"
            + "click 65 461\nwait 0.6\nclick 65 401\nwait 0.6\nclick 455 401\nwait 0.6\n"
            + "click 65 431\nwait 0.6\nclick 461 439\ntype 3\nclick 461 319\nwait 0.6\nclick 984 232\nwait 0.6\n"
            + "click 323 730\nwait 0.6\nclick 323 550\nwait 0.6\nclick 863 730\nwait 0.6\nclick 863 610\nwait 0.6\nclick 949 115\nwait 1\nclick 949 115\nwait 1\n"
            + "click 561 31\ntype \b\b\b\b\b\bT1\nclick 410 31\nwait 0.6\n"
            + "click 512 61\ntype \b\b\b\b\b\bT1\nclick 410 61\nwait 2\n"
            + "click 561 31\ntype \b\b\b\bT2\nclick 410 31\nwait 0.6\n", data);
        Assert.Equal(2, run.Output.Split('\n').Count(l => l == "scene ScEditor"));
        JObject saved = Json(data, "LD/Level/T2.txt");
        Assert.Equal(3, (int)saved["m_Difficulty"]);
        Assert.Equal("Combo", (string)saved["m_StartInputMode"]);
        Assert.Single(saved["m_LGoalDesc"]);
        Assert.Equal(new[] { "Circle" }, saved["m_LActiveTool"].Select(t => (string)t));
        Assert.Equal(new[] { "OppAngles" }, saved["m_LActiveTheorem"].Select(t => (string)t));
        Assert.Equal(new[] { "EltPoint", "EltPoint", "EltCargoLine" }, saved["m_LStartingElt"].Select(e => (string)e["m_Name"]));
        Assert.Equal(JObject.Parse(File.ReadAllText(Path.Combine(data, "Resources/LD/Level/T1.txt")))["m_LStartingElt"].ToString(), saved["m_LStartingElt"].ToString());
    }

    [Fact]
    public void J25_LevelEditorOpensWhileItRains()
    {
        // The world map's skipped cinematic brings 8 s of rain; Escape back to Intro and ScEditor while it still rains.
        PlayerRun run = Run(PlayerRun.NewPlayerToMap + "key Escape\nwait 2\nclick 150 478\nwait 3\n", PlayerRun.DataCopy());
        Assert.Contains("scene ScEditor", run.Output);
        Assert.DoesNotContain("Exception:", run.Output);
    }

    [Fact]
    public void J26_ChapterEditorCreatesAChapterAndAddsItToABook()
    {
        string data = PlayerRun.DataCopy();
        // ScChapterEdition; Chapters tab: NewChap "Ch9"; Books tab: B0, its chapter list, add "Ch9", Apply; B1, Delete; BACK.
        PlayerRun run = Run("click 150 418\nwait 1\nclick 440 714\nwait 0.5\nclick 102 384\nwait 0.5\nclick 102 359\ntype \b\b\b\b\bCh9\nclick 102 334\nwait 0.5\n"
            + "click 220 714\nwait 0.5\nclick 432 576\nwait 0.5\nclick 410 346\nwait 0.5\nclick 410 146\nwait 0.5\n"
            + "click 560 146\ntype \b\b\b\b\b\b\b\bCh9\nclick 710 146\nwait 0.5\nclick 768 115\nwait 0.5\n"
            + "click 592 576\nwait 0.5\nclick 666 422\nwait 0.5\nclick 40 728\nwait 1\n", data);
        Assert.Contains("scene ScChapterEdition\nscene Init", run.Output);
        Assert.Equal("Ch9", (string)Json(data, "LD/Chapter/Ch9.txt")["Name"]);
        Assert.Equal("Ch9", (string)Json(data, "LD/Book/B0.txt")["m_LChapPtoNames"].Last);
        Assert.False(File.Exists(Path.Combine(data, "Resources/LD/Book/B1.txt")));
    }

    [Fact]
    public void J28_DebugConsoleRunsItsCommands()
    {
        // prod (by the taps), then by Z: AndroidStore, openc 3, allopen; in a level (the screenshot tool's): winner; then help.
        string Z(string previous, string command) { return "key Z\nclick 668 25\ntype " + new string('\b', previous.Length) + command + "\nclick 949 25\n"; }
        PlayerRun run = Run(Z("prod", "AndroidStore") + Z("AndroidStore", "openc 3") + Z("openc 3", "allopen")
            + "click 150 178\nwait 1.5\n" + Z("allopen", "winner") + "wait 0.5\n" + Z("winner", "help"), PlayerRun.DataCopy());
        Assert.DoesNotContain("invalid command", run.Output);
        Assert.Contains("Log: AndroidStore is now: ", run.Output);
        Assert.Contains("Log: GA Design Level:B1 : C1 : L1:LevelFinish", run.Output);
        Assert.Contains("Log: Command : openc", run.Output);
    }

    [Fact]
    public void J29_ScreenShotBatchCapturesEveryLevelOfBooks1And2()
    {
        string data = PlayerRun.DataCopy();
        PlayerRun run = Run("click 150 178\nwait 95\n", data);
        for (int book = 1; book <= 2; book++)
        {
            int level = 0;
            JToken chapters = Json(data, "LD/Book/B" + book + ".txt")["m_LChapPtoNames"];
            for (int chap = 0; chap < chapters.Count(); chap++)
                foreach (JToken id in Json(data, "LD/Chapter/" + chapters[chap] + ".txt")["m_LLvlID"])
                    Assert.Contains("CaptureScreenshot Data/Book" + book + "/Chap" + chap + "/Lv" + (++level).ToString("00") + "_" + id + ".png\n", run.Output);
        }
    }

    [Fact]
    public void J30_TestScreenDeletesAFolderAndGoesBackToInit()
    {
        string persistent = PlayerRun.NewFolder();
        Directory.CreateDirectory(Path.Combine(persistent, "OldSave"));
        File.WriteAllText(Path.Combine(persistent, "OldSave", "a.txt"), "x");
        // ScTest; the folder OldSave; Del; ScInit.
        PlayerRun run = Run("click 150 538\nwait 1\nclick 150 598\nwait 0.3\nclick 350 718\nwait 0.3\nclick 450 718\nwait 1\n", PlayerRun.DataCopy(), persistent);
        Assert.Contains("scene ScTest\nLog: 1\nscene Init", run.Output);
        Assert.Contains("scene Intro", run.Output.Substring(run.Output.IndexOf("scene ScTest")));
        Assert.False(Directory.Exists(Path.Combine(persistent, "OldSave")));
    }

    [Fact]
    public void J30_TestScreensUpStopsAtTheFilesystemRoot()
    {
        // ScTest; Up eight times, past the root from the prefs folder.
        PlayerRun run = Run("click 150 538\nwait 1\n" + string.Concat(Enumerable.Repeat("click 250 718\nwait 0.2\n", 8)), PlayerRun.DataCopy());
        Assert.Contains("scene ScTest", run.Output);
        Assert.DoesNotContain("Exception:", run.Output);
    }
}
