/*
 * Writes fade into the _Fade property of the Image's rendering material every frame, also in the
 * editor, then marks the material dirty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class UIDividerFader : MonoBehaviour
{
    [Range(0f, 1f)]
    public float fade = 1;
    
    private void Update()
    {
        Image img = GetComponent<Image>();

        Material mat = img.materialForRendering;

        if (mat != null)
        {
            mat.SetFloat("_Fade", fade);
            img.SetMaterialDirty();
        }
    }
}
