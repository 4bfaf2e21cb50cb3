/*
 * Drives the player through the profile screen with PlayerRun scripts, then checks the prefs file
 * each run leaves behind and the scene lines in its output. Each test starts its own player
 * process with a fresh prefs folder, except J31, which first seeds a folder of its own. Status
 * reads a profile's saved status, which is stored as a JSON string, so tests search it with
 * Contains rather than parsing it. AfterLast keeps only the output from the last entry into a
 * scene, so checks see just what followed that visit.
 */
using System.IO;
using Xunit;

public class ProfileJobTests
{
    /// <summary>
    /// Ten backspaces and a newline clear up to ten typed letters, which is enough for default
    /// names such as Player2.
    /// </summary>
    const string Erase = "type \b\b\b\b\b\b\b\b\b\b\n";

    static string Status(PlayerRun run, string file) { return (string)run.Pref("PlayerStatus_" + file); }

    /// <summary>
    /// LastIndexOf returns -1 when the scene never appears, and Substring then throws, which fails
    /// the test.
    /// </summary>
    static string AfterLast(string output, string scene) { return output.Substring(output.LastIndexOf("scene " + scene)); }

    [Fact]
    public void J2_NextAndPreviousSlotSelectAndSaveTheSlot()
    {
        // Next, then Previous twice. The test expects the selection to end on slot 3 and that slot
        // to be written under SlotSelected.
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_NextSlot\ntap BT_PreviousSlot\ntap BT_PreviousSlot\nwait 0.5\n");
        Assert.Equal(3, (int)run.Pref("SlotSelected"));
        Assert.DoesNotContain("Exception:", run.Output);
    }

    [Fact]
    public void J3_TypedNameRenamesTheProfileAndReturnsToIntro()
    {
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_EditProfil\nwait 2\ntype Bob\ntap BT_OKProfil\nwait 2\n");
        Assert.Contains("scene Intro", AfterLast(run.Output, "ScProfile"));
        Assert.Equal("Bob", (string)run.Pref("Slot0"));
        // The status key is built from the profile name, so renaming to Bob moves the status to a
        // new key and removes the old one.
        Assert.NotNull(run.Pref("PlayerStatus_Bob_1.txt"));
        Assert.Null(run.Pref("PlayerStatus_Player1_1.txt"));
    }

    [Fact]
    public void J3_EmptyBlacklistedAndExistingNamesAreRefused()
    {
        // Names take letters only, so the existing name is made first: slot 1 is Bob, slot 2 is then edited.
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_EditProfil\nwait 2\ntype Bob\ntap BT_OKProfil\nwait 2\ntap BT_NextSlot\ntap BT_EditProfil\nwait 2\n"
            + Erase + "tap BT_OKProfil\ntype BadName\ntap BT_OKProfil\n" + Erase + "type BOB\ntap BT_OKProfil\nwait 1\n");
        // None of the three refusals leaves the profile screen, so Intro never follows the last
        // ScProfile.
        Assert.DoesNotContain("scene Intro", AfterLast(run.Output, "ScProfile"));
        Assert.Contains("BLACKLISTED BadName", run.Output);
        Assert.Equal("Player2", (string)run.Pref("Slot1"));
        // BOB is refused even though slot 0 holds Bob, so the existing-name check ignores letter
        // case.
        Assert.Null(run.Pref("PlayerStatus_BOB_1.txt"));
    }

    [Fact]
    public void J4_DeleteConfirmedGivesAFreshPlayerInTheSlot()
    {
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_EditProfil\nwait 2\ntype Bob\ntap BT_OKProfil\nwait 2\n"
            + "tap BT_EditProfil\nwait 2\ntap BT_DeleteProfil\nwait 0.5\nkey Return\nwait 2\n");
        Assert.Contains("scene Intro", AfterLast(run.Output, "ScProfile"));
        Assert.Equal("Player1", (string)run.Pref("Slot0"));
        Assert.Null(run.Pref("PlayerStatus_Bob_1.txt"));
        // The slot gets the default name back, and its new status has Normal difficulty.
        Assert.Contains("\"m_ChoiceDifficulty\":\"Normal\"", Status(run, "Player1_1.txt"));
    }

    [Fact]
    public void J5_DifficultyItemsOnTheProfileScreenSaveTheChoice()
    {
        // Hard, then Easy: the selector shows each choice (its label key is looked up) and the last is saved.
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_EditProfil\nwait 2\ntap BtHard\nwait 0.2\ntap BtEasy\nwait 0.2\n");
        Assert.Contains("Profile.Hard", run.Output);
        Assert.Contains("\"m_ChoiceDifficulty\":\"Easy\"", Status(run, "Player1_1.txt"));
    }

    [Fact]
    public void J6_MainHandButtonTogglesAndSavesTheHand()
    {
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_EditProfil\nwait 2\ntap BT_ChangeMainHand\nwait 0.2\n");
        // A single toggle is expected to leave m_ChoiceRightHanded false.
        Assert.Contains("\"m_ChoiceRightHanded\":false", Status(run, "Player1_1.txt"));
        Assert.DoesNotContain("Exception:", run.Output);
    }

    [Fact]
    public void J31_OldChapterFilesAreImportedAndTheirFolderRemoved()
    {
        string folder = PlayerRun.NewFolder();
        // A Player1 folder inside the persistent path holds chapter status in a layout other than
        // the prefs keys.
        Directory.CreateDirectory(Path.Combine(folder, "Player1"));
        File.WriteAllText(Path.Combine(folder, "Player1", "C1.txt"), "{\"LevelsStatus\":[{\"ID\":\"L1\",\"Won\":true}]}");
        // The import is written with the next save of the prefs, here the slot change.
        PlayerRun run = PlayerRun.Start("wait 1\ntap BT_NextSlot\n", null, folder);
        // The chapter file's content now sits under the prefs key named after its folder and file.
        Assert.Contains("\"L1\"", (string)run.Pref("Players/Player1/C1"));
        Assert.False(Directory.Exists(Path.Combine(folder, "Player1")));
    }
}
