using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class WorldMapJobTests
{
    // Editor build; the debug console (left, right, left, right, centre, centre) toggles `prod`, which shows
    // Intro's developer buttons; "Proof Normal" opens ScMenuChapter on book 1; the first chapter opens ScMenuLevel.
    const string ToLevelMenu = "wait 1\nclick 50 384\nclick 970 384\nclick 50 384\nclick 970 384\nclick 512 384\nclick 512 384\n"
        + "click 600 25\ntype prod\nclick 949 25\nwait 1\nclick 150 298\nwait 3\nclick 512 576\nwait 3\n";
    const string LevelL1 = "click 200 518\n", LevelL2 = "click 261 518\n";
    static readonly Dictionary<string, string> Editor = new Dictionary<string, string> { { "STANDIN_EDITOR", "1" } };

    const string Winner = "wait 3\nkey Z\nclick 600 25\ntype \b\b\b\bwinner\nclick 949 25\nwait 6\n";

    [Fact]
    public void J7_ANewPlayerSkipsTheCinematicSwipesBetweenChaptersAndTapsALevel()
    {
        // Chapter 1: L1 open, L2 (coin-locked) closed. A quick drag down the screen goes up to chapter 2, where the
        // pointer at L1's place is nearest L2's button (the markers climb), so the tap there is refused.
        PlayerRun swiped = PlayerRun.Start(PlayerRun.NewPlayerToMap + "drag 512 600 512 200 0.3\nwait 3\n" + PlayerRun.TapLevel(0));
        Assert.Equal(2, swiped.Output.Split('\n').Count(l => l == "scene ScWorldMap"));
        Assert.DoesNotContain("scene ScPlayLevel", swiped.Output);
        // Closed L2 refuses; down to chapter 2 and back up; L1 plays.
        PlayerRun run = PlayerRun.Start(PlayerRun.NewPlayerToMap + PlayerRun.TapLevel(1) + "drag 512 600 512 200 0.3\nwait 3\ndrag 512 200 512 600 0.3\nwait 3\n" + PlayerRun.TapLevel(0));
        Assert.DoesNotContain("Exception:", run.Output);
        Assert.Single(run.Output.Split('\n'), l => l == "scene ScPlayLevel");
        Assert.Contains("Level:B1 : C1 : L1:Start", run.Output);
    }

    [Fact]
    public void J19_TheMapsOptionButtonOpensTheOptionsAndBackReturnsToTheMap()
    {
        PlayerRun run = PlayerRun.Start(PlayerRun.SavedToMap + "tap BT_Option\nwait 2\nkey Escape\nwait 2\n", null, PlayerRun.Saved(0, 0, "L1"));
        Assert.DoesNotContain("Exception:", run.Output);
        int map = run.Output.IndexOf("scene ScWorldMap"), options = run.Output.IndexOf("scene ScOption");
        Assert.True(map > 0 && options > map && run.Output.IndexOf("scene ScWorldMap", options) > options, run.Output);
    }

    [Fact]
    public void J10_AWonLevelIsSavedWithStarsAndNextGoesToTheMenuBeforeACoinLockedLevel()
    {
        // L1 won through the console's `winner` (Z opens it in a non-prod build); Next (PlayNext) then meets coin-locked L2.
        PlayerRun run = PlayerRun.Start(PlayerRun.NonProd + PlayerRun.NewPlayerToMap + PlayerRun.TapLevel(0) + Winner + "click 512 154\nwait 4\n");
        Assert.Contains("LevelFinish", run.Output);
        Assert.True(run.Output.LastIndexOf("scene ScMenuLevel") > run.Output.IndexOf("scene ScPlayLevel"), run.Output);
        var l1 = JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][0];
        Assert.True((bool)l1["Won"] && (bool)l1["Star1"]);
    }

    [Fact]
    public void J16_ACoinLockedLevelIsBoughtWithCoinsThenPlayed()
    {
        // A player with 3 coins who has won L1 wins it again (no coins a second time); Next leads to the level menu,
        // where coin-locked L2 is tapped: bought for its 1 coin, then played.
        PlayerRun run = PlayerRun.Start(PlayerRun.NonProd + PlayerRun.SavedToMap + PlayerRun.TapLevel(0) + Winner + "click 512 154\nwait 4\n" + LevelL2 + "wait 1\n" + LevelL2 + "wait 3\n",
            null, PlayerRun.Saved(0, 3, "L1"));
        Assert.Contains("Log: level locked", run.Output);
        Assert.Contains("Level:B1 : C1 : L2:Start", run.Output);
        Assert.Equal(2, (int)JObject.Parse((string)run.Pref("PlayerStatus_Player1_1.txt"))["NbCoins"]);
        var l2 = JObject.Parse((string)run.Pref("Players/Player1/C1"))["LevelsStatus"][1];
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

    [Fact]
    public void LoadingAnotherBookMakesItsFirstChapterTheCurrentOne()
    {
        PlayRuleTests.Managers();
        ChapterMgr books = ChapterMgr.m_Inst;
        books.gameObject.SendMessage("Start");
        books.LoadBook(2);
        Assert.Equal("B2", books.m_CurrentBook.m_BookName);
        Assert.Equal(books.m_CurrentBook.m_LChapPtoNames[0], books.m_CurrentChapter.m_ChapterName);
    }
}
