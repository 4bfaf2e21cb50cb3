/*
 * Keeps a fixed table of twelve shape names, indexed 0 to 11, which GetNb and GetName fill on
 * first use through Init, so callers never need to call Init themselves.
 */
using UnityEngine;

public class AmuletteMgr {

    private static bool m_InitDone = false;
    private static string[] m_AmuletteName = new string[12];

    public AmuletteMgr() { }

    public static void Init()
    {
        m_InitDone = true;

        // The index order is the order GetName exposes, and these strings are the same keys that
        // EltShapeDetector2.DetectShape switches on.
        m_AmuletteName[0] = "Length";//0
        m_AmuletteName[1] = "TriEquil";//4
        m_AmuletteName[2] = "hexagone";//12
        m_AmuletteName[3] = "centrale";//9
        m_AmuletteName[4] = "axiale";//14
        m_AmuletteName[5] = "carre";//5
        m_AmuletteName[6] = "Bissector";//3
        m_AmuletteName[7] = "pentagone";//8
        m_AmuletteName[8] = "isocele";//17
        m_AmuletteName[9] = "Mediatrice";//7
        m_AmuletteName[10] = "parallele";//2
        m_AmuletteName[11] = "rectangle";//10
    }
    public static int GetNb()
    {
        if (!m_InitDone)
        {
            Init();
        }
        return m_AmuletteName.Length;
    }
    public static string GetName(int which)
    {
        if (!m_InitDone)
        {
            Init();
        }
        if (which < 0 || which >= m_AmuletteName.Length)
        {
            Debug.Log("ici");
        }
        return m_AmuletteName[which];
    }
}
