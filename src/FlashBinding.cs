/*
 * Receives key/value messages delivered by name and dispatches them by key. The init.X-CSRF-Token,
 * init.gameName and init.serverURL values go to the matching setters on the GameServerController
 * instance. init.complete and init.error are only logged, and any other key is logged as an error.
 * Start calls BrowserCommunicator.InitCommunication.
 */
using UnityEngine;

public class FlashBinding : MonoBehaviour
{
	/// <summary>
	/// The method name must match the string passed to FlashToUnity.notify, which reaches this
	/// method through SendMessage.
	/// </summary>
	public void NotifyKeyValue(KeyValue data)
	{
		string key = data.key;
		string val = data.val;
		Debug.Log("FlashBinding: KEY " + key + ": " + val);
		if (key.Equals("init.complete"))
		{
			Debug.Log("Completed Flash bridge registration");
		}
		else if (key.Equals("init.X-CSRF-Token"))
		{
      GameServerController.GetInstance().SetCSRF(val);
		}
		else if (key.Equals("init.gameName"))
		{
      GameServerController.GetInstance().SetGameName(val);
		}
		else if (key.Equals("init.serverURL"))
		{
      GameServerController.GetInstance().SetServerURL(val);
		}
		else if (key.Equals("init.error"))
		{
			Debug.LogError("Initialization error: " + val);
		}
		else
		{
			Debug.LogError("KEY " + key + " " + val);
		}
	}

	void Start()
	{
		BrowserCommunicator.InitCommunication();
	}
}
