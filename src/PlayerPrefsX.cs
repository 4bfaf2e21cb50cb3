using System.Collections.Generic;

/// <summary>
/// A list of strings kept as one separator-joined string in PreviewLabs.PlayerPrefs. The default
/// separator is '\n', the one StatusMgr reads back with. A missing or empty string is an empty
/// list.
/// </summary>
public static class PlayerPrefsX
{
    const char m_DefaultSeparator = '\n';

    public static List<string> GetStringList(string _Key)
    {
        return GetStringList(_Key, m_DefaultSeparator);
    }

    public static List<string> GetStringList(string _Key, char _Separator)
    {
        List<string> lResult = new List<string>();
        string value = PreviewLabs.PlayerPrefs.GetString(_Key);
        if (value != string.Empty)
        {
            lResult.AddRange(value.Split(_Separator));
        }
        return lResult;
    }

    public static void SetStringList(string _Key, List<string> _List)
    {
        PreviewLabs.PlayerPrefs.SetString(_Key, string.Join(m_DefaultSeparator.ToString(), _List));
    }
}
