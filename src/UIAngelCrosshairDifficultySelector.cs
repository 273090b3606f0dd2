/*
 * Pairs a display name with an angel crosshair difficulty for a generic selector, and colours and
 * shakes the selector text while the Hellish option is chosen.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

[Serializable]
public struct UIAngelCrosshairDifficultySelection : IUISelectorOption
{
    [SerializeField] private string name;
    [SerializeField] private AngelCrosshairDifficulty data;
    
    public string Name => name;
    public AngelCrosshairDifficulty Data => data;
}

public class UIAngelCrosshairDifficultySelector : UISelector<UIAngelCrosshairDifficultySelection>
{
    public Color hellishColor = Color.red;
    
    public override void UpdateGraphics()
    {
        base.UpdateGraphics();
        if (CurrentSelection.Data == AngelCrosshairDifficulty.Hellish)
        {
            text.color = hellishColor;
            // An endless loop never completes, so killing it snaps the text back to its local origin.
            text.transform.DOShakePosition(1, 2, 30, 90, false, false).OnKill(() => { text.transform.localPosition = Vector2.zero; }).SetLoops(-1);
        }
        else
        {
            text.color = Color.white;
            // Killing the shake here triggers its OnKill, which puts the text back at its local
            // origin.
            text.transform.DOKill(true);
        }
    }
}
