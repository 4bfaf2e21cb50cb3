/*
 * Covers the options screen, the parents' corner behind the age gate, more games, quitting,
 * analytics logs, store links and crash reports by running the player. In-process tests then call
 * StoreService, MoreGamesMgr and the server bridge directly. The STANDIN_PLATFORM,
 * STANDIN_DATA_PATH and STANDIN_LANGUAGE variables pick the platform, data and language for a run.
 * Tests that change data work on a DataCopy, so writes stay in a temporary folder. In-process
 * tests change process-wide environment variables and Runtime state, and restore them in finally
 * blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VALROVIA.MoreGames;
using VALROVIA.Store;
using Xunit;

public class SettingsJobTests
{
    // The age gate is the placeholder that ScIntro's field m_AgeGatePopUp gets; `tap NAME S` holds the press S seconds.
    const string ToParentsCorner = "wait 1\ntap BT_About\nframes 2\ntap m_AgeGatePopUp 3.2\nwait 2\n";

    [Fact]
    public void J19_OptionsVolumeButtonsStepTheVolumesAndAFlagSetsTheLanguageSavedOnLeaving()
    {
        // Music minus (screen x 77..154 with its widening, y 307..346), sound plus (x 256..333, y 154..192); the French
        // flag is the second of the first row (GUI y-down rect 494..579 x 134..198).
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_Option\nwait 2\nclick 128 326\nclick 281 173\nclick 530 608\nkey Escape\nwait 2\n");
        // Checking the scene first shows the clicks landed on the options screen, not elsewhere.
        Assert.Contains("scene ScOption", run.Output);
        Assert.DoesNotContain("Exception:", run.Output);
        Assert.Equal("French", (string)run.Pref("LanguageName"));
        // 41 and 61 are the values expected after one music minus and one sound plus. They are
        // read back as integers from the prefs file.
        Assert.Equal(41, (int)run.Pref("MusicVol"));
        Assert.Equal(61, (int)run.Pref("SoundEffectVol"));
    }

    [Fact]
    public void J20_ParentsCornerOpensItsLinksAndGoesBack()
    {
        PlayerRun run = PlayerRun.Start(ToParentsCorner + "tap Bt_PcNewsletter\ntap Bt_PcMailSupport\ntap Bt_PcTweeter\ntap Bt_PBHyperLien\ntap Bt_PCBack\nwait 2\n");
        Assert.Contains("OpenURL http://game.example/newsletter/", run.Output);
        // Stripping \r lets the newline after the bare site address match on any platform's line
        // endings.
        Assert.Contains("OpenURL http://game.example/\n", run.Output.Replace("\r", ""));
        Assert.Contains("OpenURL mailto:support@gameapp.example?subject=", run.Output);
        Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=", run.Output);
        // Searching only after ScParentsCorner means the Intro from startup can't satisfy the
        // check.
        Assert.Contains("scene Intro", run.Output.Substring(run.Output.IndexOf("scene ScParentsCorner")));
    }

    [Fact]
    public void J22_MoreGamesBehindTheAgeGateBrowsesTheOtherAppsBuysTheShownOneOnAndroidAndClosesButHidesOnTheDesktop()
    {
        // The test's data folder lists two other apps with Android ids; the build is for Google Play (AndroidStore.txt).
        string data = PlayerRun.DataCopy();
        // CreateDirectory does nothing if the folder already exists, so this works whether or not
        // the copied Resources has one.
        Directory.CreateDirectory(Path.Combine(data, "Resources", "MoreGames"));
        File.WriteAllText(Path.Combine(data, "Resources", "MoreGames", "AppA.txt"), "{\"m_AppName\":\"AppA\",\"m_AppIdAndroid\":\"com.example.appa\"}");
        File.WriteAllText(Path.Combine(data, "Resources", "MoreGames", "AppB.txt"), "{\"m_AppName\":\"AppB\",\"m_AppIdAndroid\":\"com.example.appb\"}");
        // The popup shows one game item at a time, the first one's background takes the buy tap; the right arrow shows
        // the second; the close button hides the popup, whose items no tap reaches then.
        const string script = "wait 1\ntap BT_OpenPopup\nframes 2\ntap m_AgeGatePopUp 3.2\nwait 1\ntap Game_AppA\ntap Game_AppB\ntap BackGroundItem\nwait 1\n"
            + "tap ArrowRight\nframes 1\ntap BackGroundItem\nwait 1\ntap BT_ClosePopup\nframes 1\ntap BackGroundItem\n";
        PlayerRun android = PlayerRun.Start(script, new Dictionary<string, string> { { "STANDIN_PLATFORM", "Android" }, { "STANDIN_DATA_PATH", data } });
        Assert.DoesNotContain("Exception:", android.Output);
        int second = android.Output.IndexOf("OpenURL market://details?id=com.example.appb");
        // Passing the output as the message prints it when either buy link is missing.
        Assert.True(android.Output.IndexOf("OpenURL market://details?id=com.example.appa") > 0 && second > 0, android.Output);
        // The first "no such object" in the whole output must be the one after the tap that
        // follows the second buy. So every earlier tap found its object, and only the tap after
        // the close button missed.
        Assert.Equal(android.Output.IndexOf("no such object"), android.Output.IndexOf("tap BackGroundItem: no such object", second) + "tap BackGroundItem: ".Length);
        PlayerRun desktop = PlayerRun.Start(script, new Dictionary<string, string> { { "STANDIN_PLATFORM", "LinuxPlayer" }, { "STANDIN_DATA_PATH", data } });
        // On the desktop the open-popup button isn't there, so no link is ever opened.
        Assert.Contains("tap BT_OpenPopup: no such object", desktop.Output);
        Assert.DoesNotContain("OpenURL", desktop.Output);
    }

    [Fact]
    public void J23_AgeGateOpensOnlyAfterAThreeSecondHold()
    {
        // A 2.5-second hold is short of the threshold, so the parents' corner must not load.
        PlayerRun early = PlayerRun.Start("wait 1\ntap BT_About\nframes 2\ntap m_AgeGatePopUp 2.5\nwait 2\n");
        Assert.DoesNotContain("scene ScParentsCorner", early.Output);
        PlayerRun held = PlayerRun.Start(ToParentsCorner);
        Assert.Contains("scene ScParentsCorner", held.Output);
    }

    [Fact]
    public void J24_ConfirmedQuitSendsGameQuitAndEndsThePlayer()
    {
        // Return confirms the quit dialog. A desktop platform is set so the run can end through
        // Quit.
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_Quit\nwait 0.5\nkey Return\nwait 1\n",
            new Dictionary<string, string> { { "STANDIN_PLATFORM", "WindowsPlayer" } });
        Assert.Contains("Log: GA Design GameQuit", run.Output);
        // Quit must be the last thing printed once trailing whitespace is trimmed.
        Assert.EndsWith("Quit", run.Output.TrimEnd());
    }

    [Fact]
    public void J32_StartSendsGamePlayWithTheLanguageOption()
    {
        PlayerRun run = PlayerRun.Start("wait 1\n", new Dictionary<string, string> { { "STANDIN_LANGUAGE", "French" } });
        // The two log lines must be adjacent, GamePlay then the language option. Stripping \r
        // keeps the match platform-neutral.
        Assert.Contains("Log: GA Design GamePlay\nLog: GA Design Custom:Option:LanguageFrench\n", run.Output.Replace("\r", ""));
    }

    [Fact]
    public void J33_RateOnAnAmazonBuildOpensTheAmazonStorePage()
    {
        // A build for Amazon's Android store whose app config has an Android id.
        string data = PlayerRun.DataCopy();
        File.WriteAllText(Path.Combine(data, "Resources", "AppConfig.txt"), "{\"m_AppName\":\"Elements\",\"m_AppIdAndroid\":\"com.example.elements\"}");
        // The store name file switches the build from Google Play to Amazon, which changes the
        // rate link's scheme.
        File.WriteAllText(Path.Combine(data, "Resources", "AndroidStore.txt"), "Amazon");
        PlayerRun run = PlayerRun.Start(ToParentsCorner + "tap Bt_PcRateApp\n",
            new Dictionary<string, string> { { "STANDIN_PLATFORM", "Android" }, { "STANDIN_DATA_PATH", data } });
        Assert.Contains("OpenURL amzn://apps/android?p=com.example.elements", run.Output);
    }

    [Fact]
    public void J34_AnExceptionIsPostedToTheCrashReportAddressWithTheGameAndVersion()
    {
        // A free port on this machine, where the test listens for the report.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 makes the system choose a free port. The listener is stopped so HttpListener can
        // bind that same port.
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/crash/";
        free.Stop();
        HttpListener listener = new HttpListener();
        // HttpListener prefixes must end with a slash.
        listener.Prefixes.Add(url);
        listener.Start();
        // The queue is filled on the background task and read on the test thread.
        ConcurrentQueue<string> posts = new ConcurrentQueue<string>();
        // Each request's body is stored, and the response is closed so the player's post
        // completes. GetContext throws once the listener is stopped, which ends the loop.
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                posts.Enqueue(new StreamReader(c.Request.InputStream).ReadToEnd());
                c.Response.Close();
            }
        });
        // A translation with a stray brace: BT_Play's Start formats it (TextMgr.Get) and throws at Intro.
        string data = PlayerRun.DataCopy();
        File.WriteAllText(Path.Combine(data, "Resources", "AppConfig.txt"), "{\"m_ProductId\":\"Elements\",\"m_CrashReportURL\":\"" + url + "\"}");
        // The translations shrink to two lines, and only Play carries the stray brace that breaks
        // formatting.
        File.WriteAllText(Path.Combine(data, "Resources", "Std", "Text", "Trad_en-US.txt"), "LanguageName=English\nPlay=Play {\n");
        PlayerRun run = PlayerRun.Start("wait 1\n", new Dictionary<string, string> { { "STANDIN_DATA_PATH", data } });
        // Start returns only after the player exits, so any report it posted has arrived by now.
        listener.Stop();
        Assert.Contains("Exception: FormatException", run.Output);
        // Other posts may reach the listener, so the check picks the one about the
        // FormatException.
        string post = posts.FirstOrDefault(p => p.Contains("FormatException"));
        Assert.True(post != null, run.Output);
        JObject report = JObject.Parse(post);
        Assert.Equal("Elements", (string)report["Game"]);
        // The version is compared with what BuildEnv returns in the test process.
        Assert.Equal(BuildEnv.instance.GetFullVersionNumber(), (string)report["Version"]);
        Assert.StartsWith("FormatException: ", (string)report["Condition"]);
        Assert.Contains("BT_Play.Start", (string)report["StackTrace"]);
    }
}

/// <summary>
/// Runs store and bridge code inside the test process, without a player process.
/// </summary>
public class StoreAndBridgeTests
{
    /// <summary>
    /// Empty ids mean the app has no entry in that store.
    /// </summary>
    static AppConfig App(string name, string android = "", string ios = "", bool amazon = false)
    {
        AppConfig app = ScriptableObject.CreateInstance<AppConfig>();
        app.m_AppName = name;
        app.m_AppIdAndroid = android;
        app.m_AppIdIOS = ios;
        app.m_OnAmazon = amazon;
        return app;
    }

    [Fact]
    public void RateAndBuyNeedAnIdForTheRunningPlatformsStore()
    {
        // Environment variables are process-wide, so the old value is put back even if an
        // assertion fails.
        string old = Environment.GetEnvironmentVariable("STANDIN_PLATFORM");
        try
        {
            StoreService store = new StoreService();
            AppConfig android = App("A", android: "com.example.a");
            // IsOnStore reads the platform on each call, so one StoreService answers differently
            // as the variable changes. Android needs an Android id, iPhone needs an iOS id, and
            // Linux accepts neither.
            Environment.SetEnvironmentVariable("STANDIN_PLATFORM", "Android");
            Assert.True(store.IsOnStore(android));
            Assert.False(store.IsOnStore(App("B", ios: "123")));
            Environment.SetEnvironmentVariable("STANDIN_PLATFORM", "IPhonePlayer");
            Assert.False(store.IsOnStore(android));
            Assert.True(store.IsOnStore(App("B", ios: "123")));
            Environment.SetEnvironmentVariable("STANDIN_PLATFORM", "LinuxPlayer");
            Assert.False(store.IsOnStore(android));
        }
        finally
        {
            Environment.SetEnvironmentVariable("STANDIN_PLATFORM", old);
        }
    }

    [Fact]
    public void MoreGamesListsTheOtherAppsOfThisPlatformAndAndroidStore()
    {
        MoreGamesMgr mgr = new GameObject("MoreGamesData").AddComponent<MoreGamesMgr>();
        mgr.AllGames = new[] { App("Self", android: "s"), App("Play", android: "p"), App("Amz", android: "a", amazon: true), App("Ios", ios: "1") };
        // Self is left out by name. On Google Play both Android apps are listed, including the one
        // flagged for Amazon. Amazon lists only the flagged one, and AndroidPit lists none.
        Assert.Equal(new[] { "Play", "Amz" }, mgr.FindMoreGamesForCurrentPlatform("Self", RuntimePlatform.Android, "GooglePlay").ConvertAll(a => a.m_AppName));
        Assert.Equal(new[] { "Amz" }, mgr.FindMoreGamesForCurrentPlatform("Self", RuntimePlatform.Android, "Amazon").ConvertAll(a => a.m_AppName));
        Assert.Empty(mgr.FindMoreGamesForCurrentPlatform("Self", RuntimePlatform.Android, "AndroidPit"));
        // On iPhone the store name is ignored, and only the app with an iOS id remains.
        Assert.Equal(new[] { "Ios" }, mgr.FindMoreGamesForCurrentPlatform("Self", RuntimePlatform.IPhonePlayer, "GooglePlay").ConvertAll(a => a.m_AppName));
        Runtime.Reset();
    }

    [Fact]
    public void J35_PageKeysReachTheServerControllerAndTheSavedGameLandsInPrefs()
    {
        string old = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_PATH");
        string folder = PlayerRun.NewFolder();
        List<string> log = new List<string>();
        Application.LogCallback keep = (condition, stack, type) => log.Add(condition);
        try
        {
            // The path is set before Runtime.Reset and EnsureLoaded, so the prefs load from the
            // new empty folder.
            Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", folder);
            Runtime.Reset();
            Application.logMessageReceived += keep;
            // The player's own profile in slot 2 is selected when the remote one arrives (always in slot 0).
            PrefMgr.EnsureLoaded();
            PrefMgr.m_SlotSelected = PrefMgr.m_SlotToSave = 2;
            string save = Path.Combine(folder, "save.json");
            File.WriteAllText(save, "{\"language\":\"German\",\"avatar\":{\"name\":\"Remote\",\"avatarIdx\":3},"
                + "\"status\":{\"NbCoins\":7},\"namedChapterStatuses\":[]}");
            // A file URI lets the server URL load the local save written above.
            string url = new Uri(save).AbsoluteUri;
            new GameObject("FlashBinding").AddComponent<FlashBinding>();
            // SendMessage calls NotifyKeyValue on the FlashBinding component, which is found by
            // its GameObject's name.
            foreach (string[] kv in new[] { new[] { "init.gameName", "Elements" }, new[] { "init.serverURL", url }, new[] { "init.X-CSRF-Token", "t0k" } })
                GameObject.Find("FlashBinding").SendMessage("NotifyKeyValue", new KeyValue { key = kv[0], val = kv[1] });

            GameServerController.GetInstance().CompleteInitialization();
            // Five frames give the loading started by CompleteInitialization time to finish.
            for (int i = 0; i < 5; i++) Runtime.Frame();

            Assert.Contains("GameServerController: loading Elements from " + url, log);
            Assert.Contains("GameServerController: saved game loaded", log);
            Assert.Equal(TextMgr.Language.German, PrefMgr.GetCurrentLanguage());
            Assert.Equal("Remote", PrefMgr.m_ASlotAvatarName[0]);
            Assert.Equal(7, PlPlayerMgr.m_CurrentPlayer.m_NbCoins);
            // The remote profile lands in slot 0, and the selection moves there from the slot 2
            // chosen above.
            Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("SlotSelected", -1));
        }
        finally
        {
            // The log handler is removed before the reset, so later tests don't keep adding to
            // this list.
            Application.logMessageReceived -= keep;
            Runtime.Reset();
            Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_PATH", old);
        }
    }
}
