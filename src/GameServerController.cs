using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Talks to the game server of the page hosting the player. The page sends the CSRF token, the
/// game name and the server URL through FlashBinding; the token tells ScInit to ask for the
/// saved game, and CompleteInitialization fetches it from the server URL, hands it to PrefMgr and
/// reports back to ScInit.
/// </summary>
public class GameServerController
{
    private static GameServerController m_Instance = null;

    private string m_CSRF = null;
    private string m_GameName = null;
    private string m_ServerURL = null;

    public static GameServerController GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new GameServerController();
        }
        return m_Instance;
    }

    private GameServerController()
    {
    }

    public void SetCSRF(string _CSRF)
    {
        this.m_CSRF = _CSRF;
        // ScInit asks for the saved game on its next Update.
        ScInit init = ScInit.GetInstance();
        if (init != null)
        {
            init.ReceivedCSRF();
        }
    }

    public void SetGameName(string _GameName)
    {
        this.m_GameName = _GameName;
    }

    public void SetServerURL(string _ServerURL)
    {
        this.m_ServerURL = _ServerURL;
    }

    /// <summary>
    /// Starts fetching the saved game; the answer arrives in a later frame.
    /// </summary>
    public void CompleteInitialization()
    {
        GameObject host = new GameObject("GameServerController");
        UnityEngine.Object.DontDestroyOnLoad(host);
        GameServerRunner runner = host.AddComponent<GameServerRunner>();
        runner.StartCoroutine(this.LoadUserGameStatus(host));
    }

    /// <summary>
    /// GET on the server URL with the token in the "X-CSRF-Token" header. The body is a
    /// UserGameStatus in JSON; an empty body or "null" means the server holds no game yet.
    /// </summary>
    private IEnumerator LoadUserGameStatus(GameObject _Host)
    {
        Debug.Log("GameServerController: loading " + this.m_GameName + " from " + this.m_ServerURL);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("X-CSRF-Token", this.m_CSRF);
        WWW request = new WWW(this.m_ServerURL, null, headers);
        yield return request;

        ScInit init = ScInit.GetInstance();
        try
        {
            if (request.error != null)
            {
                throw new Exception("Loading the saved game failed: " + request.error);
            }
            UserGameStatus ugs = null;
            string body = request.text == null ? string.Empty : request.text.Trim();
            if (body.Length > 0 && body != "null")
            {
                Dictionary<string, object> data = MiniJSON.Json.Deserialize(body) as Dictionary<string, object>;
                if (data == null)
                {
                    throw new Exception("The saved game is not a JSON object");
                }
                ugs = UserGameStatus.FromJsonDict(data);
            }
            PrefMgr.LoadRemotePrefs(ugs);
            Debug.Log("GameServerController: saved game loaded");
            if (init != null)
            {
                init.ReceivedGetData();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("GameServerController: " + e.Message);
            if (init != null)
            {
                init.SetUnknownError(e);
            }
        }
        UnityEngine.Object.Destroy(_Host);
    }
}

/// <summary>
/// Hidden host that runs GameServerController's request coroutine.
/// </summary>
public class GameServerRunner : MonoBehaviour
{
}
