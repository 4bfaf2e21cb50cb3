using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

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
