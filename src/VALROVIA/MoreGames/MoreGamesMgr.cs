/*
 * Filters the configured game list down to the games offered on the running platform, and skips
 * the current app itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VALROVIA.MoreGames
{
    public class MoreGamesMgr : MonoBehaviour
    {
        public AppConfig[] AllGames;

        public List<AppConfig> FindMoreGamesForCurrentPlatform(string _CurrentAppName, RuntimePlatform _CurrentPlatform, string _ExtraPlatform)
        {
            List<AppConfig> games = new List<AppConfig>();
            foreach (AppConfig game in AllGames)
            {
                if (_CurrentAppName == game.m_AppName)
                    continue;

                // Platforms other than iPhone, Android and OSX match no case, so on them the
                // result is empty.
                switch (_CurrentPlatform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        if (!string.IsNullOrEmpty(game.m_AppIdIOS))
                            games.Add(game);
                        break;
                    // Android games need an Android id and also either the "GooglePlay" store, or
                    // the "Amazon" store with m_OnAmazon set. Any other store string adds nothing.
                    case RuntimePlatform.Android:
                        if (!string.IsNullOrEmpty(game.m_AppIdAndroid))
                        {
                            if (_ExtraPlatform == "GooglePlay" || (_ExtraPlatform == "Amazon" && game.m_OnAmazon))
                                games.Add(game);
                        }
                        break;
                    case RuntimePlatform.OSXPlayer:
                        if (!string.IsNullOrEmpty(game.m_AppIdOSX))
                            games.Add(game);
                        break;
                }
            }
            return games;
        }
    }
}
