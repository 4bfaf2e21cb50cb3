/*
 * Unit tests that call game and library code directly, without running the game: a translation
 * parser, easing curves, zoom conversions, line intersections, the element factory, value buttons,
 * MiniJSON with level status, and prefs saved to disk. Several tests set process-wide state (the
 * GUIUtil zoom fields, the persistent-path environment variable, the ChapterMgr instance) and put
 * it back in finally blocks, so these tests and those in other classes must not run at the same
 * time.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TranslationTests
{
    [Fact]
    public void ParserSplitsAtFirstEqualsSkipsCommentsAndKeepsFirstDuplicate()
    {
        // The comment lines and the blank line are skipped, "a=b=c" splits at its first '=' into
        // key a and value "b=c", the escaped \n in "x\\ny" becomes a real newline, the second a is
        // ignored, and "noequals" is dropped, which leaves 2 entries.
        Dictionary<string, string> t = TranslationParser.parse("# c\n// c\n\na=b=c\nnl=x\\ny\na=second\nnoequals\n");
        Assert.Equal("b=c", t["a"]);
        Assert.Equal("x\ny", t["nl"]);
        Assert.Equal(2, t.Count);
    }
}

public class OwnClassTests
{
    [Fact]
    public void EveryEasingStartsAtBeginAndEndsAtBeginPlusChange()
    {
        foreach (InterpolateFct.Equations e in System.Enum.GetValues(typeof(InterpolateFct.Equations)))
        {
            // With begin 3, change 5 and duration 2, every curve must give 3 at time 0 and 3 + 5 =
            // 8 at time 2, checked to 3 decimal places.
            Assert.Equal(3f, InterpolateFct.Interpol(e, 0f, 3f, 5f, 2f), 3);
            Assert.Equal(8f, InterpolateFct.Interpol(e, 2f, 3f, 5f, 2f), 3);
        }
        // Linear at half the duration gives 3 + 5 × 1/2 = 5.5.
        Assert.Equal(5.5f, InterpolateFct.Interpol(InterpolateFct.Equations.Linear, 1f, 3f, 5f, 2f), 3);
    }

    [Fact]
    public void ScreenToRealRoundTripsAtZoomTwo()
    {
        float zoom = GUIUtil.m_ZoomFactor;
        UnityEngine.Vector2 pos = GUIUtil.m_ZoomPos;
        // The zoom factor and position are statics read by other code, so the saved values are put
        // back even when an assert fails.
        try
        {
            GUIUtil.m_ZoomFactor = 2f;
            GUIUtil.m_ZoomPos = new UnityEngine.Vector2(300f, 200f);
            UnityEngine.Vector2 screen = new UnityEngine.Vector2(100f, 650f);
            UnityEngine.Vector2 back = GUIUtil.AdaptRealToScreen(GUIUtil.AdaptScreenToReal(screen));
            Assert.Equal(screen.x, back.x, 3);
            Assert.Equal(screen.y, back.y, 3);
            // The zoom position itself must map to screen point (512, 384), whatever the factor.
            UnityEngine.Vector2 centre = GUIUtil.AdaptRealToScreen(GUIUtil.m_ZoomPos);
            Assert.Equal(512f, centre.x, 3);
            Assert.Equal(384f, centre.y, 3);
        }
        finally
        {
            GUIUtil.m_ZoomFactor = zoom;
            GUIUtil.m_ZoomPos = pos;
        }
    }

    [Fact]
    public void IntersectionsReportEndpointsAndLeaveParallelsUntouched()
    {
        UnityEngine.Vector2 inter = new UnityEngine.Vector2(-1f, -1f);
        // Segments that only touch at (2, 0), the end of one and the start of the other, still
        // count as crossing, and that point is written back.
        Assert.True(EltFunc.IntersectSegmentSegment(ref inter, new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(2, 0), new UnityEngine.Vector2(2, 0), new UnityEngine.Vector2(3, 5)));
        Assert.Equal(new UnityEngine.Vector2(2, 0), inter);
        inter = new UnityEngine.Vector2(-1f, -1f);
        // Parallel lines y = 0 and y = 1 return false and leave the sentinel (-1, -1) untouched.
        Assert.False(EltFunc.IntersectLineLine(ref inter, new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(1, 0), new UnityEngine.Vector2(0, 1), new UnityEngine.Vector2(1, 1)));
        Assert.Equal(new UnityEngine.Vector2(-1f, -1f), inter);
        // The lines would meet at (2, 0), but that point lies beyond the first segment's end at
        // (1, 0), so this returns false.
        Assert.False(EltFunc.IntersectSegmentSegment(ref inter, new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(1, 0), new UnityEngine.Vector2(2, -1), new UnityEngine.Vector2(2, 1)));
    }

    [Fact]
    public void EltFactoryBuildsTheClassNamedInALevelsElement()
    {
        // Elements build their skins, which read the chapter and the console managers of the running game.
        if (ChapterMgr.m_Inst == null) new UnityEngine.GameObject("Managers", typeof(ChapterMgr), typeof(DebugConsoleMgr));
        Dictionary<string, object> dico = (Dictionary<string, object>)MiniJSON.Json.Deserialize(
            "{\"m_Name\":\"EltLineSegment\",\"m_State\":\"Target\",\"m_P1\":{\"x\":412,\"y\":284},\"m_P2\":{\"x\":612,\"y\":484}}");
        // The factory picks the class from the m_Name entry, then reads the state and points from
        // the same dictionary.
        EltBase elt = EltFactory.Inst.Deserialize(dico);
        EltLineSegment seg = Assert.IsType<EltLineSegment>(elt);
        Assert.Equal(EltBase.State.Target, seg.GetState());
        Assert.Equal(new UnityEngine.Vector2(612, 484), seg.m_P2);
        // Create builds an element from its class name alone, without any level data.
        Assert.IsType<EltLength>(EltFactory.Create("EltLength"));
    }

    [Fact]
    public void ValueButtonsOfDoubleAndLongKeepTheirTypeWhenTheirFieldIsDrawn()
    {
        ButtonValue<double> real = new ButtonValue<double>(1.5, "Real", UnityEngine.Vector2.zero, UnityEngine.Vector2.zero);
        ButtonValue<long> whole = new ButtonValue<long>(7L, "Whole", UnityEngine.Vector2.zero, UnityEngine.Vector2.zero);
        real.Draw();
        whole.Draw();
        // The value read back after Draw must keep the type it was created with, so 1.5 is not cut
        // to a whole number and 7 stays a long.
        Assert.Equal(1.5, real.GetValue());
        Assert.Equal(7L, whole.GetValue());
    }
}

public class ThirdPartyTests
{
    [Fact]
    public void MiniJsonTypesNumbersAndRoundTripsALevelStatus()
    {
        Dictionary<string, object> d = (Dictionary<string, object>)MiniJSON.Json.Deserialize("{\"i\":3,\"f\":1.5,\"b\":true,\"l\":[1,\"a\"]}");
        // MiniJSON gives int for a number without a fraction and double for one with a fraction.
        Assert.IsType<int>(d["i"]);
        Assert.IsType<double>(d["f"]);
        Assert.IsType<bool>(d["b"]);
        Assert.Equal(new List<object> { 1, "a" }, (List<object>)d["l"]);
        LevelStatus status = new LevelStatus().Deserialize((Dictionary<string, object>)MiniJSON.Json.Deserialize(
            "{\"ID\":\"L1\",\"Difficulty\":2,\"Locked\":false,\"CoinsPrice\":5,\"Won\":true,\"Star1\":true}"));
        // The status is serialized, parsed and serialized again, and both texts must be the same.
        LevelStatus again = new LevelStatus().Deserialize((Dictionary<string, object>)MiniJSON.Json.Deserialize(status.Serialize()));
        Assert.Equal(status.Serialize(), again.Serialize());
        Assert.Contains("\"CoinsPrice\": 5", again.Serialize());
    }

    [Fact]
    public void PrefsSurviveASaveAndAFreshLoadAndListsSplitCleanly()
    {
        string before = System.Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_PATH");
        string first = PlayerRun.NewFolder();
        try
        {
            System.Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", first);
            PreviewLabs.PlayerPrefs.SetString("name", "a\nb");
            PreviewLabs.PlayerPrefs.SetInt("n", 7);
            PlayerPrefsX.SetStringList("list", new List<string> { "x", "y" });
            PlayerPrefsX.SetStringList("empty", new List<string>());
            PreviewLabs.PlayerPrefs.Save();
            // With the variable pointing at an empty folder, the key is missing, so the prefs
            // follow the folder named at the time of each call.
            System.Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", PlayerRun.NewFolder());
            Assert.False(PreviewLabs.PlayerPrefs.HasKey("name"));
            System.Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", first);
            // Back in the first folder the saved values are found again, including the newline
            // inside a string.
            Assert.Equal("a\nb", PreviewLabs.PlayerPrefs.GetString("name"));
            Assert.Equal(7, PreviewLabs.PlayerPrefs.GetInt("n", 0));
            Assert.Equal(new List<string> { "x", "y" }, PlayerPrefsX.GetStringList("list", '\n'));
            // An empty list comes back with no items at all, not as a single empty string.
            Assert.Empty(PlayerPrefsX.GetStringList("empty", '\n'));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", before);
        }
    }
}
