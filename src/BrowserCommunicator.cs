/*
 * Wraps a key and value in a KeyValue and routes it through FlashToUnity to
 * FlashBinding.NotifyKeyValue.
 */
using UnityEngine;

public class BrowserCommunicator
{
	public static void InitCommunication()
	{
	}

	private static void notifyUnity(string _Key, string _Value)
	{
		KeyValue data = new KeyValue();
		data.key = _Key;
		data.val = _Value;
		FlashToUnity.notify("FlashBinding", "NotifyKeyValue", data);
	}
}
