/*
 * Keeps an index into options that steps forward or back with wraparound, shows the current
 * option's Name in text, and redraws both on Start and on every step, raising onSelectionChanged
 * after each redraw.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Cycles through options with wraparound, like UIBackgroundSelector, and shows the selected one's
/// name.
/// </summary>
public class UISelector<T> : MonoBehaviour where T : IUISelectorOption
{
    public TextMeshProUGUI text;
    public List<T> options = new();
    public UnityEvent onSelectionChanged = new();

    private int selectedIndex;

    public T CurrentSelection => options[selectedIndex];

    private void Start()
    {
        UpdateGraphics();
    }

    public void SelectPrevious()
    {
        // From index 0 with three options this gives 2, the last option.
        selectedIndex = selectedIndex <= 0 ? options.Count - 1 : selectedIndex - 1;
        UpdateGraphics();
        onSelectionChanged?.Invoke();
    }

    public void SelectNext()
    {
        selectedIndex = selectedIndex >= options.Count - 1 ? 0 : selectedIndex + 1;
        UpdateGraphics();
        onSelectionChanged?.Invoke();
    }

    public virtual void UpdateGraphics()
    {
        text.text = CurrentSelection.Name;
    }
}
