/*
 * Feeds each camera offset, negated, into the background's parallax so the background shifts
 * opposite to the camera.
 */
using UnityEngine;

[RequireComponent(typeof(CameraFollowMouse))]
public class CameraParallaxFeedback : MonoBehaviour
{
    public ParallaxBackground background;
    
    void Start()
    {
        GetComponent<CameraFollowMouse>().onOffsetUpdate.AddListener(x => background.SetParallax(-x));
    }
}
