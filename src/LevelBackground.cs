using UnityEngine;

/// <summary>
/// A level background; its name is shown by the freeplay background selector.
/// </summary>
public class LevelBackground : ScriptableObject
{
    public Sprite sprite;
}
