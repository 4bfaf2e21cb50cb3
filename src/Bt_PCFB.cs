/*
 * Plays the click sound and opens a Facebook share for the game with a fixed image caption, two
 * title lines and a promotional message.
 */
using UnityEngine;

public class Bt_PCFB : MonoBehaviour {
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();

        string caption = "http://gameapp.example/fb/img/screenshot_en-US_1.jpg";
        string titleUnder70 = "I recently discovered TalreLin Elements,";
        string titleUnder100 = "a game that secretly teaches geometry";
        string message =  "It's perfect for giving young children a head start in mathematics.";

        // All share text is hard-coded in English, and nothing here is localized.
        Facebook.OpenFacebookShare(
			"YOUR_FACEBOOK_APP_ID",
            "http://gameapp.example/", 
            caption, 
            titleUnder70, 
            titleUnder100,
            message, 
            "http://www.gameapp.example/fbresponse.php");
    }
}
