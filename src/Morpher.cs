/*
 * Animates a user-drawn stroke into a target shape and then commits the target element to the
 * level. InitMorph resamples the target points with GetPerfectShape so they match the stroke
 * one-for-one. The per-frame MorphUserShape then moves m_TouchPen's current LineRenderer toward
 * those points with an ease-out. Once the counter reaches 1, Finish adds or reselects the element
 * and hands the stroke to ToKill, which later frames fade out and destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Morpher
{
	private List< Vector2 > m_MorphOrigin;
	private List< Vector2 > m_MorphDestination;
	
	private EltBase m_ToAdd;
	public bool isMorphing = false;
	
	public TouchPen m_TouchPen;
	
	private GameObject ToKill;
	
	private float counter;
	
    public Morpher (TouchPen tp)
    {
        m_TouchPen = tp;
    }
    public void InitMorph(List<Vector2> Origin,List<Vector2> Dest, EltBase m_SkinElt)
    {
		GameObject.Destroy(SwipeTrail.m_GO);
		SwipeTrail.m_GO = null;
        m_MorphOrigin = Origin;
        m_MorphDestination = Dest;
		m_ToAdd = m_SkinElt;
        counter = 0;
		
		List<Vector2> NewDest = this.GetPerfectShape(Origin, Dest);
		m_MorphDestination = NewDest;
		
        isMorphing = true;
    }

    public void Clean()
    {
        m_MorphDestination = null;
        m_MorphOrigin = null;
    }
	
	/// <summary>
	/// Linear scan for the nearest Origin point; on a tie the lower index wins, and an empty list
	/// yields -1.
	/// </summary>
	private int GetClosestPointIndex(List<Vector2> Origin, Vector2 Target)
	{
		float Dist = 0;
		int MinIndex = -1;
		int Count = Origin.Count;
		for(int i = 0; i < Count; i++)
		{
			float tmp = Vector2.Distance( Origin[i], Target);
			if(Dist > tmp || i == 0)
			{
				MinIndex = i;
				Dist = tmp;
			}
			
		}
		return MinIndex;
	}

    public void MorphUserShape()
    {
        MorphUserShape( m_MorphOrigin, m_MorphDestination);
		if(ToKill != null)
		{
			// Fades the finished stroke by 0.02 alpha per call, so from alpha 1 it is destroyed
			// after about 50 calls.
			Color c = ToKill.GetComponent<Renderer>().materials[0].GetColor("_TintColor");
			c.a -= 0.02f;
			ToKill.GetComponent<Renderer>().materials[0].SetColor("_TintColor", c);
			if(c.a <= 0)
			{
				GameObject.Destroy(ToKill);
				ToKill = null;
			}
		}
    }
	
    void MorphUserShape(List<Vector2> Origin, List<Vector2> Dest)
    {
        if (m_TouchPen.m_CurrentShapeDrawnByUser == null)
            return;
        if (Origin == null)
            return;
        if (Dest == null)
            return;
        if (Dest.Count != Origin.Count)
            return;

        LineRenderer LR = m_TouchPen.m_CurrentShapeDrawnByUser.GetComponent<LineRenderer>();

        for (int i = 0; i < Origin.Count ; i++ )
        {
            float Ease = InterpolateFct.QuadEaseOut(counter, 0, 1, 1);
            Vector2 Pos = Vector2.Lerp(Origin[i], Dest[i], Ease);
            LR.SetPosition(i, Pos);
        }
        // The counter grows by three times the frame time, so the morph lasts about a third of a
        // second.
        counter += Time.deltaTime * 3f;

        if (counter >= 1)
        {
            this.Finish();
        }
    }
	
	/// <summary>
	/// True when any locked index is greater than the next one, meaning the target points do not
	/// follow the stroke's order.
	/// </summary>
	private bool TestOrder(List<int> indexlocked)
	{
		for(int i = 0; i < indexlocked.Count -1; i++)
		{
			
			if( indexlocked[i] > indexlocked[i+1] )
			{
				return true;
			}
		}
		return false;
	}
	
	private List< Vector2 > GetPerfectShape( List< Vector2 > _Origin, List< Vector2 > _Dest)
	{
		// Tries start offsets 0 to 10 into _Dest and keeps the first whose nearest-point matches
		// rise along the stroke. If none does, i ends at 11, and _Dest is reversed in place (which
		// also changes the caller's list) and tried again.
		List< int > indexlocked = new List<int>();
		int i = -1;
		//to avoid situation where the 2 list have same points set in opposite order

		do{
			i++;
			indexlocked.Clear();
			for(int j = 0; j < _Dest.Count; j++)
			{
				indexlocked.Add( GetClosestPointIndex(_Origin, _Dest[(j + i) % _Dest.Count]));
			}
		}while(i <= 10 && TestOrder(indexlocked));
		
		if(i > 10)
		{
			_Dest.Reverse();
			i = -1;
			do{
				i++;
				indexlocked.Clear();
				for(int j = 0; j < _Dest.Count; j++)
				{
					indexlocked.Add( GetClosestPointIndex(_Origin, _Dest[(j + i) % _Dest.Count]));
				}
			}while(i <= 10 && TestOrder(indexlocked));
		}
		
		// Pins the first target to the stroke start and adds the stroke end as a final lock. That
		// lock maps to _Dest[(Count + i) % Count], the starting target, which closes the shape.
		indexlocked[0] = 0;
		indexlocked.Add(_Origin.Count-1);
		
		indexlocked.Sort();
		
		
		if(indexlocked[indexlocked.Count - 2] == indexlocked[indexlocked.Count - 1])
			indexlocked[indexlocked.Count - 2] = (int)((indexlocked[indexlocked.Count - 3] + indexlocked[indexlocked.Count - 1])/2);
		
		List<Vector2> Dest2 = new List<Vector2>();
		int currentlockindex = 0;
		// Example: 10 stroke points and locks [0,4,7,9]. Then k=4 takes target 1, and k=8 lerps
		// halfway between target 2 and the wrapped target 0.
		for(int k =0; k < _Origin.Count; k++)
		{
			if(indexlocked[currentlockindex] == k)
			{
				Dest2.Add(_Dest[(currentlockindex + i) % _Dest.Count]);
				currentlockindex ++;
			}
			else
			{
				float distbefore = indexlocked[currentlockindex] - indexlocked[currentlockindex - 1];
				float distcurrent = k - indexlocked[currentlockindex - 1];
				
				Vector2 newdest = Vector2.Lerp(_Dest[(currentlockindex + i - 1) % _Dest.Count], _Dest[(currentlockindex + i ) % _Dest.Count], distcurrent/distbefore);
				
				Dest2.Add(newdest);
			}
		}

		return Dest2;
	}
	

    private void Finish()
    {
		// A non-null ToKill means the element was already committed and its stroke is still
		// fading.
		if(ToKill != null)
			return;
		
        m_TouchPen.m_LPointHistory.Clear();
        m_TouchPen.m_LPointTime.Clear();

		
		EltShapeBase alreadyExist = null;
		if(m_ToAdd != null && m_ToAdd is EltShapeBase)
			alreadyExist = (EltShapeBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(m_ToAdd, false);
		
		if(alreadyExist != null)
		{
			CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[]{alreadyExist});
		}
		else
		{
	        LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_ToAdd, 0, null, true, true);
			
			CbMgr.m_Inst.m_GoalMgr.CheckCompleteGoalAuto( m_ToAdd );
			
			CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[]{m_ToAdd});

		}
		
		ToKill = m_TouchPen.m_CurrentShapeDrawnByUser;
	
    }
}
