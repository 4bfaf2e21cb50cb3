/*
 * Keeps the selected profile in static fields and stores the list of profile file names in
 * PlayerPrefs under the key "Players". Creating, loading, renaming and saving all go through the
 * avatar's m_Filename, which names a PlPlayerStatus save and is also the entry kept in that list.
 * Save writes the status, adds the name to the list if missing, flushes prefs and notifies
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlPlayerMgr
{
    static public PlPlayerStatus m_CurrentPlayer;
    static public PlPlayerAvatar m_CurrentPlayerAvatar = null;
    static private Texture2D  m_CurrentPlayerAvatarTex;
    static public bool m_IsPlayerSelected = false;

    static public void Start()
    {
    }
    
    /// <summary>
    /// Entries that fail to parse are skipped instead of failing the whole list.
    /// </summary>
    static public List<PlPlayerAvatar> GetLPlayer()
    {
        List<string> LStatusFiles = ListStatusFiles();
        
        List<PlPlayerAvatar> LPlayerAvatar = new List<PlPlayerAvatar>();
        
        foreach(string LongFilename in LStatusFiles)
        {
            PlPlayerAvatar PlayerAvatar = new PlPlayerAvatar();
            if(PlayerAvatar.CreateFromLongFilename(LongFilename))
            {
                LPlayerAvatar.Add(PlayerAvatar);
            }
        }
        
        return LPlayerAvatar;
    }
    
    /// <summary>
    /// Lazily loads and caches the texture; when the cache is empty, m_CurrentPlayerAvatar must be
    /// set.
    /// </summary>
    static public Texture2D GetCurrentAvatarTex()
    {
        if(m_CurrentPlayerAvatarTex == null)
        {
            m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
        }
        
        return m_CurrentPlayerAvatarTex;
    }
    
    /// <summary>
    /// Reuses an existing avatar object but always starts a fresh status, which is written to disk
    /// at once.
    /// </summary>
    static public void CreatePlayer(string _Name, int _ImageNum)
    {
        // Create player in memory
        if(m_CurrentPlayerAvatar == null)
        {
           m_CurrentPlayerAvatar = new PlPlayerAvatar();
        }
        
        m_CurrentPlayerAvatar.SetNameAndTextureChoice(_Name, _ImageNum);
        m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
        
        m_CurrentPlayer = new PlPlayerStatus();
        
        // Save player on disk
        SaveCurrentPlayer();
    }
    
    static public void ModifyCurrentPlayer(string _Name, int _ImageNum)
    {
        // Both file names are taken before SetNameAndTextureChoice overwrites m_Filename, because
        // the old one is needed to update the list and rename the saved status.
        StatusMgr.m_Inst.ChangeCurrentUserName(m_CurrentPlayerAvatar.m_Name, _Name);
        string OldName = m_CurrentPlayerAvatar.m_Filename;
        string NewName = PlPlayerAvatar.GetFileName(_Name, _ImageNum);

        ReplacePlayerNameInPlayerList(OldName, NewName);

        PlPlayerStatus.Rename(NewName, OldName);

        m_CurrentPlayerAvatar.SetNameAndTextureChoice(_Name, _ImageNum);
        m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
        
        // Save player on disk
        SaveCurrentPlayer();
    }

    /// <summary>
    /// The new name is appended even when the old one was absent, so the list gains the entry
    /// either way.
    /// </summary>
    static void ReplacePlayerNameInPlayerList(string _oldName, string _newName)
    {
        List<string> LStatusFiles = ListStatusFiles();
        if (LStatusFiles.Contains(_oldName) == true)
            LStatusFiles.Remove(_oldName);
        
        LStatusFiles.Add(_newName);
        
        SetStatusFiles(LStatusFiles);
    }
    
    static public void DestroyCurrentPlayer()
    {
        // Destroy player save
        if(m_CurrentPlayerAvatar == null )
        {
            return;
        }
        
        PlPlayerStatus.Destroy(m_CurrentPlayerAvatar.m_Filename);
        // Destroy player in memory
        Destroy(m_CurrentPlayerAvatar);
    }

    static public void SetNoPlayer()
    {
        // Destroy player in memory
        m_CurrentPlayerAvatar = null;
        m_CurrentPlayer = null;
    }

    static public void CloseAllCurrentPlayer()
    {
        if (m_CurrentPlayer == null)
        {
            return;
        }
        
        SaveCurrentPlayer();
    }
    
    static public void OpenAllCurrentPlayer()
    {
        if (m_CurrentPlayer == null)
        {
            return;
        }
        
        SaveCurrentPlayer();
    }

    /// <summary>
    /// Keeps an existing status object and loads into it; data is read only when the file name is
    /// already listed, and the name is then added to the list if missing.
    /// </summary>
    static public void LoadPlayer(PlPlayerAvatar _PlayerAvatar)
    {
        if(_PlayerAvatar == null)
        {
            throw new System.Exception("Null argument _PlayerAvatar");
        }
        // Create memory instance for current player
        if(m_CurrentPlayer == null)
        {
            m_CurrentPlayer = new PlPlayerStatus();
        }
        
        m_CurrentPlayerAvatar = _PlayerAvatar;
        m_CurrentPlayerAvatarTex = (Texture2D)Resources.Load(m_CurrentPlayerAvatar.m_TexName);
        
        Load(m_CurrentPlayer, m_CurrentPlayerAvatar);
        
        UpdatePlayerList(_PlayerAvatar);
        m_IsPlayerSelected = true;
    }
    
    public static void SaveCurrentPlayer()
    {
        if (m_CurrentPlayer == null)
        {
            return;
        }
       
        Save(m_CurrentPlayer, m_CurrentPlayerAvatar);
    }

    /// <summary>
    /// Pads the stored list with defaults up to the allowed profile count: with one stored entry
    /// and a maximum of 3, "Player2_1.txt" and "Player3_1.txt" are added. The padding is not
    /// written back here.
    /// </summary>
    static private List<string> ListStatusFiles()
    {
        List<string> LFiles = PlayerPrefsX.GetStringList("Players");

        // Ensure we have max users profile
        for(int i = LFiles.Count; i < PrefMgr.GetMaxAllowedProfiles(); ++i)
        {
            LFiles.Add(("Player" + (i + 1)) + "_1.txt");
        }

        return LFiles;
    }
    
    static private void SetStatusFiles(List<string> _Files)
    {
        // An empty list removes the key instead of storing an empty list.
        if(_Files.Count == 0)
        {
            PreviewLabs.PlayerPrefs.DeleteKey("Players");
        }
        else
        {
            PlayerPrefsX.SetStringList("Players", _Files);
        }
    }
    
    /// <summary>
    /// Drops the file name from the list if present, deletes the saved status and flushes prefs.
    /// </summary>
    static private void Destroy(PlPlayerAvatar _PlayerAvatar)
    {
        List<string> LStatusFiles = ListStatusFiles();
        if (LStatusFiles.Contains(_PlayerAvatar.m_Filename) == true)
        {
            LStatusFiles.Remove(_PlayerAvatar.m_Filename);
            
            SetStatusFiles(LStatusFiles);
        }
        
        PlPlayerStatus.Destroy(_PlayerAvatar.m_Filename);
        
        // Save changes
        PreviewLabs.PlayerPrefs.Save();
    }
    
    static private void Load(PlPlayerStatus _Status, PlPlayerAvatar _PlayerAvatar)
    {
        List<string> LStatusFiles =  ListStatusFiles();
        if (LStatusFiles.Contains(_PlayerAvatar.m_Filename) == true)
        {
            _Status.Load(_PlayerAvatar.m_Filename);
        }
    }
    
    static private void UpdatePlayerList(PlPlayerAvatar _PlayerAvatar)
    {
        List<string> LStatusFiles =  ListStatusFiles();
        if (!LStatusFiles.Contains(_PlayerAvatar.m_Filename) )
        {
            LStatusFiles.Add(_PlayerAvatar.m_Filename);
            
            SetStatusFiles(LStatusFiles);
        }
    }
    
    /// <summary>
    /// The flush makes the status and list changes persistent before listeners are told that
    /// profiles were saved.
    /// </summary>
    static private void Save(PlPlayerStatus _Status, PlPlayerAvatar _PlayerAvatar)
    {
        _Status.Save(_PlayerAvatar.m_Filename);
        
        UpdatePlayerList(_PlayerAvatar);
        
        // Save changes
        PreviewLabs.PlayerPrefs.Save();

        NotifyMgr.Instance.OnAfterSavePrefs("Profiles");

    }
}
