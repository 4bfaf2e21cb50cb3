/*
 * Starts downloads with Unity's WWW class, each awaited in a coroutine on the instance stored in
 * m_Inst, and tracks them in shared static lists. Start must run before any download call, because
 * it creates the lists. A finished request leaves m_CurrentDownload. On success, DownloadSaveFile
 * writes the bytes to disk before calling the callback. On error, the request is logged and added
 * to m_DownloadCanceld, and no callback runs.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 162
public class DownloadMgr : MonoBehaviour
{
    public delegate void VoidDelegateWWW(WWW _www);

    public static List<WWW> m_DownloadFinished;
    public static List<WWW> m_DownloadCanceld;
    public static List<WWW> m_CurrentDownload = null;

    public static DownloadMgr m_Inst;
    public static bool m_ShowDebug;

    // Use this for initialization
    public void Start ()
    {
        m_CurrentDownload = new List<WWW>();
        m_DownloadFinished = new List<WWW>();
        m_DownloadCanceld = new List<WWW>();
        m_Inst = this;
    }
	
	// Update is called once per frame
	public void Update () 
	{
	}
    public bool DownloadSaveFile(string _urlFile, string _savePath, VoidDelegateWWW _AfterDownload = null)
    {
        // With no network, no request is made and the result is false, so the caller's callback
        // never runs.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            WWW toDownload = new WWW(_urlFile);
            m_CurrentDownload.Add(toDownload);
            StartCoroutine(DownloadSave_LL(toDownload, _savePath, _AfterDownload));
            return true;
        }
        return false;
    }

    public bool DownloadFile(string _url, bool _local = false,VoidDelegateWWW _AfterDownload = null)
    {
        if (_local || Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (_local)
            {
                _url = "file://" + _url;
            }
            WWW toDownload = new WWW(_url);
            m_CurrentDownload.Add(toDownload);
            StartCoroutine(Download_LL(toDownload, _AfterDownload));
            return true;
        }
        return false;   
    }

    IEnumerator Download_LL(WWW www, VoidDelegateWWW _AfterDownload = null)
    {
        // Yielding a WWW resumes the coroutine once the request is done.
        yield return www;
        m_CurrentDownload.Remove(www);
        if (www.error == null)
        {
            if (_AfterDownload != null)
            {
                _AfterDownload(www);
            }
        }
        else
        {
            UnityEngine.Debug.Log("Erreur telechargement :" + www.url);
            m_DownloadCanceld.Add(www);
        }
    }

    IEnumerator DownloadSave_LL(WWW www, string _savePath, VoidDelegateWWW _AfterDownload = null)
    {
        yield return www;
        m_CurrentDownload.Remove(www);
        if (www.error == null)
        {
            // Save removes the entry again right after writing the file.
            m_DownloadFinished.Add(www);
            Save(www,_savePath);
            if (_AfterDownload != null)
            {
                _AfterDownload(www);
            }
        }
        else
        {
            m_DownloadCanceld.Add(www);
            UnityEngine.Debug.Log("Erreur telechargement :"+ www.url);
        }
    }

    bool Save(WWW _file,string _path)
    {
        if (_file.error == null)
        {
            // WriteAllBytes creates the file at _path or overwrites an existing one.
            File.WriteAllBytes(_path, _file.bytes);
            m_DownloadFinished.Remove(_file);
            return true;
        }
        return false;
    }


    #region "OnGUI"
    void OnGUI()
    {
        
    }
    #endregion
}
