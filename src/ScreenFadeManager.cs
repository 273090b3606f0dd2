/*
 * Drives a full-screen fade by tweening the alpha of a fade component in the Volume profile on the
 * same object, reached through one static instance. Start finds or adds that component, so FadeTo
 * works only after Start has run. A new fade first finishes any running one, and the stored tween
 * is cleared when a fade completes.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Volume))]
public class ScreenFadeManager : MonoBehaviour
{
    public static ScreenFadeManager Instance { get; private set; }
    
    private FadeVolumeComponent fadeVolumeComponent;
    private Tween tween;

    private void Awake()
    {
        if (Instance != null)
        {
            // A second manager disables itself and leaves the existing instance in place.
            enabled = false;
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        Volume volume = GetComponent<Volume>();
        // Reuses a fade component already in the profile or adds one; enabling its overrides makes
        // the alpha and color values take effect.
        if (!volume.profile.TryGet(out fadeVolumeComponent))
        {
            fadeVolumeComponent = volume.profile.Add<FadeVolumeComponent>();
        }
        fadeVolumeComponent.SetAllOverridesTo(true);
    }

    private void OnDestroy()
    {
        // Stops a running fade and resets it so a shared profile is not left tinted after this
        // object goes away.
        tween?.Kill();
        if (fadeVolumeComponent != null)
        {
            fadeVolumeComponent.alpha.value = 0;
            fadeVolumeComponent.color.value = Color.white;
        }
    }
    
    public void FadeTo(Color color, float fromAlpha, float toAlpha, float duration, Ease ease, Action callback = null)
    {
        if (tween != null && tween.IsPlaying())
        {
            // Jumps the running fade to its end value and runs its callback before the new one
            // starts.
            tween.Complete();
        }
        
        fadeVolumeComponent.color.value = color;
        tween = DOTween.To(x =>
        {
            fadeVolumeComponent.alpha.value = x;
        }, fromAlpha, toAlpha, duration).SetEase(ease).OnComplete(() =>
        {
            tween = null;
            callback?.Invoke();
        });
    }

    public float GetCurrentAlpha()
    {
        return fadeVolumeComponent.alpha.value;
    }
}
