/*
 * Keeps an on/off state for a UI tool. It mirrors that state onto an attached Button, made
 * non-interactable while on, and onto a Toggle. It shows sub and hides antiSub, and fires
 * OnActivated or OnDeActivated. Activating registers the tool as its ToolSet's Active, which
 * deactivates the previously active tool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Tool : MonoBehaviour {

	public ToolSet set;
    public GameObject sub;
    public GameObject antiSub;
    public GameObject prefab;
    public int identity;

    public UnityEvent OnActivated;
    public UnityEvent OnDeActivated;

    bool active = false;

    void activateComponents(bool on)
    {
        var button = GetComponent<Button>();
        var toggle = GetComponent<Toggle>();

        if (button != null)
            button.interactable = !on;

        // isOn is written only when it differs from the requested state.
        if (toggle != null && toggle.isOn != on)
            toggle.isOn = on;
    }

    void activateSubs(bool on)
    {
        if (sub != null)
            sub.SetActive(on);
        if (antiSub != null)
            antiSub.SetActive(!on);
    }

    public void Activate()
    {
        if (active)
            return;

        // Set before assigning set.Active, because the set then calls Activate on this tool, and
        // that call must stop at the guard above.
        active = true;

        if(set != null)
            set.Active = this;

        activateComponents(true);
        activateSubs(true);
        OnActivated.Invoke();
    }

    public void DeActivate()
    {
        if (!active)
            return;

        active = false;

        activateComponents(false);
        activateSubs(false);
        OnDeActivated.Invoke();
    }

    public void Toggle()
    {
        var toggle = GetComponent<Toggle>();

        if (toggle.isOn)
        {
            Activate();
        }
        else if (set != null && set.Active == this)//if this tool is ON and their attempting to turn it off
        {
            set.Active = null;//trigger the toolset's probably-customized null behavior
        }
        else
        {
            DeActivate();
        }
    }
}
