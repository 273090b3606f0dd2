/*
 * Asset mapping string keys to audio clips for dialogue, editable in the inspector through a
 * serializable dictionary; it also declares a key and clip pair struct.
 */
using System;
using AYellowpaper.SerializedCollections;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDialogueSoundBank", menuName = "RGWars/Dialogue/Create sound bank")]
public class DialogueSoundBank : ScriptableObject
{
    [Serializable]
    public struct SerializedValue
    {
        public string key;
        public AudioClip value;
    }

    public SerializedDictionary<string, AudioClip> sounds = new SerializedDictionary<string, AudioClip>();
}
