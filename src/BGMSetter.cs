/*
 * Holds a clip that SetBGM starts on the shared BGMManager, at normal pitch.
 */
using UnityEngine;

public class BGMSetter : MonoBehaviour
{
    public AudioClip clip;

    public void SetBGM()
    {
        BGMManager.Instance.PlayClip(clip);
    }
}
