/*
 * Plays the click sound and opens the mail client with a prefilled recommendation, its subject and
 * body escaped into a mailto link.
 */
using UnityEngine;

public class Bt_PcMail : MonoBehaviour {
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();
        SendEmail();
    }

    private void SendEmail()
    {
        string email = "afriend@example.com";
        string subject = MyEscapeURL("Try TalreLin Elements!");
        string body = MyEscapeURL("" +
                "Hello\r\n" +
                "I recently discovered TalreLin Elements, a game that secretly teaches geometry." +
                " It's perfect for giving young children a head start in mathematics." +
                " It's also a good puzzle game for adults!\r\n" +
                "TalreLin Elements: http://game.example/products/elements\r\n" +
                "Check it out!");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL writes spaces as '+', which mailto links keep literally, so they are swapped for
    /// '%20'. A real '+' is already '%2B' and is unaffected.
    /// </summary>
    private string MyEscapeURL (string url)
    {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
