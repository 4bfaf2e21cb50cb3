/*
 * Shows the end-of-level screen: it fades in a win background, pops in a play-next button with
 * grow and rotate animations, and plays a star sound. Pressing the button plays a
 * squeeze-and-release bounce and then runs the given delegate action, on the first press only.
 * Update_LL keeps the action alive, and OnGUI draws the background at the current fade alpha.
 * StartAction must run before OnGUI, because it loads the texture and sets the rect.
 */
using UnityEngine;
using static InterpolateFct;

public class ActionEndLevel : ActionBase
{
    /// <summary>
    /// Created by the first press; once non-null, it also blocks any later press.
    /// </summary>
    private ActionSerie m_LongestSerie;
    
    public bool m_DoAction = true;

    public Material m_MatBG;
    
    /// <summary>
    /// Full-screen rect in screen pixels, set in StartAction.
    /// </summary>
    Rect SlotRect = new Rect(0,0,0,0);
    
    public Button m_BtNextLvlSame;
    
    private AudioClip m_StarSnd;
    
    private Texture2D m_TexPlayButtonHarder;
    
    /// <summary>
    /// When true, the button gets the 0.5 by 0.8 size parameters instead of 0.85 by 0.85.
    /// </summary>
    private bool m_Simplified = false;
    
    private ActionDelegate m_Ad = null;
    
    private Texture2D m_TexBgWin = null;
    
    Color m_GUIColor = Color.white;
    
    public float m_AlphaValue;
    
    public ActionEndLevel(AudioClip _StarSnd, Texture2D _TexPlayButtonHarder, bool _Simplified, ActionDelegate _ad)
    {
        m_StarSnd = _StarSnd;
        m_TexPlayButtonHarder = _TexPlayButtonHarder;
        m_Simplified = _Simplified;
        m_Ad = _ad;
    }
    
    public override void StartAction()
    {
        SlotRect = GUIUtil.AdaptToScreenR ( ScreenMgr.ScreenStandard, false );
        
        m_TexBgWin = (Texture2D)Resources.Load("Images/MenuWin/WinEffect");
        
        // The button's base size is 1.25 times its texture, for example 250 by 125 for a 200 by
        // 100 texture, and the animations scale this base.
        Vector2 m_WantedButtonNextSize = new Vector2(m_TexPlayButtonHarder.width * 1.25f, m_TexPlayButtonHarder.height * 1.25f);
        
        m_MatBG = new HSV().CreateHSVMaterial();
        m_MatBG.SetFloat("_FactorAlpha", 0f);
        // Background alpha goes from 0 to 1 over 0.5 s into m_AlphaValue, which OnGUI reads.
        ActionInterpolate ActIF_bgalpha = new ActionInterpolate(Equations.QuadEaseOut, 0f, 1f, 0.5f);
        
        ActIF_bgalpha.m_UpdateValue += delegate ()
        {
            m_AlphaValue = ActIF_bgalpha.GetValue();
        };
        
        LvInst.m_Inst.m_ActMgr.Add(ActIF_bgalpha);
        
        
        // This callback reads m_BtNextLvlSame, which is assigned further down in this method, so
        // it must not run before that assignment.
        ActionInterpolate ActIF_bt_size = new ActionInterpolate(Equations.QuadEaseOut, 0f, 1f, 0.25f);
        
        ActIF_bt_size.m_UpdateValue += delegate ()
        {
            m_WantedButtonNextSize = new Vector2(m_TexPlayButtonHarder.width * 1.25f, m_TexPlayButtonHarder.height * 1.25f);
            m_BtNextLvlSame.Size = m_WantedButtonNextSize * ActIF_bt_size.GetValue();
        };
        
        
        LvInst.m_Inst.m_ActMgr.Add(ActIF_bt_size);
        
        
        // The button turns from 62 degrees back to 0 over 0.5 s with a back-out overshoot.
        ActionInterpolate ActIF_bt_rot = new ActionInterpolate(Equations.BackEaseOut, 62f, 0f, 0.5f);
        
        ActIF_bt_rot.m_UpdateValue += delegate ()
        {
            m_BtNextLvlSame.m_AngleRotDegree = ActIF_bt_rot.GetValue();
        };
        
        LvInst.m_Inst.m_ActMgr.Add(ActIF_bt_rot);
        
        
        
        
        
        Vector2 tmp_next_size = new Vector2(0.85f, 0.85f);
        Vector2 tmp_next_anchor = Vector2.zero;
        
        if (m_Simplified == true)
        {
            tmp_next_size = new Vector2(0.5f, 0.8f);
        }
        
        m_BtNextLvlSame = new Button("PlayNext", tmp_next_size, tmp_next_anchor, m_TexPlayButtonHarder, null, m_TexPlayButtonHarder);
        m_BtNextLvlSame.InputUp += delegate ()
        {
            // Ignores every press after the first one.
            if (m_LongestSerie != null)
            {
                return;
            }
            m_LongestSerie = new ActionSerie();
            
            // The press squeezes the button to 0.9 in 0.04 s, then springs it back to 1 over 0.2
            // s. m_Ad runs only after both steps.
            ActionInterpolate ActIF_bt_size_play_next = new ActionInterpolate(Equations.QuadEaseIn, 1f, 0.9f, 0.04f);
            
            ActIF_bt_size_play_next.m_UpdateValue += delegate ()
            {
                m_WantedButtonNextSize = new Vector2(m_TexPlayButtonHarder.width * 1.25f, m_TexPlayButtonHarder.height * 1.25f);
                m_BtNextLvlSame.Size = m_WantedButtonNextSize * ActIF_bt_size_play_next.GetValue();
            };
            
            m_LongestSerie.AddAction(ActIF_bt_size_play_next);

            ActionInterpolate ActIF_bt_size_back = new ActionInterpolate(Equations.BackEaseOut, 0.9f, 1f, 0.2f);
            
            ActIF_bt_size_back.m_UpdateValue += delegate ()
            {
                m_WantedButtonNextSize = new Vector2(m_TexPlayButtonHarder.width * 1.25f, m_TexPlayButtonHarder.height * 1.25f);
                m_BtNextLvlSame.Size = m_WantedButtonNextSize * ActIF_bt_size_back.GetValue();
            };

            m_LongestSerie.AddAction(ActIF_bt_size_back);

            m_LongestSerie.AddAction(m_Ad);
            
            LvInst.m_Inst.m_ActMgr.Add(m_LongestSerie);
        };
        
        
        ButtonMgr.Instance.AddButton(m_BtNextLvlSame, string.Empty);
        
        GOMusicMgr.PlayClip2D(m_StarSnd, 1f, false);
    }
    
    public override bool Update_LL()
    {
        
        // Before the button is pressed, the action is held alive whatever m_DoAction holds.
        if( m_LongestSerie == null)
        {
            m_DoAction = true;
        }
        
        if( m_DoAction == false)
        {
            EndAction();
            return false;
        }

        return true;
    }

    public override bool OnGUI ()
    {
        Color cur_color = GUI.color;
        // The fade alpha tints only this texture; the previous GUI color is restored afterwards so
        // other GUI drawing is unaffected.
        m_GUIColor.a = m_AlphaValue;
        GUI.color = m_GUIColor;
        GUI.DrawTexture ( SlotRect, m_TexBgWin );
        GUI.color = cur_color;


        return true;
    }
}
