/*
 * Adds a call that resets a RectTransform's local scale to one.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static void SetDefaultScale(this RectTransform rectTransform)
    {
        rectTransform.localScale = Vector3.one;
    }
}
