/*
 * Plays the click sound and opens a support email draft with a prefilled subject. The subject is
 * escaped the same way, with '+' turned into '%20' so spaces survive.
 */
using UnityEngine;

public class Bt_PcMailSupport : MonoBehaviour {
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();
        SendEmail();
    }
    
    private void SendEmail()
    {
        string email = "support@gameapp.example";
        string subject = MyEscapeURL("TalreLin Elements: ");

        Application.OpenURL("mailto:" + email + "?subject=" + subject);
    }
    
    private string MyEscapeURL (string url)    
    {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
