/*
 * Cycles through a list of level backgrounds with wraparound, shows the chosen name in upper case
 * on a label and raises an event after each change.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIBackgroundSelector : MonoBehaviour
{
    public TextMeshProUGUI label;
    public List<LevelBackground> backgrounds = new();
    public UnityEvent onSelectedBackgroundChanged = new();
    
    private int selectedBackgroundIndex;

    private void Start()
    {
        // The label starts on entry 0, so the list must not be empty, and no event is raised for
        // this first value.
        label.text = GetSelectedBackground().name.ToUpper();
    }

    public void SelectPrevious()
    {
        // Stepping back from index 0 wraps to the last entry; with three backgrounds, 0 goes to 2.
        if (selectedBackgroundIndex <= 0)
        {
            selectedBackgroundIndex = backgrounds.Count - 1;
        }
        else
        {
            selectedBackgroundIndex--;
        }
        label.text = backgrounds[selectedBackgroundIndex].name.ToUpper();
        onSelectedBackgroundChanged?.Invoke();
    }

    public void SelectNext()
    {
        // Stepping forward from the last entry wraps back to 0.
        if (selectedBackgroundIndex >= backgrounds.Count - 1)
        {
            selectedBackgroundIndex = 0;
        }
        else
        {
            selectedBackgroundIndex++;
        }
        label.text = backgrounds[selectedBackgroundIndex].name.ToUpper();
        onSelectedBackgroundChanged?.Invoke();
    }

    public LevelBackground GetSelectedBackground()
    {
        return backgrounds[selectedBackgroundIndex];
    }
}
