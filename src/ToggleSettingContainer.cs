/*
 * Groups several toggles into one horizontal row that acts as a single ISetting. Add reparents
 * each toggle and rebuilds wrapping left/right links. Vertical links, activation and text refresh
 * are passed on to every toggle, and the first toggle stands in as the row's Selectable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleSettingContainer : MonoBehaviour, ISetting
{
    List<ToggleSetting> toggles = new List<ToggleSetting>();

    public Selectable Selectable
    {
        get { return toggles[0].Selectable; }
    }

    public Navigation Navigation
    {
        get
        {
            return toggles[0].Navigation;
        }
        set
        {
            // Assigns the same value to every toggle, which replaces the left/right links set by
            // UpdateNavigation.
            for(int i = 0; i < toggles.Count; i++)
            {
                toggles[i].Navigation = value;
            }
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);

        toggles.ForEach(x =>
        {
            x.SetActive(active);
        });
    }

    public void Add(ToggleSetting toggle)
    {
        toggles.Add(toggle);
        toggle.transform.SetParent(transform);
        UpdateNavigation();
    }

    public void SetUpDownNavigation(Selectable up, Selectable down)
    {
        for(int i = 0; i < toggles.Count; i++)
        {
            toggles[i].SetUpDownNavigation(up, down);
        }
    }

    void UpdateNavigation()
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            // Indices wrap at both ends: with three toggles, index 0 goes left to 2 and index 2
            // goes right to 0. With one toggle, both links point to itself.
            int leftIndex = i - 1 < 0 ? toggles.Count - 1 : i - 1;
            int rightIndex = i + 1 > toggles.Count - 1 ? 0 : i + 1;

            // The struct copy is edited and written back, so existing up/down links are kept.
            Navigation nav = toggles[i].Navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnLeft = toggles[leftIndex].Selectable;
            nav.selectOnRight = toggles[rightIndex].Selectable;
            toggles[i].Navigation = nav;
        }
    }

    public void UpdateCopy()
    {
        foreach (ISetting toggle in toggles)
        {
            toggle.UpdateCopy();
        }
    }
}
