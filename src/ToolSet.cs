/*
 * Holds at most one active Tool. Assigning Active maps null to defaultTool, deactivates the old
 * tool, stores the new one, fires OnChanged, then activates it.
 */
using UnityEngine;
using UnityEngine.Events;

public class ToolSet : MonoBehaviour {

    public Tool Active
    {
        get
        {
            return active;
        }

        set
        {
            // Fires on every assignment, even one that changes nothing.
            PreChange.Invoke();

            if (value == null)
                value = defaultTool;

            if (active == value)
                return;

            if (active != null)
                active.DeActivate();

            active = value;

            OnChanged.Invoke();

            if (active != null)
                active.Activate();
        }
    }

    public Tool defaultTool;

    public UnityEvent PreChange;
    public UnityEvent OnChanged;

    Tool active;

    void Awake()
    {
        if (defaultTool != null)
            defaultTool.Activate();
    }

    public void Reset()
    {
        if (defaultTool != null)
            defaultTool.Activate();
        else
            Active = null;
    }

    /// <summary>
    /// Drops the active tool without firing events and without falling back to defaultTool.
    /// </summary>
    public void Clear()
    {
        if (active != null)
            active.DeActivate();

        active = null;
    }
}
