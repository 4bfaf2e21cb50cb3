using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Runs the player on a script, as a person would, in its own temporary prefs folder.</summary>
public class PlayerRun
{
    public string Output;
    public int ExitCode;
    public string PersistentPath;

    public static PlayerRun Start(string script, Dictionary<string, string> settings = null, string persistentPath = null)
    {
        PlayerRun run = new PlayerRun { PersistentPath = persistentPath ?? NewFolder() };
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["STANDIN_PERSISTENT_PATH"] = run.PersistentPath;
        if (settings != null)
            foreach (KeyValuePair<string, string> s in settings) info.Environment[s.Key] = s.Value;
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(script);
            p.StandardInput.Close();
            System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
            run.Output = p.StandardOutput.ReadToEnd() + err.Result;
            p.WaitForExit();
            run.ExitCode = p.ExitCode;
        }
        return run;
    }

    /// <summary>Intro -> Play -> a new player's profile (OK) -> the world map, whose first-visit cinematic Escape skips.</summary>
    public const string NewPlayerToMap = "wait 1\ntap BT_Play\nwait 3\ntap BT_OKProfil\nwait 3\nkey Escape\nwait 2\n";
    /// <summary>Intro -> Play -> the world map, for a saved profile.</summary>
    public const string SavedToMap = "wait 1\ntap BT_Play\nwait 3\n";
    /// <summary>The debug console's tap sequence at Intro (left, right, left, right, centre, centre), then `prod`: a non-prod build.</summary>
    public const string NonProd = "wait 1\nclick 50 384\nclick 970 384\nclick 50 384\nclick 970 384\nclick 512 384\nclick 512 384\nclick 600 25\ntype prod\nclick 949 25\n";

    /// <summary>A tap on the map's button of the chapter's level at index i, the camera resting on that chapter (the player's markers climb 20, 15 world units a level from (-30, -15), orthographic size 35).</summary>
    public static string TapLevel(int i)
    {
        return "move " + (512 + (-30 + 20 * i) * 768 / 70) + " " + (384 + (-15 + 15 * i) * 768 / 70) + "\ntap BtLevel(Clone)\nwait 3\n";
    }

    /// <summary>A saved profile Player1 whose levels `won` are won, resting on chapter `chapter` (0-based), with `coins` coins.</summary>
    public static string Saved(int chapter, int coins, params string[] won)
    {
        string path = NewFolder();
        var prefs = new Newtonsoft.Json.Linq.JObject { ["Slot0"] = "Player1", ["SlotTexNum0"] = 1 };
        prefs["PlayerStatus_Player1_1.txt"] = "{\"NbCoins\":" + coins + ",\"m_LastChapterPlayed\":" + chapter + "}";
        var keys = new List<string>();
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "LD", "Chapter")))
        {
            var levels = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_LLvlID"];
            if (!levels.Any(l => won.Contains((string)l))) continue;
            string key = "Players/Player1/" + Path.GetFileNameWithoutExtension(file);
            keys.Add(key);
            prefs[key] = new Newtonsoft.Json.Linq.JObject { ["LevelsStatus"] = new Newtonsoft.Json.Linq.JArray(levels.Select(l => Status((string)l, won.Contains((string)l)))) }.ToString();
        }
        prefs["Players/Player1"] = string.Join("\n", keys);
        File.WriteAllText(Path.Combine(path, "PlayerPrefs.txt"), prefs.ToString());
        return path;
    }

    static Newtonsoft.Json.Linq.JObject Status(string level, bool won)
    {
        int price = (int)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "LD", "Level", level + ".txt")))["m_CoinsPrice"];
        return new Newtonsoft.Json.Linq.JObject { ["ID"] = level, ["CoinsPrice"] = price, ["Locked"] = price > 0 && !won, ["Won"] = won };
    }

    /// <summary>A temporary data folder holding a copy of the build's Resources, so the tools write nothing under src/.</summary>
    public static string DataCopy()
    {
        string data = NewFolder();
        string from = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(data, "Resources", Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        return data;
    }

    public static string NewFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>The prefs the run saved (the prefs store's file), or null when the key is absent.</summary>
    public Newtonsoft.Json.Linq.JToken Pref(string key)
    {
        string file = Path.Combine(this.PersistentPath, "PlayerPrefs.txt");
        return File.Exists(file) ? Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))[key] : null;
    }
}
