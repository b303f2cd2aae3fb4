/*
 * Records which integer keys of a checkpoint asset are checked, loading the set once on first
 * access from SQLHandler system data when ID.IsUnique is set, or from temp data for ID.SaveSlotID
 * otherwise. Check and UnCheck write the whole set back through the same branch, and only Check
 * raises events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Checkpoint")]
public class Checkpoint : ScriptableObjectWithID
{
    /// <summary>
    /// Keys needed for IsComplete; zero or less counts as complete with none checked.
    /// </summary>
    public int ChecksCount;

    private HashSet<int> checkSet;
    private event Action completeAction;
    public event Action CompleteAction
    {
        add
        {
            // Skips a handler already subscribed, so each one runs once per raise.
            if(completeAction == null || !completeAction.GetInvocationList().Contains(value))
                completeAction += value;
        }
        remove { completeAction -= value; }
    }
    private event Action<int> checkAction;
    public event Action<int> CheckAction
    {
        add
        {
            if (checkAction == null || !checkAction.GetInvocationList().Contains(value))
                checkAction += value;
        }
        remove { checkAction -= value; }
    }

    public HashSet<int> CheckedSet
    {
        get
        {
            if(checkSet == null)
            {
                if (ID.IsUnique)
                     checkSet = SQLHandler.Instance.GetSystemData(ID.ID, new HashSet<int>());
                else
                     checkSet = SQLHandler.Instance.GetTempData(ID.ID, new HashSet<int>(), ID.SaveSlotID);
            }

            return checkSet;
        }
    }

    public int CompleteCheckCount => CheckedSet.Count;
    public virtual bool IsComplete => ChecksCount <= CompleteCheckCount;

    public virtual void Check(int key)
    {
        var set = CheckedSet;
        // A duplicate key returns early with no save and no events.
        if (set.Contains(key)) return;
        set.Add(key);

        if (ID.IsUnique)
            SQLHandler.Instance.SetSystemData(ID.ID, set);
        else
            SQLHandler.Instance.SetTempData(ID.ID, set, ID.SaveSlotID);

        checkAction?.Invoke(key);

        // Evaluated on every new key: with ChecksCount 3, the third and fourth keys both raise
        // CompleteAction.
        if (IsComplete)
            completeAction?.Invoke();
    }

    public bool IsCheck(int key) => CheckedSet.Contains(key);

    public virtual void UnCheck(int key)
    {
        var set = CheckedSet;
        if (!set.Contains(key)) return;
        set.Remove(key);

        if (ID.IsUnique)
            SQLHandler.Instance.SetSystemData(ID.ID, set);
        else
            SQLHandler.Instance.SetTempData(ID.ID, set, ID.SaveSlotID);
    }
}
