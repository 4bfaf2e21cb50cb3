/*
 * Lazily created singleton that keeps the loaded level descriptions. Levels are read through
 * FileUtil as JSON, either a whole directory or one file, and are looked up by name. The editor
 * level is built from a rule manager and stored in a static field.
 */
using UnityEngine;
using System.Collections.Generic;
public class LevelPtoBk{
    public List<LevelPto> m_LLevelPto;
    public static LevelPto m_LevelPtoEditor;

    public static LevelPtoBk Inst{
        get{
            if (m_Inst == null) {
                m_Inst = new LevelPtoBk();
            }
            return m_Inst;
        }
    }
    private static LevelPtoBk m_Inst=null;

    private LevelPtoBk(){
        m_LLevelPto = new List<LevelPto>();
    }
    /// <summary>
    /// Appends to the list, so loading the same directory twice stores duplicates; GetLevelPto then
    /// returns the first with that name.
    /// </summary>
    public void LoadListLevel(string _pathDir,bool _interne = true){
        List<LevelPto> ltemp=new List<LevelPto>();
        ltemp = FileUtil.LoadJsonDirectory(new LevelPto(), _pathDir, _interne);
        m_LLevelPto.AddRange(ltemp);
    }

    /// <summary>
    /// Runs ColorMgr.Init before every load and does not store the result; LoadAndStoreLevel adds
    /// it only when it is not null.
    /// </summary>
    public static LevelPto LoadLevel(string _pathFile,bool _interne){
        ColorMgr.Init();
        LevelPto resPto=new LevelPto();
        resPto=FileUtil.LoadJson(new LevelPto(), _pathFile, _interne);

        return resPto;
    }
    public LevelPto LoadAndStoreLevel(string _pathFile,bool _interne){
        LevelPto resPto=new LevelPto();
        resPto=LoadLevel(_pathFile, _interne);
        if (resPto != null) {
            m_LLevelPto.Add(resPto);
        }
        return resPto;
    }

    public LevelPto GetLevelPto(string _name){
        for ( int i = 0; i < m_LLevelPto.Count; i++) {
            if (m_LLevelPto[i].m_Name == _name) {
                return m_LLevelPto[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lists each rule's name as an active tool and starts with no elements. The editor level goes
    /// into the static field, not into m_LLevelPto, so GetLevelPto does not find it.
    /// </summary>
    public void CreatePtoEditor(RlMgr _RlMgr){
        m_LevelPtoEditor = new LevelPto();
        m_LevelPtoEditor.m_Name = "Editor";
        List<RlBase> LRl = _RlMgr.m_LRule;
        m_LevelPtoEditor.m_LActiveTool = new List<string>();
        for ( int i = 0; i < LRl.Count; i++) {
            m_LevelPtoEditor.m_LActiveTool.Add(LRl[i].m_Name);
        }           
        m_LevelPtoEditor.m_LStartingElt = new List<EltBase>();        
    }
}
