/// <summary>
/// One key and its value, as the browser page sends them to FlashBinding.NotifyKeyValue.
/// </summary>
public class KeyValue
{
    public string key;
    public string val;
}
