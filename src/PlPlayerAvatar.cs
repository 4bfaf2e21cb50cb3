/*
 * Holds a profile's display name and avatar index and derives the save file name from them as
 * name, underscore, index and ".txt". It can be rebuilt from that file name or from a two-entry
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlPlayerAvatar
{
    public string m_Name = "new";
    public string m_TexName = "Std/Tex/Avatars/avatarNeutre";
    public int m_TexNum = 1;
    public string m_Filename = "new_1";
    
    static public int GetNbTexture()
    {
        return 26;
    }
    
    static public string GetTextureName(int which)
    {
        return "Std/Tex/Avatars/avatarNeutre";
    }
    
    /// <summary>
    /// Example: "Bob" and 3 give "Bob_3.txt".
    /// </summary>
    static public string GetFileName(string _Name, int _TexNum)
    {
        return _Name + "_" + _TexNum + ".txt";
    }
    
    public void SetNameAndTextureChoice(string _Name, int _TexNum)
    {
        m_Name = _Name;
        m_TexNum = _TexNum;
        m_TexName = GetTextureName(_TexNum);
        m_Filename = GetFileName(_Name, _TexNum);
    }

    public Dictionary<string, object> ToJsonDict()
    {
        return new Dictionary<string, object>(2) { { "name", m_Name }, { "avatarIdx", m_TexNum } };
    }

    /// <summary>
    /// The cast needs avatarIdx stored as a boxed int; any other numeric type throws
    /// InvalidCastException.
    /// </summary>
    public static PlPlayerAvatar FromJsonDict(Dictionary<string, object> dict)
    {
        string name = (string)dict["name"];
        int avatarIdx = (int)dict["avatarIdx"];
        PlPlayerAvatar result = new PlPlayerAvatar();
        result.SetNameAndTextureChoice(name, avatarIdx);
        return result;
    }
    
    public bool CreateFromLongFilename(string _LongFilename)
    {
        if(_LongFilename == null)
        {
            Debug.Log("LongFilename null in CreateFromLongFilename()");
            return false;
        }
        
        int Lastindex = _LongFilename.LastIndexOf("/");
        int LastPointIndexP1 = _LongFilename.LastIndexOf(".");
        if(LastPointIndexP1 == -1)
        {
            Debug.Log("LongFilename does not contain a dot : (" + _LongFilename + ") in CreateFromLongFilename()");
            return false;
        }
        // Takes the text between the last slash and the last dot; with no slash Lastindex is -1,
        // so it starts at index 0. Example: "dir/Red_Fox_4.txt" gives "Red_Fox_4".
        string Filename = _LongFilename.Substring(Lastindex + 1, LastPointIndexP1 - Lastindex - 1);
        
        string Name;
        string TexNum;
        
        int LastUnderScoreIndex = Filename.LastIndexOf("_");
        if(LastUnderScoreIndex == -1)
        {
            Debug.Log("LongFilename does not contain a _ : (" + _LongFilename + ") in CreateFromLongFilename()");
            return false;
        }
       
        // Splitting at the last underscore lets names contain underscores: "Red_Fox_4" gives name
        // "Red_Fox" and index 4, and a non-numeric suffix makes int.Parse throw.
        Name = Filename.Substring(0, LastUnderScoreIndex);
        TexNum = Filename.Substring(LastUnderScoreIndex + 1);

        this.SetNameAndTextureChoice(Name, int.Parse(TexNum));
        
        return true;
    }

}
