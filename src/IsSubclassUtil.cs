/*
 * Static wrapper over Type.IsSubclassOf, which returns false when both types are identical.
 */
using UnityEngine;

public class IsSubclassUtil {

	public static bool IsSubclassOf(System.Type a, System.Type b)
	{
		return a.IsSubclassOf(b);
	}
}
