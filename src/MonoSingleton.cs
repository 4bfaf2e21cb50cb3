/*
 * Gives each MonoBehaviour type T a static Instance that is found lazily with FindObjectOfType and
 * then cached; while no such object exists it stays null and the search repeats on each access.
 */
using System;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Instance
	{
		get
		{
			if (MonoSingleton<T>.m_instance == null)
			{
				T t = (UnityEngine.Object.FindObjectOfType(typeof(T)) as T);
				if (t != null)
				{
					MonoSingleton<T>.m_instance = t;
				}
			}
			return MonoSingleton<T>.m_instance;
		}
	}
}
