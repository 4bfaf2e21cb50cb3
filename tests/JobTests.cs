/*
 * Runs the player with a one-second wait script and checks that it exits with 0, logs no
 * exception, passes the Init and Intro scenes and stores a status entry for each of players 1 to
 * 4.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void J1_StartReachesIntroAndSavesTheFourProfiles()
    {
        PlayerRun run = PlayerRun.Start("wait 1\n");
        Assert.Equal(0, run.ExitCode);
        Assert.DoesNotContain("Exception:", run.Output);
        Assert.Contains("scene Init", run.Output);
        Assert.Contains("scene Intro", run.Output);
        for (int i = 1; i <= 4; i++) Assert.NotNull(run.Pref("PlayerStatus_Player" + i + "_1.txt"));
    }
}
