/*
 * Converts a language name to the TextMgr.Language enum, keeping the given default for null,
 * unknown or failing input.
 */
using System;
using UnityEngine;

public class LanguageUtil
{
    public static TextMgr.Language StringToLanguage(string languageVal, TextMgr.Language defaultLanguage)
    {
        TextMgr.Language lng = defaultLanguage;

        if (languageVal != null)
        {
            try
            {
                // Enum.IsDefined matches names case-sensitively, so only exact-case names reach
                // the parse.
                if (Enum.IsDefined(typeof(TextMgr.Language), languageVal))
                {
                    lng = (TextMgr.Language)Enum.Parse(typeof(TextMgr.Language), languageVal, true);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Couldn't convert language '" + languageVal + " to Language enum: " + e.Message);
            }
        }

        return lng;
    }
}
