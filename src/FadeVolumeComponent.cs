/*
 * Volume settings for a colour fade, black by default, with alpha clamped to 0–1; the effect is
 * active only while alpha is above zero.
 */
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class FadeVolumeComponent : VolumeComponent, IPostProcessComponent
{
    public ColorParameter color = new ColorParameter(UnityEngine.Color.black);
    public ClampedFloatParameter alpha = new ClampedFloatParameter(0, 0, 1);

    public bool IsActive()
    {
        return alpha.value > 0;
    }

    public bool IsTileCompatible() => true;
}
