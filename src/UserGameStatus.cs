using System.Collections.Generic;

/// <summary>
/// A player's saved game as the game server keeps it: language, avatar, player status and the
/// status of each chapter by name. The JSON form uses the field names as keys, "avatar" in
/// PlPlayerAvatar's form, "status" in PlPlayerStatus's and each "chapterStatus" in
/// ChapterStatus's.
/// </summary>
public class UserGameStatus
{
    public class NamedChapterStatus
    {
        public string chapterName;
        public ChapterStatus chapterStatus;

        public NamedChapterStatus(string chapterName, ChapterStatus chapterStatus)
        {
            this.chapterName = chapterName;
            this.chapterStatus = chapterStatus;
        }
    }

    public string language;
    public PlPlayerAvatar avatar;
    public PlPlayerStatus status;
    public List<NamedChapterStatus> namedChapterStatuses = new List<NamedChapterStatus>();

    public static UserGameStatus FromJsonDict(Dictionary<string, object> _Dict)
    {
        UserGameStatus result = new UserGameStatus();
        result.language = (string)_Dict["language"];
        result.avatar = PlPlayerAvatar.FromJsonDict((Dictionary<string, object>)_Dict["avatar"]);
        result.status = PlPlayerStatus.FromJsonDict((Dictionary<string, object>)_Dict["status"]);
        foreach (object entry in (List<object>)_Dict["namedChapterStatuses"])
        {
            Dictionary<string, object> named = (Dictionary<string, object>)entry;
            ChapterStatus chapterStatus = new ChapterStatus().Deserialize((Dictionary<string, object>)named["chapterStatus"]);
            result.namedChapterStatuses.Add(new NamedChapterStatus((string)named["chapterName"], chapterStatus));
        }
        return result;
    }
}
