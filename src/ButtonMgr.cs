/*
 * Keeps a registry of Button objects, and only for buttons whose layer is enabled does it forward
 * Unity's Update, FixedUpdate and OnGUI calls to them and answer hit tests. Adds and removals are
 * queued, and Update applies both queues once per frame before updating the buttons. ClearCache
 * can apply the removal queue immediately. Pok caches its hit results per frame and per position.
 * Update also finds a "LoadAnim" GOLoader once, and OnGUI renders that loader's camera after the
 * buttons are drawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;


public class ButtonMgr : MonoSingleton<ButtonMgr>
{
    /// <summary>
    /// Live buttons, which are updated, drawn and hit-tested. Only the constructor, Update and
    /// ClearCache change this list; every other method works through the two queues below.
    /// </summary>
    public List<Button> m_BtList;
    /// <summary>
    /// Buttons waiting to go live. The next Update pass appends them to m_BtList. ClearCache can
    /// also take a button out of here if it is also queued for removal.
    /// </summary>
    public List<Button> m_BtListToAdd = new List<Button>();
    /// <summary>
    /// Buttons waiting to be destroyed. Entries may repeat, because Update destroys a button only
    /// while it is still in m_BtList, so a second entry for the same button is skipped.
    /// </summary>
    public List<Button> m_BtListToRemove = new List<Button>();
    /// <summary>
    /// When false, Update neither applies the queues nor updates buttons. FixedUpdate, OnGUI and
    /// Pok still run.
    /// </summary>
    private Boolean m_IsActive = true;

    /// <summary>
    /// Names of enabled layers. A button whose Layer is not in this list is skipped by Update,
    /// FixedUpdate, OnGUI and Pok.
    /// </summary>
    private List<String> m_LLayers;
    /// <summary>
    /// ClearAllBt leaves buttons on these layers in place unless it is called with _ForceAllLayers.
    /// </summary>
    private List<String> m_LPermanentLayers = new List<String> { "DebugConsole", "HidePanel", "DebugPanel" };

    /// <summary>
    /// Time.time of the last Update pass that was processed. It lets that pass run at most once for
    /// each distinct time value.
    /// </summary>
    private float m_TimeStamp = 0;
    private float m_PokTimeStamp = 0;
    /// <summary>
    /// Results of Pok for each exact position queried since m_PokTimeStamp. The cache is emptied
    /// when Time.time changes.
    /// </summary>
    private Dictionary<Vector2, Boolean> m_PokHist = new Dictionary<Vector2, bool>();
    
    /// <summary>
    /// Static fields, so every ButtonMgr shares the loader once Update has found it.
    /// </summary>
    private static GOLoader m_Loader = null;
    private static Camera m_LoadCam = null;

    public ButtonMgr()
    {
        m_BtList = new List<Button>();
    }

    private void Awake()
    {
        // By default, the main layer is available.
        this.m_LLayers = new List<String>();
        SetLayerEnabled("Main", true);
    }

    public void SetActive(Boolean _Value)
    {
        this.m_IsActive = _Value;
    }

    /// <summary>
    /// Returns false for null, or when a button with the same name is already live or pending and
    /// this button is not queued for removal. An empty _layer keeps the button's current Layer.
    /// Note that the name check and the removal-queue check differ: a different button object that
    /// shares a name with a button queued for removal passes the test and is queued as a new add.
    /// </summary>
    public Boolean AddButton(Button _bt, String _layer = "")
    {
        if (_bt != null)
        {
            // A button that is queued for removal can be added again, so removing and re-adding
            // in the same frame keeps it.
            if (!ButtonExists(_bt) || m_BtListToRemove.Contains(_bt))
            {
                if (_layer != String.Empty)
                {
                    _bt.Layer = _layer;
                }
                // The button is already live and only queued for removal, so cancelling the
                // removal is enough. RemoveAll drops every duplicate entry.
                if (this.m_BtList.Contains(_bt))
                {
                    this.m_BtListToRemove.RemoveAll(b => b == _bt);
                }
                else
                {
                    this.m_BtListToAdd.Add(_bt);
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by m_BtName, not by reference, so any button with the same name counts as existing.
    /// </summary>
    public Boolean ButtonExists(Button _bt)
    {
        if (_bt != null)
        {
            return (this.ButtonExists(_bt.m_BtName));
        }

        return false;
    }

    /// <summary>
    /// Searches live and pending-add buttons. A button queued for removal is still live until
    /// Update runs, so it still counts here.
    /// </summary>
    public Boolean ButtonExists(String _name)
    {
        for (Int32 i = 0; i < this.m_BtList.Count; i++)
        {
            if (this.m_BtList[i].m_BtName == _name) { return true; }
        }
        for (Int32 i = 0; i < this.m_BtListToAdd.Count; i++)
        {
            if (this.m_BtListToAdd[i].m_BtName == _name) { return true; }
        }
        return false;
    }
    /// <summary>
    /// Returns true even when the named button is already queued for removal; it is queued again.
    /// </summary>
    public Boolean RemoveButton(String _name)
    {
        if (this.ButtonExists(_name))
        {
            // GetButton can return a button that is only pending. That button is not in m_BtList
            // yet, so it is taken off the pending list and destroyed here.
            Button bt = this.GetButton(_name);
            if (this.m_BtListToAdd.Remove(bt))
            {
                bt.DestroyBt();
            }
            else
            {
                this.m_BtListToRemove.Add(bt);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches by reference and only against live buttons, so a button that is only pending add
    /// returns false here. The overload that takes a name handles that case.
    /// </summary>
    public Boolean RemoveButton(Button _bt)
    {
        if (this.m_BtList.Contains(_bt))
        {
            this.m_BtListToRemove.Add(_bt);
            return true;
        }
        return false;
    }

    // Returns a button which responds to this name
    public Button GetButton(Button _bt)
    {
        return this.GetButton(_bt.m_BtName);
    }
    // Returns a button which responds to this name
    public Button GetButton(String _name)
    {
        if (this.ButtonExists(_name))
        {
            for (Int32 i = 0; i < this.m_BtList.Count; i++)
            {
                if (this.m_BtList[i].m_BtName == _name)
                {
                    return this.m_BtList[i];
                }
            }
            for (Int32 i = 0; i < this.m_BtListToAdd.Count; i++)
            {
                if (this.m_BtListToAdd[i].m_BtName == _name)
                {
                    return this.m_BtListToAdd[i];
                }
            }
        }
        return null;
    }

    // Enables or hides buttons on a layer
    public void SetLayerEnabled(String _Layer, Boolean _Enabled)
    {

        if (!_Enabled)
        {
            this.m_LLayers.Remove(_Layer);
        }
        else if (!this.m_LLayers.Contains(_Layer))
        {
            m_LLayers.Add(_Layer);
        }
    }

    void Update()
    {
        // The lookup by name runs every frame until a GOLoader is found, including frames where
        // m_IsActive is false.
        if (m_Loader == null)
        {
            GameObject loadAnimGO = GameObject.Find("LoadAnim");
            if (loadAnimGO != null)
            {
                m_Loader = loadAnimGO.GetComponent<GOLoader>();
                if (m_Loader != null)
                {
                    m_LoadCam = m_Loader.m_Cam;
                }
            }

        }

        if (!this.m_IsActive)
        {
            return;
        }

        if (m_TimeStamp != Time.time) // Needed As the same button could be updated several times in different layers
        {
            // Order within the pass: queued removals are destroyed and dropped first, then pending
            // adds become live, then each activated button on an enabled layer gets its Update.
            m_TimeStamp = Time.time;
            for (Int32 i = 0; i < this.m_BtListToRemove.Count; i++)
            {
                // The Contains check stops a button that is already gone, or a repeated entry,
                // from being destroyed a second time.
                if (this.m_BtListToRemove[i] != null && (this.m_BtList.Contains(m_BtListToRemove[i])))
                {
                    this.m_BtListToRemove[i].DestroyBt();
                    this.m_BtList.Remove(m_BtListToRemove[i]);
                }
            }
            this.m_BtListToRemove.Clear();

            // Buttons added here get their first Update in this same pass, by the loop below.
            for (Int32 i = 0; i < this.m_BtListToAdd.Count; i++)
            {
                this.m_BtList.Add(m_BtListToAdd[i]);
            }
            this.m_BtListToAdd.Clear();
            for (Int32 i = 0; i < this.m_BtList.Count; i++)
            {
                if (this.m_BtList[i] != null && this.m_BtList[i].m_Activated)
                {
                    if (this.m_LLayers.Contains(this.m_BtList[i].Layer))
                    {
                        this.m_BtList[i].Update();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike Update, this runs without checking m_IsActive and without applying the queues.
    /// </summary>
    void FixedUpdate()
    {
        for (Int32 i = 0; i < this.m_BtList.Count; i++)
        {
            if (this.m_BtList[i] != null && this.m_BtList[i].m_Activated)
            {
                if (this.m_LLayers.Contains(this.m_BtList[i].Layer))
                {
                    this.m_BtList[i].FixedUpdate();
                }
            }
        }
    }

    private Boolean IsButtonInPermanentLayer(Button _Bt)
    {
        return m_LPermanentLayers.Contains(_Bt.Layer);
    }

    /// <summary>
    /// Clear all buttons in all layers, but few, which are in permanent layers.
    /// </summary>
    public void ClearAllBt(Boolean _ForceClearCache = false, Boolean _ForceAllLayers = false)
    {
        for (Int32 i = 0; i < this.m_BtList.Count; i++)
        {
            // Clear all buttons unless they are in permanent layers or no layer are forced.
            if (_ForceAllLayers || !IsButtonInPermanentLayer(m_BtList[i]))
            {
                this.m_BtListToRemove.Add(this.m_BtList[i]);
            }
        }

        if (_ForceClearCache)
        {
            ClearCache();
        }
    }

    
    /// <summary>
    /// Draws only buttons that are activated, visible, on an enabled layer and marked m_SelfDraw.
    /// Other buttons are expected to be drawn by their owners.
    /// </summary>
    void OnGUI()
    {
        for (Int32 i = 0; i < this.m_BtList.Count; i++)
        {
            if (this.m_BtList[i] != null && this.m_BtList[i].m_Activated && this.m_BtList[i].IsVisible)
            {
                if (this.m_LLayers.Contains(this.m_BtList[i].Layer))
                {
                    if (this.m_BtList[i].m_SelfDraw)
                    {
                        this.m_BtList[i].Draw();
                    }
                }
            }
        }
        
        
        // Runs after the buttons are drawn, on every OnGUI call, which Unity can make several
        // times per frame.
        if ( m_LoadCam != null )
            m_LoadCam.Render();
    }

    /// <summary>
    /// Applies the removal queue immediately. A queued button is destroyed if it was live or still
    /// pending add. Unlike Update, this does not bring pending adds live.
    /// </summary>
    public void ClearCache()
    {
        for (Int32 i = 0; i < this.m_BtListToRemove.Count; i++)
        {
            // The || short-circuits, so the pending list is searched only when the button was not
            // live.
            if (this.m_BtList.Remove(this.m_BtListToRemove[i]) || this.m_BtListToAdd.Remove(this.m_BtListToRemove[i]))
            {
                this.m_BtListToRemove[i].DestroyBt();
            }
        }
        this.m_BtListToRemove.Clear();
    }


    /// <summary>
    /// Returns true as soon as any live button on an enabled layer reports a hit at _pos. Later
    /// buttons are not tested once one hits. The answer is cached for the exact Vector2 until
    /// Time.time changes, so a repeat query in the same frame returns the cached value without
    /// testing any button.
    /// </summary>
    public Boolean Pok(Vector2 _pos)
    {
        if (Time.time != m_PokTimeStamp)
        {
            m_PokTimeStamp = Time.time;
            m_PokHist.Clear();
        }

        if (m_PokHist.ContainsKey(_pos))
        {
            return m_PokHist[_pos];
        }

        for (Int32 i = 0; i < this.m_BtList.Count; i++)
        {
            if (this.m_LLayers.Contains(this.m_BtList[i].Layer))
            {
                if (this.m_BtList[i].Pok(_pos))
                {
                    m_PokHist.Add(_pos, true);
                    return true;
                }
            }
        }

        m_PokHist.Add(_pos, false);
       
        return false;
    }
}
