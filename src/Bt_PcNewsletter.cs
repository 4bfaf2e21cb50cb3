/*
 * Plays the click sound, then opens the newsletter page in the browser.
 */
using UnityEngine;

public class Bt_PcNewsletter : MonoBehaviour
{
    void OnMouseUpAsButton()
    {
        ScBase.PlayClickButtonSound();

        Application.OpenURL("http://game.example/newsletter/");
    }
}
