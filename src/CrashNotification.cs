/*
 * Draws a fading icon in the screen's bottom-right corner for one second after each logged
 * exception, except in production builds; HandleLog records the time and OnGUI fades by it.
 */
using UnityEngine;

public class CrashNotification : MonoBehaviour
{
    public Texture2D m_CrashNotificationTex;
    private Rect m_NotificationPosition;
    private float m_TimeLastCrash;

    private void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    private void Start()
    {
        m_TimeLastCrash = -1;
        // The icon side is a fifteenth of the larger screen dimension, e.g. 1920x1080 gives 128
        // pixels.
        int size = Mathf.Max(Screen.width, Screen.height) / 15;
        m_NotificationPosition = new Rect(Screen.width - size, Screen.height - size, size, size);
    }

    void OnGUI()
    {
        DisplayCrashNotification();
    }

    private void DisplayCrashNotification()
    {
        // e.g. exception at 5.0 s, now 5.25 s: timeLeft is 0.75, so the icon is drawn at 75%
        // opacity.
        float timeLeft = (m_TimeLastCrash + 1) - Time.time;
        if (1 > timeLeft && timeLeft > 0)
        {
            // เพิ่มไอคอนแจ้งเตือนว่า App Crash
            Color guiColor = GUI.color;
            GUI.color = new Color(1, 1, 1, Mathf.Clamp01(timeLeft));
            GUI.DrawTexture(m_NotificationPosition, m_CrashNotificationTex);
            // Restore the color so later GUI drawing is not faded.
            GUI.color = guiColor;
        }
    }

    void HandleLog(string message, string stackTrace, LogType type)
    {
        // ถ้าเป็น โปรดักซั่น ให้ ออกจาก function (ไม่ต้องแสดงไอคอนอะไรทั้งนั้น)
        if (PrefMgr.IsProdVersion())
        {
            return;
        }

        if (type == LogType.Exception)
        {
            m_TimeLastCrash = Time.time;
        }
    }
}
