/*
 * Shows the end video plane and enables the scene's audio. After 20.5 seconds it loads the world
 * map scene through the ScBase instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScVideoEnd : ScBase
{    
   
    public GameObject VideoPlane;

    // Use this for initialization
    void Start()
    {                      
        VideoPlane.SetActive(true);
        GetComponent<AudioSource>().enabled = true;
        StartCoroutine("AutoEnd");
    }
   
    IEnumerator AutoEnd()
    {
        yield return new WaitForSeconds(20.5f);
        m_ScBaseInst.LoadLevel("ScWorldMap",true);      
    }

   
}
