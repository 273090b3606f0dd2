/*
 * Asset describing a dialogue speaker: a display name, a voice clip with a pitch range, an idle
 * sprite and sprites keyed by emotion name.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDialogueCharacter", menuName = "RGWars/DialogueCharacters/Create")]
public class DialogueCharacterData : ScriptableObject
{
    public string name = "NewCharacter";
    public AudioClip charAudioClip;
    public float minPitch = .8f;
    public float maxPitch = 1f;
    
    public Sprite idleSprite;

    public SerializedDictionary<string, Sprite> emotions = new SerializedDictionary<string, Sprite>();
}
