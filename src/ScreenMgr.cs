/*
 * Matches the device aspect ratio against three 1024-wide standard rects and passes the matching
 * standard size to GUIUtil. Awake fills two parallel static lists so index i pairs a ratio with
 * its rect, then detects the ratio and centres GUIUtil.m_ZoomPos on the standard rect. Update
 * repeats detection every frame. Before Awake fills the lists, GetScreenStandard finds no match
 * and returns its fallback.
 */
using System.Collections.Generic;
using UnityEngine;

// This is a standard screen resolution system. The calculated offset and zoom factor will make the
//	 actual screen shown in a ratio of ONE.
public class ScreenMgr : MonoBehaviour {

    public static ScreenMgr m_Inst = null;

    public enum RATIO
    {
        W4H3,
        W16H9,
        W16H10,
        Unknown
    };
    public static RATIO m_Ratio = RATIO.W4H3;
    private static Rect m_ScreenRct_4I3 = new Rect(0, 0, 1024, 768);
    private static Rect m_ScreenRct_16I9 = new Rect(0, 0, 1024, 576);
    private static Rect m_ScreenRct_16I10 = new Rect(0, 0, 1024, 640);
    private static Rect m_ScreenReal = new Rect(0, 0, 0, 0);
    private static Rect m_ScreenDevice = new Rect(0, 0, 0, 0);

    private static List<RATIO> m_LRatio = new List<RATIO>();
    private static List<Rect> m_LScreen = new List<Rect>();

    public static Rect ScreenStandard { get { return GetScreenStandard(); } }
    public static Rect ScreenReal { get { return GetScreenReal(); } }
    public static Rect ScreenDevice { get { return GetScreenDevice(); } }

    void Awake()
    {
        m_Inst = this;
        m_LRatio.Add(RATIO.W4H3);
        m_LRatio.Add(RATIO.W16H9);
        m_LRatio.Add(RATIO.W16H10);
        m_LScreen.Add(m_ScreenRct_4I3);
        m_LScreen.Add(m_ScreenRct_16I9);
        m_LScreen.Add(m_ScreenRct_16I10);
        DetectResolution();

        GUIUtil.m_ZoomPos = ScreenStandard.center;
    }

    public Vector2 PixelToPctgScreen(Vector2 _pos)
    {
        Vector2 v2;
        v2 = GeometryUtil.GetSizeFromRect(GetScreenStandard());
        // Divides by the standard size, so on 4:3 the point (512, 384) becomes (0.5, 0.5).
        return new Vector2(_pos.x / v2.x, _pos.y / v2.y);   //_pos lies on the scale of 1024 x 768
    }

	// Update is called once per frame
	void Update ()
    {
        DetectResolution(); //Assume iOS might time to time from 0 to 1024
	}

    public void DetectResolution()
    {
        m_Ratio = DetectScreenRatio();
        GUIUtil.SetIpadScreen(GeometryUtil.GetSizeFromRect(GetScreenStandard()));
    }

    RATIO DetectScreenRatio()
    {
        // For a 1920x1080 device the aspect is about 1.778, within 0.01 of 1024/576, so W16H9 is
        // returned; a zero height gives infinity or NaN, which matches nothing and yields Unknown.
        float aspect = (float)Screen.width / (float)Screen.height;

        int i = 0;
        for(i = 0; i < m_LScreen.Count; ++i)
        {
            float as_comp = m_LScreen[i].width / m_LScreen[i].height;
            if(Mathf.Abs(as_comp - aspect) <= 0.01f)
            {
                return m_LRatio[i];
            }
        }
        return RATIO.Unknown;
    }

    public static Rect GetScreenStandard()
    {
        for(int i = 0; i < m_LRatio.Count; ++ i)
        {
            if (m_Ratio == m_LRatio[i])
                return m_LScreen[i];
        }
        // Unknown ratios keep width 1024 and scale height by the device aspect: 2560x1080 gives
        // 1024/2560*1080 = 432.
        return new Rect(0, 0, 1024, 1024f / Screen.width * Screen.height);
    }

    public static Rect GetScreenReal()
    {
        m_ScreenReal = GUIUtil.AdaptScreenToReal(GetScreenDevice());
        return m_ScreenReal;
    }

    public static Rect GetScreenDevice()
    {
        // Refreshes the shared static rect with the current pixel size; Rect is a struct, so
        // callers get a copy.
        m_ScreenDevice.x = m_ScreenDevice.y = 0;
        m_ScreenDevice.width = Screen.width;
        m_ScreenDevice.height = Screen.height;
        return m_ScreenDevice;
    }
}
