/*
 * Static helper that tells whether two System.Type values are equal, compared with ==.
 */
using UnityEngine;

public class TypeEqualsUtil {

	public static bool Equals(System.Type a, System.Type b)
	{
		return a == b;
	}
}
