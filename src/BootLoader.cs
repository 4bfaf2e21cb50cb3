using UnityEngine;
using System.Collections.Generic;
using Object=UnityEngine.Object;

/**
 * BootLoader
 * First Scene Object to be use
 * It instance a Prefab  and see if it does not yet exist
 **/
public class BootLoader : MonoBehaviour 
{
	public Object prefab;		// the prefab to instance
	public string key;			// key to instance object already instanced or not
	
	/// <summary>
	/// Static, so it outlives scene loads; returning to the boot scene finds the key and skips a
	/// second copy.
	/// </summary>
	static Dictionary<string,GameObject> instances = new Dictionary<string, GameObject>();
	
	void Awake () 
	{
		if(prefab!=null)
		{
			GameObject go=null;
			// A null key throws here; each key maps to at most one live object.
			if(!instances.ContainsKey(key))
			{
				go = (GameObject)Instantiate(prefab);
				go.name=key;
				DontDestroyOnLoad(go);
				instances[key]=go;
			}
		}
	}

	public void DestroyInstantiated()
	{
		if (instances.ContainsKey(key))
		{
			GameObject go = instances[key];
			// Removed before Destroy so the key can be instantiated again later.
			instances.Remove(key);

			Debug.Log("Destroying BootLoader: " + key);

			Destroy (go);
		}
	}

	public static void DestroyAll()
	{
		foreach(var instance in instances.Values)
		{
			Destroy(instance);
		}
		// Cleared after the loop; removing inside the foreach would break enumeration.
		instances.Clear();
	}
}
