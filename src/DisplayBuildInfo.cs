/*
 * Writes the build product id and full version, separated by a space, into this object's Text once
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes Unity add a Text component, so the lookup in Start finds one.
/// </summary>
[RequireComponent(typeof(Text))]
public class DisplayBuildInfo : MonoBehaviour {
	private Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();
		text.text = BuildEnv.instance.GetBuildProductId () + " " + BuildEnv.instance.GetFullVersionNumber ();
	}
}
