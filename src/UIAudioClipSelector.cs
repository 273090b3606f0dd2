/*
 * Pairs a display name with an audio clip so the generic selector can offer a list of clips.
 */
using System;
using UnityEngine;

[Serializable]
public struct UIAudioClipSelection : IUISelectorOption
{
    [SerializeField] private string name;
    [SerializeField] private AudioClip data;
    
    public string Name => name;
    public AudioClip Data => data;
}

public class UIAudioClipSelector : UISelector<UIAudioClipSelection>
{
    
}
