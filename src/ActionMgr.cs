/*
 * Keeps the list of running actions and drives them. Add starts an action at once, Update and
 * FixedUpdate step every action and then remove those that finished or were queued by Remove, and
 * OnGUI draws them in list order. Removal is deferred to the end of each pass so the indexed loops
 * never see the list shrink under them. Query methods find actions by type, optionally descending
 * into series and parallel groups.
 */
using System.Collections.Generic;

public class ActionMgr   
{
    List<ActionBase> m_LAction;
    List<ActionBase> m_LActionToRemove = new List<ActionBase>();

    public ActionMgr()
    {
        m_LAction = new List<ActionBase>();
        m_LActionToRemove = new List<ActionBase>();
    }
	
    public void Start()
    {
        if (m_LAction != null)
            Clear();

        m_LAction = new List<ActionBase>();
    }

    public int GetNbAction()
    {
        return m_LAction.Count;
    }

    public void Add(ActionBase _Action)
    {
        // Setting m_Root lets the action's Abort queue its own removal here.
        _Action.m_Root = this;
        m_LAction.Add(_Action);
        _Action.StartAction();
    }

    public void PutOnTop(ActionBase _action)
    {
        // Moving the action to the end makes it update and draw after all the others.
        if (m_LAction.Contains(_action)==true)
        {
            m_LAction.Remove(_action);
            m_LAction.Add(_action);
        }
    }

    public void Remove(ActionBase _Action)
    {
        // Only queues the action; it leaves the list at the end of the next Update or FixedUpdate.
        m_LActionToRemove.Add(_Action);
        _Action = null;
    }

    // Update is called once per frame
    public void Update()
    {
        if (m_LAction == null)
            Start();

        // Count is read on each iteration, so actions added during the pass are stepped in the
        // same pass.
        for (int i = 0; i < m_LAction.Count; i++)
        {
            if (!m_LAction[i].Update())
            {
                m_LActionToRemove.Add(m_LAction[i]);
            }
        }

        for (int i = 0; i < m_LActionToRemove.Count; i++)
        {
            m_LAction.Remove(m_LActionToRemove[i]);
        }
        m_LActionToRemove.Clear();
    }

    // Fixed Update is called once per frame
    public void FixedUpdate()
    {
        if (m_LAction == null)
            Start();

        for (int i = 0; i < m_LAction.Count; i++)
        {
            if (!m_LAction[i].FixedUpdate())
            {
                m_LActionToRemove.Add(m_LAction[i]);
            }
        }

        for (int i = 0; i < m_LActionToRemove.Count; i++)
        {
            m_LAction.Remove(m_LActionToRemove[i]);
        }
        m_LActionToRemove.Clear();
    }

    public void OnGUI()
    {
        if (m_LAction != null)
        {
            for (int i = 0; i < m_LAction.Count; i++)
            {
                m_LAction[i].OnGUI();
            }
        }
    }

    public void Clear()
    {
        // After Clear the list is null until Start, Update or FixedUpdate recreates it, so the
        // queries and Add need one of those first.
        if (m_LAction == null)
            return;

        for (int i = 0; i < m_LAction.Count; i++)
        {
            m_LAction[i].EndAction();
            m_LAction[i] = null;
        }

        m_LAction.Clear();
        m_LAction = null;
    }

	public List<T> GetLActFromType<T>()
	{
		List<T> lAct = new List<T>();

		for (int i = 0; i < m_LAction.Count; i++)
		{
			// Uses is, so subclasses of T are included, unlike the exact type match in
			// GetActionsOfType.
			if (m_LAction[i] is T)
				lAct.Add(Encode<T>(m_LAction[i]));
		}

		return lAct;
	}

	T Encode<T>(object _obj)
	{
		if (_obj is T)
			return (T)(_obj);

		throw new System.Exception("Obj is not : " + typeof(T).ToString());
	}

    public List<ActionBase> GetActionsOfType(System.Type _t)
	{
        List<ActionBase> l = new List<ActionBase>();
		for (int i = 0; i < m_LAction.Count; i++)
		{
			if (m_LAction[i].GetType() == _t)
				l.Add(m_LAction[i]);
		}
        return l;
	}

    public List<ActionBase> GetActionsOfTypeRecursive(System.Type _t)
    {
        List<ActionBase> l = new List<ActionBase>();
        for (int i = 0; i < m_LAction.Count; i++)
        {
            if (m_LAction[i].GetType() == _t)
                l.Add(m_LAction[i]);

            if (m_LAction[i] is ActionSerie)
            {
                (m_LAction[i] as ActionSerie).GetActionOfType(_t, ref l);
            }
            else if (m_LAction[i] is ActionParallel)
            {
                (m_LAction[i] as ActionParallel).GetActionOfType(_t, ref l);
            }
        }
        return l;
    }
}
