/*
 * Supplies the product name and version from BuildEnv to the crash-log library; the user ID is
 * always the fixed string "N/A".
 */
using VALROVIA.CrashLog;

public class GameInfoService : IGameInfoService {
    public string GetFullProductName() {
        return BuildEnv.instance.GetBuildProductId();
    }

    public string GetFullVersionNumber() {
        return BuildEnv.instance.GetFullVersionNumber();
    }

    public string GetUserID() {
        return "N/A";
    }
}
