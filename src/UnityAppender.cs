/*
 * Sends each log line to the Unity console through Debug.Log.
 */
using UnityEngine;


public class UnityAppender : Appender
{
    public void Log(string _Message)
    {
        Debug.Log(_Message);
    }
}
