/*
 * Finds a scene GameObject by name and calls the named method on its components through
 * SendMessage. If no such object exists, it logs an error and returns.
 */
using UnityEngine;

public class FlashToUnity
{
    public static void notify(string objectName, string name, object data)
    {
        Debug.Log("NOTIFY: " + objectName + " " + name + " " + data);
        GameObject obj = GameObject.Find(objectName);

        if (obj == null)
        {
            Debug.LogError("Object " + objectName +" not found");
            return;
        }

        obj.SendMessage(name, data);
    }
}
