/*
 * Keeps an undo/redo history of the level's element graph. m_LLElt stores cloned snapshots,
 * m_CurrentIndex marks the snapshot matching the board, and m_LCoinsGain records coins earned per
 * step so they can be taken back or granted again. AddNewEvent adds a snapshot only when the graph
 * differs from the current one, discarding any redo steps. Undo and Redo move the index, adjust
 * the move counter and wallet, and rebuild the graph through SetInst. With an empty history
 * AddNewEvent does nothing, so the history must first be seeded, for example through LoadHistory.
 */
using System.Collections.Generic;
using UnityEngine;

public class UndoMgr 
{
	public LvInst m_LvInst;
	public int m_CurrentIndex;
	public List<List<EltBase>> m_LLElt; //mm chose que pour l'inst d'avant !!! 
	/// <summary>
	/// Slot i holds coins earned going from snapshot i to i+1. With 3 snapshots at index 2, a new
	/// snapshot stores the pending coins in slot 2, and undoing back to index 2 removes that
	/// amount.
	/// </summary>
	public List<int> m_LCoinsGain;
	/// <summary>
	/// Accumulates through AddCoinsGain until the next snapshot is taken.
	/// </summary>
	public int m_CrtCoinsGain;
	
	Button m_BtUndo;
	Button m_BtRedo;

	public UndoMgr( LvInst _inst )
	{
		m_CurrentIndex = 0;
		m_LvInst = _inst;
		m_LLElt = new List<List<EltBase>>();
		m_LCoinsGain = new List<int>();
		m_LCoinsGain.Add(0);
		m_CrtCoinsGain = 0;
	}

