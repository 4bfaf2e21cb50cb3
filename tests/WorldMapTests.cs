using System.Collections.Generic;
using System.IO;
using Xunit;

public class WorldMapJobTests
{
    // Editor build; the debug console (left, right, left, right, centre, centre) toggles `prod`, which shows
    // Intro's developer buttons; "Proof Normal" opens ScMenuChapter on book 1; the first chapter opens ScMenuLevel.
    const string ToLevelMenu = "wait 1\nclick 50 384\nclick 970 384\nclick 50 384\nclick 970 384\nclick 512 384\nclick 512 384\n"
        + "click 600 25\ntype prod\nclick 949 25\nwait 1\nclick 150 298\nwait 3\nclick 512 576\nwait 3\n";
    const string LevelL1 = "click 200 518\n", LevelL2 = "click 261 518\n";
    static readonly Dictionary<string, string> Editor = new Dictionary<string, string> { { "STANDIN_EDITOR", "1" } };

    static string Seeded(int coins)
    {
        string path = PlayerRun.NewFolder();
        File.WriteAllText(Path.Combine(path, "PlayerPrefs.txt"),
            "{\"Slot0\":\"Player1\",\"SlotTexNum0\":1,\"PlayerStatus_Player1_1.txt\":\"{\\\"NbCoins\\\":" + coins + "}\"}");
        return path;
    }

    [Fact]
    public void J7_PlayWithANewPlayerGoesThroughProfileToTheWorldMap()
    {
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_Play\nwait 3\ntap BT_OKProfil\nwait 3\n");
        int profile = run.Output.IndexOf("scene ScProfile");
        Assert.True(profile > 0 && run.Output.IndexOf("scene ScWorldMap") > profile, run.Output);
        Assert.DoesNotContain("at ScWorldMap.ScStart", run.Output);
        Assert.NotNull(run.Pref("Players/Player1"));
    }

    [Fact]
    public void J10_AWonLevelIsSavedWithStarsAndNextGoesToTheMenuBeforeACoinLockedLevel()
    {
        // Won through the console's `winner` (Z opens it in a non-prod build); Next (PlayNext) then meets coin-locked L2.
        PlayerRun run = PlayerRun.Start(ToLevelMenu + LevelL1 + "wait 3\nkey Z\nclick 600 25\ntype \b\b\b\bwinner\nclick 949 25\nwait 6\nclick 512 154\nwait 4\n", Editor);
        Assert.Contains("LevelFinish", run.Output);
        Assert.True(run.Output.LastIndexOf("scene ScMenuLevel") > run.Output.IndexOf("scene ScPlayLevel"), run.Output);
        var l1 = Newtonsoft.Json.Linq.JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][0];
        Assert.True((bool)l1["Won"] && (bool)l1["Star1"]);
    }

    [Fact]
    public void J16_ACoinLockedLevelIsBoughtWithCoinsThenPlayed()
    {
        PlayerRun run = PlayerRun.Start(ToLevelMenu + LevelL2 + "wait 1\n" + LevelL2 + "wait 3\n", Editor, Seeded(3));
        Assert.Contains("Log: level locked", run.Output);
        Assert.Contains("scene ScPlayLevel", run.Output);
        Assert.Equal(2, (int)Newtonsoft.Json.Linq.JObject.Parse((string)run.Pref("PlayerStatus_Player1_1.txt"))["NbCoins"]);
        var l2 = Newtonsoft.Json.Linq.JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][1];
        Assert.Equal("L2", (string)l2["ID"]);
        Assert.False((bool)l2["Locked"]);
    }

    [Fact]
    public void J18_ChapterAndLevelMenusLeadToTheLevelAndRefuseALockedOneWithoutCoins()
    {
        PlayerRun run = PlayerRun.Start(ToLevelMenu + LevelL2 + "wait 2\n" + LevelL1 + "wait 3\n", Editor);
        int chapter = run.Output.IndexOf("scene ScMenuChapter"), level = run.Output.IndexOf("scene ScMenuLevel");
        int locked = run.Output.IndexOf("Log: level locked"), play = run.Output.IndexOf("scene ScPlayLevel");
        Assert.True(chapter > 0 && level > chapter && locked > level && play > locked, run.Output);
    }
}

public class WorldMapRuleTests
{
    [Fact]
    public void CoinPriceLocksALevelAndTheSavedLockSurvivesReload()
    {
        LevelStatus free = new LevelStatus { CoinsPrice = 0 }, priced = new LevelStatus { CoinsPrice = 5 };
        Assert.False(free.m_IsLocked);
        Assert.True(priced.m_IsLocked);
        priced.m_IsLocked = false;
        LevelStatus reloaded = new LevelStatus().Deserialize((Dictionary<string, object>)MiniJSON.Json.Deserialize(priced.Serialize()));
        Assert.False(reloaded.m_IsLocked);
        Assert.Equal(5, reloaded.CoinsPrice);
    }
}
