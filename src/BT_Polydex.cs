/*
 * Book button tied to the level's Polydex. Update and level loads keep trying to fetch the Polydex
 * and register this button with it. Pop starts a two-second bounce of the scale, and UnPop or the
 * end of the bounce restores the original scale. Click stops the bounce and forwards to the
 * Polydex only when it is active.
 */
using UnityEngine;

public class BT_Polydex : MonoBehaviour 
{
    public Texture2D m_TexBookOpen   ;
    public Texture2D m_TexBookClose  ;

    Polydex m_Polydex  ;

    // Static singleton property
    public static BT_Polydex Instance  = null ;

    float    StartTime;
    public GameObject m_IDCardPrefab;
	// Use this for initialization
	void Start () 
    {
        Instance = this ;
        // The scale is captured once, so every bounce is relative to the starting size.
        OriScale = this.transform.localScale ;
	}

    Vector3 OriScale = Vector3.zero;
	
	// Update is called once per frame
	void Update () 
    {
        InitPolydex();
        if (StartTime != 0.0f)
        {
            // t runs from 0 to 1 over two seconds and is folded at 0.5, so the scale rises and
            // then falls. At 1.5 s, t is 0.75 and is folded to 0.25.
            float t = (Time.time - StartTime) / 2.0f;
            if (t > 1.0f)
            {
                StartTime = 0.0f;
            }
            if (t > 0.5f)
            {
                t = 1.0f - t;
            }
            float coef = 0.0f;
            coef = InterpolateFct.BounceEaseInOut(t, 1.0f, 0.5f, 1.0f);
            transform.localScale = OriScale * coef;
        }
        else
        {
            transform.localScale = OriScale;
        }
    }


    public void    Pop()
    {
        StartTime = Time.time;
    }
    public void    UnPop()
    {
        StartTime = 0.0f ;
    }

    void OnLevelWasLoaded()
    {
        InitPolydex();
    }

    void InitPolydex()
    {
        // The fetch happens only once the Polydex exists and only while none is held, and the
        // Polydex is given this button back.
        if(m_Polydex == null && LvInst.m_Inst != null && LvInst.m_Inst.GetPolydex() != null)
        {
            m_Polydex = LvInst.m_Inst.GetPolydex();
            m_Polydex.SetBtPolydex(this);
        }
    }


    public void SetOpenTexture()
    {
        GetComponent<Renderer>().material.mainTexture = m_TexBookOpen  ;
    }
    public void SetCloseTexture()
    {
        GetComponent<Renderer>().material.mainTexture = m_TexBookClose;
    }


    public void Click()
    {
        UnPop();
        // A click can arrive before any Update has found the Polydex, so the fetch is tried once
        // more here.
        if(m_Polydex == null)
        {
            InitPolydex();
        }
        if (m_Polydex != null && m_Polydex.m_IsActive)
        {
            m_Polydex.OnClickBtPolydex();
        }
    }
}
