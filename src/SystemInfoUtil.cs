using UnityEngine;

/// <summary>
/// Device identity for error reports, read from the engine's SystemInfo.
/// </summary>
public static class SystemInfoUtil
{
    public static string GetDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }
}
