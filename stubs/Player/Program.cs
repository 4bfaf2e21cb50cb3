// Stand-in for the engine's player (the host's part): loads Init, runs frames and takes the device's input from a script on stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>Per scene, the script types its objects carry: the main script, then the collider buttons a player taps.</summary>
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "Init", new[] { "ScInit", "BootLoader" } },
        { "Intro", new[] { "ScIntro", "BT_Play", "BT_NextSlot", "BT_PreviousSlot", "BT_EditProfil", "BT_Option", "BT_About", "AgeGateLocker", "VALROVIA.MoreGames.BT_OpenPopup", "BT_Quit", "BT_LaunchVideoIntro" } },
        { "ScProfile", new[] { "ScMenuEditProfile", "BT_OKProfil", "BT_DeleteProfil", "BT_ChangeMainHand", "BT_KeyboardMajLock" } },
        { "ScWorldMap", new[] { "ScWorldMap", "ChapterSelect", "PartyGame", "Cinematic_Intro", "BT_SkipCinematic", "BT_Back", "BT_Option" } },
        { "ScMenuChapter", new[] { "ScMenuChapter" } },
        { "ScMenuLevel", new[] { "ScMenuLevel" } },
        { "ScVideoEnd", new[] { "ScVideoEnd" } },
        { "ScPlayLevel", new[] { "ScPlayLevel", "PopupHelp", "BT_Polydex", "PopUpBtHelpNR", "PopUpBtHelpAR", "PopUpBtHelpSupport", "PopupBtHelpClose" } },
        { "ScLoading", new[] { "ScLoading" } },
        { "ScEditor", new[] { "ScEditor", "MouseUtil" } },
        { "ScChapterEdition", new[] { "ScChapterEdition", "MouseUtil" } },
        { "ScTest", new[] { "ScTest", "MouseUtil" } },
        { "ScScreenShot", new[] { "ScScreenShot" } },
        { "ScOption", new[] { "ScOption", "BT_Back" } },
        { "ScParentsCorner", new[] { "ScParentSCorner", "Bt_PCTab", "Bt_PcMail", "Bt_PcMailSupport", "Bt_PcNewsletter", "Bt_PcRateApp", "Bt_PCFB", "Bt_PcTweeter", "Bt_PBHyperLien", "Bt_PCBack" } },
        { "ScAbout", new[] { "ScAbout" } },
    };

    static Type GameType(string name) { return Type.GetType(name + ", Game"); }

    /// <summary>Builds a scene from the table, then its layout (Layout.cs).</summary>
    static bool BuildScene(string name)
    {
        string[] scripts;
        if (!Scenes.TryGetValue(name, out scripts)) return false;
        Action<List<GameObject>> layout;
        Layout.Scenes.TryGetValue(name, out layout);
        Runtime.BuildObjects(scripts.Select(GameType).Where(t => t != null).ToArray(), layout);
        return true;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Runtime.QuitRequested; i++) Runtime.Frame();
    }

    public static int Main(string[] args)
    {
        Runtime.SceneLoaded += name => Console.WriteLine("scene " + name);
        Runtime.SceneBuilder = BuildScene;
        Runtime.PrefabLayout = Layout.Prefab;
        Runtime.LoadScene("Init");
        Frames(1);
        TextReader input = Console.In;
        string line;
        int number = 0;
        while (!Runtime.QuitRequested && (line = input.ReadLine()) != null)
        {
            number++;
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try
            {
                switch (w[0])
                {
                    // The engine's player runs frames on the real clock, but here seconds only
                    // become a count of fixed-length frames with no real time passing; for
                    // example, wait 1 at 30 frames per second steps 30 frames.
                    case "wait": Frames((int)Math.Round(F(w[1]) / Time.deltaTime)); break;
                    case "frames": Frames(int.Parse(w[1])); break;
                    case "move": Input.SetMouse(F(w[1]), F(w[2])); break;
                    case "down": Input.SetButton(0, true); break;
                    case "up": Input.SetButton(0, false); break;
                    case "click":
                        Input.SetMouse(F(w[1]), F(w[2]));
                        Input.SetButton(0, true);
                        Frames(1);
                        Input.SetButton(0, false);
                        Frames(1);
                        break;
                    case "drag":
                        {
                            float x1 = F(w[1]), y1 = F(w[2]), x2 = F(w[3]), y2 = F(w[4]);
                            int steps = Math.Max(1, (int)Math.Round(F(w[5]) / Time.deltaTime));
                            Input.SetMouse(x1, y1);
                            Input.SetButton(0, true);
                            Frames(1);
                            for (int i = 1; i <= steps; i++)
                            {
                                Input.SetMouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
                                Frames(1);
                            }
                            Input.SetButton(0, false);
                            Frames(1);
                            break;
                        }
                    case "key":
                        {
                            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                            Input.SetKey(key, true);
                            Frames(1);
                            Input.SetKey(key, false);
                            Frames(1);
                            break;
                        }
                    case "type":
                        Input.SetInputString(line.Trim().Substring(4).TrimStart());
                        Frames(1);
                        break;
                    case "scroll":
                        Input.SetScroll(F(w[1]));
                        Frames(1);
                        break;
                    case "tap":
                        if (w.Length > 2)
                        {
                            // `tap NAME S`: the press is held S seconds of frames before the release.
                            if (!Runtime.Tap(w[1], "OnMouseDown")) Console.WriteLine("tap " + w[1] + ": no such object");
                            Frames((int)Math.Round(F(w[2]) / Time.deltaTime));
                            Runtime.Tap(w[1], "OnMouseUp", "OnMouseUpAsButton");
                        }
                        else if (!Runtime.Tap(w[1])) Console.WriteLine("tap " + w[1] + ": no such object");
                        Frames(1);
                        break;
                    case "quit": Runtime.QuitRequested = true; break;
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                Console.WriteLine("line " + number + ": malformed command: " + line);
                return 1;
            }
        }
        Frames(1);
        return 0;
    }
}
