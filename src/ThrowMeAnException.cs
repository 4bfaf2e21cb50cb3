/*
 * Two seconds after Start, a coroutine throws an exception four nested calls deep, giving a logged
 * exception with a stack trace.
 */
using System;
using UnityEngine;
using System.Collections;
public class ThrowMeAnException: MonoBehaviour
{
    void Awake() {
    }

    void Start()
    {
        StartCoroutine(Boom());
    }

    IEnumerator Boom() { yield return new WaitForSeconds(2); First(); }
    void First() { Second(); }
    void Second() { Third(); }
    void Third() { Fourth(); }
    void Fourth() { throw new Exception("Boom!"); }
}
