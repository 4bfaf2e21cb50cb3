/*
 * Plays the click sound and opens Twitter's tweet page prefilled with a fixed message.
 */
using UnityEngine;

public class Bt_PcTweeter : MonoBehaviour {

    private const    string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    private const    string TWEET_LANGUAGE = "en";
    
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();

        ShareToTwitter("#TalreLin Elements: The geometry game I wished I had when I was in school. http://game.example/products/elements");
    }




    private void ShareToTwitter(string textToDisplay)
    {
        // Escaping keeps '#', ':' and '/' in the text from breaking the query string, since an
        // unescaped '#' would cut it off as a fragment.
        Application.OpenURL(TWITTER_ADDRESS +
                            "?text=" + WWW.EscapeURL(textToDisplay) +
                            "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }
    
}
