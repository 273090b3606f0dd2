using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays the background music on one AudioSource that survives scene loads.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMManager : MonoBehaviour
{
    public static BGMManager Instance { get; private set; }

    private AudioSource source;
    private Tween volumeTween;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A new clip starts at normal pitch, whatever the previous one was set to.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        source.clip = clip;
        source.pitch = 1f;
        source.Play();
    }

    public void SetVolume(float volume, float duration)
    {
        volumeTween?.Kill();
        // Unscaled, so fades still run while an end screen has stopped time.
        volumeTween = DOTween.To(x => source.volume = x, source.volume, volume, duration).SetUpdate(true);
    }

    public float GetVolume()
    {
        return source.volume;
    }

    public void SetPitch(float pitch)
    {
        source.pitch = pitch;
    }
}
