/*
 * Moves the pivot object inside a box of maxOffset units each frame, driven by the pointer
 * position or, when useGyroscope is set, by device tilt turned into a synthetic screen position.
 * Both inputs go through the same normalization: a screen point becomes an offset from the screen
 * center in -1..1, which scales maxOffset, is written to the pivot's local position and is
 * broadcast through onOffsetUpdate. In gyro mode Start captures a reference attitude, and
 * LateUpdate eases that reference toward the current attitude when the device drifts too far.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class CameraFollowMouse : MonoBehaviour
{
    public float              maxOffset      = 5f;
    /// <summary>
    /// Degrees of tilt that reach the screen edge; a tilt of 12.5 with the default 25 maps halfway,
    /// to 0.5.
    /// </summary>
    public float              maxAngleGyro   = 25f;
    /// <summary>
    /// Degrees of drift from the pending reference that start the one-second re-centering tween.
    /// </summary>
    public float              forceResetAngle    = 40f;
    public GameObject         pivot;
    public bool               useGyroscope   = false;
    public UnityEvent<Vector2> onOffsetUpdate = new UnityEvent<Vector2>();

    private Quaternion referenceRotation      = Quaternion.identity;
    private Quaternion targetReferenceRotation= Quaternion.identity;

    private Tween      resetTween;

    void Start()
    {
        if (useGyroscope)
        {
            Input.gyro.enabled = true;
            // Storing the inverse makes referenceRotation * attitude the identity in the starting
            // pose, so tilt is measured from how the device was held at start.
            referenceRotation = Quaternion.Inverse(Input.gyro.attitude);
            targetReferenceRotation = referenceRotation;
        }
    }

    void LateUpdate()
    {
        bool forceMouse = false;
        bool mouseAvailable = false;
        Vector2 pos = Input.mousePosition;

        if (useGyroscope)
        {
            if (!mouseAvailable || forceMouse)
            {
                Quaternion deviceAttitude      = Input.gyro.attitude;
                Quaternion deviceRelativeAngle = referenceRotation * deviceAttitude;
                Vector3    referenceEulers     = deviceRelativeAngle.eulerAngles;
                
                // Remove roll (any Z-axis rotation)
                deviceRelativeAngle = Quaternion.Inverse(Quaternion.AngleAxis(referenceEulers.z, Vector3.forward)) * deviceRelativeAngle;
                
                Vector3 eulers            = deviceRelativeAngle.eulerAngles;
                Vector3 adjustedTransform = deviceRelativeAngle * Vector3.up;   // using quaternion*vector #3 will apply the full qauternion orientation to world Y
                Vector3 horizontalTransform = deviceRelativeAngle * Vector3.right;
                Vector3 depthTransform = deviceRelativeAngle * Vector3.forward;
        
                Debug.DrawRay(transform.position, adjustedTransform, Color.green);
                Debug.DrawRay(transform.position, horizontalTransform, Color.red);
                Debug.DrawRay(transform.position, depthTransform, Color.blue);
                
                eulers                    = deviceRelativeAngle.eulerAngles;
                // Wraps each angle into -180..180 so small backward tilts come out negative: 350
                // becomes (530 % 360) - 180 = -10.
                eulers = new Vector3(
                    (eulers.x + 180f) % 360 - 180f,
                    (eulers.y + 180f) % 360 - 180f,
                    (eulers.z + 180f) % 360 - 180f
                );
                var tilt = new Vector2(
                    Mathf.Clamp(eulers.y / maxAngleGyro, -1f, +1f),
                    Mathf.Clamp(eulers.x / maxAngleGyro, -1f, +1f)
                );
                
                var cw = Screen.width/2;
                var ch = Screen.height/2;
                // Yaw drives the horizontal axis and pitch the vertical one; tilt in -1..1 maps to
                // 0..full screen, which the shared code below turns back into the same -1..1.
                pos = new Vector2(tilt.x * cw + cw, tilt.y * ch + ch);
                // When the Euler vector, measured against the pending reference and shifted into
                // -180 to 180, reaches forceResetAngle, the reference eases to the current attitude
                // over one second.
                var pendingEulers = (targetReferenceRotation * deviceAttitude).eulerAngles;
                if (new Vector3((pendingEulers.x + 180f) % 360 - 180f, (pendingEulers.y + 180f) % 360 - 180f, (pendingEulers.z + 180f) % 360 - 180f).magnitude >= forceResetAngle)
                {
                    var startRotation = referenceRotation;
                    targetReferenceRotation = Quaternion.Inverse(Input.gyro.attitude);
                    resetTween?.Kill(true);
                    resetTween = DOTween.To(x => referenceRotation = Quaternion.Lerp(startRotation, targetReferenceRotation, x), 0, 1, 1f).OnComplete(() => resetTween = null);
                }
            }
            
        }

        // Convert mouse position to a value from -1 to 1 relative to the screen center
        int screenWidth = Screen.width / 2;
        int screenHeight = Screen.height / 2;
        Vector2 screenCenter = new Vector2(screenWidth, screenHeight);
        Vector2 offset = pos - screenCenter;
        offset.x /= screenWidth;
        offset.y /= screenHeight;
        
        // Clamp the value to ensure it stays within -1 and 1 range
        offset = Vector2.ClampMagnitude(offset, 1f);

        // Calculate the child's position based on the offset and the maxOffset
        Vector3 childPosition = Vector3.one * maxOffset;
        // The Vector2 offset becomes a Vector3 with z of 0, so the pivot moves only in x and y; a
        // pointer at (1440, 540) on a 1920x1080 screen gives offset (0.5, 0) and position (2.5, 0,
        // 0).
        childPosition.Scale(offset);

        // Apply the position to the child object
        pivot.transform.localPosition = childPosition;
        
        // Trigger event
        onOffsetUpdate?.Invoke(childPosition);
    }

    Quaternion GetDeviceRotation()
    {
        return new Quaternion(0.5f, 0.5f, -0.5f, 0.5f) * Input.gyro.attitude * new Quaternion(0, 0, 1, 0);
    }
}
