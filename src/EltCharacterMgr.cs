/*
 * Keeps one ordered list of characters and updates and draws them in list order. Draw handles
 * world characters and DrawHUD handles HUD characters, so within each pass list order is also draw
 * order. Removal through RemoveCharacter or Reset calls each character's OnRemove, while Init only
 * empties the list.
 */
using System;

using System.Collections.Generic;



public class EltCharacterMgr
{
	private static EltCharacterMgr m_Inst;
	
	List<EltCharacterBase> m_LEltCharacter=new List<EltCharacterBase>();
	
	
	public static bool m_DrawEnabled=true;
	/// <summary>
	/// Created on first access.
	/// </summary>
	public static EltCharacterMgr Inst
	{
		
		
			get
			{
					if(m_Inst==null)
					m_Inst=new EltCharacterMgr();
					return m_Inst;
			}
	}


	public void Init()
	{
			m_LEltCharacter.Clear ();
	}
	
	
	/// <summary>
	/// Duplicates are refused; the result tells whether the character was added.
	/// </summary>
	public bool AddCharacter(EltCharacterBase _Char)
	{
			if(!m_LEltCharacter.Contains(_Char))
			{
					m_LEltCharacter.Add(_Char);
					return true;
			}
		return false;
	
	}

	public bool
	
	RemoveCharacter(EltCharacterBase _Char)
	{
			if(m_LEltCharacter.Contains(_Char))
			{
					// OnRemove runs while the character is still in the list.
					_Char.OnRemove();
					m_LEltCharacter.Remove(_Char);
					return true;
			}
		return false;
		
	}

	public void Reset()
	{
			for(int i=0;i<m_LEltCharacter.Count;i++)
			
			{	
					m_LEltCharacter[i].OnRemove();
			}
			
		m_LEltCharacter.Clear();
		
	}

	public void Update()
	{
			for(int i=0;i<m_LEltCharacter.Count;i++)
			
			{	
					m_LEltCharacter[i].Update();
			}

	}

	public void Draw()
	{
			// The whole pass is skipped while collision printing is on or drawing is disabled;
			// DrawHUD does not check these flags.
			if(EltCollisionColorMgr.m_PrintCollisionMode || !m_DrawEnabled)
					return;


		for(int i=0;i<m_LEltCharacter.Count;i++)
		{
			if(!m_LEltCharacter[i].IsHUD())
				m_LEltCharacter[i].Draw();
		}
	}



	public void DrawHUD()
	{
			for(int i=0;i<m_LEltCharacter.Count;i++)
			{
					if(m_LEltCharacter[i].IsHUD())
							m_LEltCharacter[i].Draw();
					
			}

	}




	public bool ShowCharacterOnTop(EltBase _elt)
	{
			if(_elt!=null)
				return ShowCharacterOnTop(_elt.GetCharacter());
			return false;
	}


	public bool ShowCharacterOnTop(EltCharacterBase _char)
	{
			if(_char!=null)
			{
					if(m_LEltCharacter.Contains(_char))
					{
							// Moving the character to the end makes it update and draw last within
							// its pass, so it is drawn over earlier characters.
							m_LEltCharacter.Remove(_char);
							m_LEltCharacter.Add(_char);	
							return true;
					}
				
			}

			return false;	
	}


	public List<EltCharacterBase> GetLHUDCharacter()
	{
			// Returns a new filtered list; changing it leaves the manager's list as it was.
			List<EltCharacterBase> val=new List<EltCharacterBase>();
			
			foreach(EltCharacterBase cur in m_LEltCharacter)
			{
					if(cur.IsHUD())
							val.Add(cur);
			
			}

			return val;

	}

	public List<EltCharacterBase> GetLNonHUDCharacter()
	{
			List<EltCharacterBase> val=new List<EltCharacterBase>();
			
			foreach(EltCharacterBase cur in m_LEltCharacter)
			{
					if(!cur.IsHUD())
							val.Add(cur);
			
			}
			
			return val;
			
	}

}
