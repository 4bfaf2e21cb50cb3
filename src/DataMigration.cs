/*
 * Moves each player's chapter files from a folder named after the player, under the persistent
 * data path, into StatusMgr, then deletes that folder. Migration runs from Awake, and the
 * component destroys itself in Start.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataMigration : MonoBehaviour
{
    private string m_DataPath;

    void Start()
    {
        Destroy(this);
    }

    void Awake()
    {      
        m_DataPath = Application.persistentDataPath;
        Migrate();
    }

    public void Migrate()
    {
        List<PlPlayerAvatar> lPlayer = PlPlayerMgr.GetLPlayer();

        Debug.Log("--------------------------Start MIGRATION----------------------------------");
        foreach (PlPlayerAvatar Player in lPlayer)
        {
            Debug.Log(Player.m_Name + " Start Migration");
            // A player is skipped if their folder is missing or StatusMgr's repo key for them
            // already exists in PlayerPrefs, so an imported player is not imported again.
            if (Directory.Exists(m_DataPath + "/" + Player.m_Name) && !PreviewLabs.PlayerPrefs.HasKey(StatusMgr.GetPlayerRepo(Player.m_Name)))
            {
                DirectoryInfo Dir = new DirectoryInfo(m_DataPath + "/" + Player.m_Name);
                List<FileInfo> ListFile = Dir.GetFiles().ToList<FileInfo>();

                StatusMgr.CreatePlayer(Player.m_Name);

                foreach (FileInfo File in ListFile)
                {
                    string DataChapter = System.IO.File.ReadAllText(File.FullName);
                    ChapterStatus ChapterData = new ChapterStatus();
                    ChapterData = ChapterData.Deserialize(MiniJSON.Json.Deserialize(DataChapter) as Dictionary<string, object>);
                    // The chapter is identified by the file name with its extension removed.
                    ChapterPto LoadingLevel = new ChapterPto(Path.GetFileNameWithoutExtension(File.Name));
                    StatusMgr.SaveChapter(Player.m_Name, LoadingLevel, ChapterData);
                }
                Debug.Log(Player.m_Name + "Migration OK!");
                // The folder and its contents are deleted only after the loop has saved every
                // file.
                Directory.Delete(Dir.FullName, true);
            }
            else
            {
                Debug.Log(Player.m_Name + "Migration Canceled!");
            }
        }
        Debug.Log("--------------------------End MIGRATION----------------------------------");
    }
}