	public void Init()
	{
		m_BtUndo = new Button("Undo", new Vector2(0.7910156f, 0.07421875f), new Vector2(77, 89));
		m_BtUndo.InputUp += Undo;
		m_BtUndo.InputUp += LvInst.m_Inst.m_ELtGraphMgr.ResetEltMesh;
		m_BtRedo = new Button("Redo", new Vector2(0.8408203f, 0.07421875f), new Vector2(74, 89));
		m_BtRedo.InputUp += Redo;
		m_BtRedo.InputUp += LvInst.m_Inst.m_ELtGraphMgr.ResetEltMesh;

		m_BtUndo.m_Texture = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowLeft");
		m_BtRedo.m_Texture = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowRight");

		// Buttons are created in every mode but registered only for rule input outside Porte
		// mode.
		if(LvInst.m_Inst.m_InputMode == LvInst.InputMode.Rule && m_LvInst.m_Mode != LvInst.Mode.Porte)
		{
			MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtUndo);
			MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtRedo);
		}
	}

    public void SetActive(bool _IsActive)
    {
        m_BtUndo.m_Activated = _IsActive;
        m_BtRedo.m_Activated = _IsActive;
    }
    
    private int GetNbrElt(List<EltBase> _LElt) {
        int nbr = 0;
        for (int i = 0; i < _LElt.Count; i++) {
            if (_LElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase))) {
                ELtCargoBase elt = (ELtCargoBase)_LElt[i];
                nbr += elt.GetNbSubElt();
            }
            nbr += 1;
        }
        return nbr;
    }

	public void Update()
	{
		// Redo is greyed at the last snapshot and Undo at the first; both are greyed while the
		// history is empty.
		m_BtRedo.IsGreyed = m_CurrentIndex == m_LLElt.Count-1 ||m_LLElt.Count==0;
		m_BtUndo.IsGreyed = m_CurrentIndex < 1 || m_LLElt.Count==0;
		if(m_LvInst.m_State == LvInst.State.Won)
		{
			m_BtRedo.IsVisible=m_BtUndo.IsVisible=false;
		}
	}
	

	public List<EltBase> GetLEltFromGraph(EltGraphMgr _graph)
	{
		List<EltBase> l = new List<EltBase>();
		for (int i = 0; i < _graph.GetEltCount(); i++) {
			l.Add(_graph.GetElt(i));
		}
		return l;
	}

	public List<EltBase> CloneLEltFromGraph(EltGraphMgr _graph)
	{
		List<EltBase> l = new List<EltBase>();
		for (int i = 0; i < _graph.GetEltCount(); i++) {
			l.Add(_graph.GetElt(i).Clone());
		}
		return l;
	}

    /// <summary>
    /// Replaces each cargo element with its existing sub-elements; the cargo itself is not listed.
    /// </summary>
    private List<EltBase> GetSubLEltFromLElt(List<EltBase> _lelt)
    {
        List<EltBase> res = new List<EltBase>();
        for (int i = 0; i < _lelt.Count; i++)
        {
            if (_lelt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
            {
                res.AddRange(((ELtCargoBase)_lelt[i]).GetLExistingSubElt());
            }
            else
                res.Add(_lelt[i]);
        }
        return res;
    }
	
	/// <summary>
	/// Each element of the first flattened list must find its own partner in the second with the
	/// same place and state. A matched partner is removed so it cannot match twice.
	/// </summary>
	private bool CompareLElt(List<EltBase> _l1, List<EltBase> _l2)
	{
        List<EltBase> leffective1 = GetSubLEltFromLElt(_l1);
        List<EltBase> leffective2 = GetSubLEltFromLElt(_l2);

        for (int i = 0; i < leffective1.Count; i++)
        {
            bool found = false;
            for (int ii = 0; ii < leffective2.Count && !found; ii++)
            {
                if (leffective1[i].IsSamePlace(leffective2[ii]) && leffective1[i].GetState() == leffective2[ii].GetState())
                {
                    leffective2.RemoveAt(ii);
                    found = true;
                }
            }
            if (!found)
                return false;
        }
        return true;
	}


	public void AddNewEvent()
	{
		List<EltBase> curElts = GetLEltFromGraph(m_LvInst.m_ELtGraphMgr);
		
		// Compares the live elements with the current snapshot and clones only when they differ.
		if( m_LLElt.Count > 0 && !CompareLElt(curElts, m_LLElt[m_CurrentIndex]) )
		{
			List<EltBase> newElts = CloneLEltFromGraph(m_LvInst.m_ELtGraphMgr);
			
			// Drops every snapshot after the current index, discarding the redo branch before
			// appending.
			for (int i = 0; i < m_LLElt.Count; i++) {
				if(i > m_CurrentIndex)
				{
					m_LLElt.Remove(m_LLElt[i]);i--;
				}
			}
            m_LLElt.Add(newElts);
			
			m_CurrentIndex = m_LLElt.Count - 1;

			//Add coins
			m_LCoinsGain[Mathf.Min(m_LCoinsGain.Count-1, Mathf.Max(0,m_CurrentIndex-1))] = m_CrtCoinsGain;
			m_LCoinsGain.Add(0);
			m_CrtCoinsGain = 0;

			// The move count rises only in the Started state, while Undo lowers it in any state.
			if(m_LvInst.m_State == LvInst.State.Started)
			{
				m_LvInst.m_MoveCounter++;
			}

		}
	}
	public void AddCoinsGain(int _Coins)
	{
		m_CrtCoinsGain += _Coins;
	}
	public void Undo()
	{
		if( m_LLElt.Count > 1 && m_CurrentIndex > 0 )
		{
			m_CurrentIndex--;
			m_LvInst.m_MoveCounter--;
			// SetInst reads the snapshot at m_CurrentIndex, so the index must be moved first.
			SetInst(m_LLElt[m_CurrentIndex]);
			m_LvInst.m_Wallet.RemoveCoins(m_LCoinsGain[m_CurrentIndex]);
	    }
	}

	public void Redo()
	{
		if(m_CurrentIndex < m_LLElt.Count -1)
		{
			// The coins for the step being redone are granted before the index advances.
			m_LvInst.m_Wallet.AddCoins(m_LCoinsGain[m_CurrentIndex]);
			m_CurrentIndex++;
			m_LvInst.m_MoveCounter++;
			SetInst(m_LLElt[m_CurrentIndex]);
		}
	}

	/// <summary>
	/// Rebuilds the graph from fresh clones so the stored snapshot stays intact for later steps.
	/// Each clone gets the current time stamp, and point skins are refreshed afterwards.
	/// </summary>
	public void SetInst(List<EltBase> _elt)
	{
		m_LvInst.m_ELtGraphMgr.Reset();
		for (int i = 0; i < m_LLElt[m_CurrentIndex].Count; i++)
		{
			EltBase newElt = (EltBase)m_LLElt[m_CurrentIndex][i].Clone();
			newElt.m_TimeStamp = Time.time;
			LvInst.m_Inst.m_ELtGraphMgr.AddElt(newElt, 0, null, true, true);
		}

		List<EltPoint> lPoint = m_LvInst.m_ELtGraphMgr.GetLPoint();

		for (int i = 0; i < lPoint.Count; i++)
		{
			if( lPoint[i] != null)
			{
				((SkinPntBase)lPoint[i].m_SkinBase).RefreshState();
			}
		}
	}

	/// <summary>
	/// A null history is ignored. A given list is kept by reference, with one zero coin slot per
	/// snapshot (at least one) and the index on the last snapshot.
	/// </summary>
	public void LoadHistory(List<List<EltBase>> _histo)
	{
		if (_histo != null)
		{
			if(m_LLElt != null)
			{
				m_LLElt.Clear ();
				m_LLElt=null;
			}
			// Takes the given list by reference; coin history and index are reset to match it.
			m_LLElt=(_histo);
			m_LCoinsGain.Clear();
			for (int i = 0; i < Mathf.Max(1, m_LLElt.Count); i++) {
				m_LCoinsGain.Add(0);
			}
			m_CurrentIndex = Mathf.Max(0, m_LLElt.Count - 1);
		}
	}

	/// <summary>
	/// Each element is cloned, so the caller cannot change the stored history.
	/// </summary>
	public List<List<EltBase>> GetHistoryCopy()
	{
		List<List<EltBase>> res = new List<List<EltBase>> ();
		for (int i = 0; i < m_LLElt.Count; i++) {
			List<EltBase> inst = new List<EltBase>();
			for (int j = 0; j < m_LLElt[i].Count; j++)
			{
				inst.Add(m_LLElt[i][j].Clone());
			}
			res.Add(inst);
		}
		return res;

	}

	/// <summary>
	/// Leaves both lists null, so this must be the last call made on the manager.
	/// </summary>
	public void Kill()
	{
		if(m_LLElt != null)
		{
			m_LLElt.Clear();
			m_LLElt = null;
		}

		if( m_LCoinsGain != null)
		{
			m_LCoinsGain.Clear();
			m_LCoinsGain = null;
		}
		if (m_BtUndo != null)
		{
			MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtUndo);
		}
		if (m_BtRedo != null)
		{
			MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtRedo);
		}

	}
}
