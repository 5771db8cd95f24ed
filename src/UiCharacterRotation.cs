/*
 * Turns the customization turntable about its Y axis while one finger drags across this UI
 * element. A press stores the touch start, and each drag event adds a clamped yaw step onto the
 * platform's current rotation, based on the offset from that start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiCharacterRotation : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    [SerializeField] private bool invert = false;
    [SerializeField] private float tLerp = 2;
    [SerializeField] private float maxMagnitude = 1;
    [SerializeField] [Range(1, 5)] private int magnitudeFactor = 1;
    
    private Transform platform;
    private Vector2 tochBegin;
    private Vector2 touchDirection;
    private Vector3 desiredAngle;
    private Vector3 currentAngle;
    private float xSmoth;
    private float x;
    private float xVelocity;

    /// <summary>
    /// Caches the turntable from the shared bridge on each enable, and OnDrag rotates it.
    /// </summary>
    private void OnEnable()
    { platform = Castomization_UI_Bridge.instance.turnTable.transform; }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Input.touchCount == 1)
        { tochBegin = Input.touches[0].position; }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount == 1)
        {
            touchDirection = Input.touches[0].position - tochBegin;
            // Rightward drags give a negative step and leftward drags a positive one, but the size
            // uses the full offset length, including its vertical part.
            if (touchDirection.x > 0)
            { x = -touchDirection.magnitude / magnitudeFactor; }
            else
            { x = touchDirection.magnitude / magnitudeFactor; }
            // Example: an offset of (30, 40) has length 50, and with magnitudeFactor 5, x is -10,
            // which maxMagnitude 1 clamps to -1 degree.
            if (x > maxMagnitude)
            { x = maxMagnitude; }
            else if (x < -maxMagnitude)
            { x = -maxMagnitude; }
            xSmoth = Mathf.SmoothDamp(xSmoth, x, ref xVelocity, tLerp * Time.deltaTime);

            desiredAngle = (platform.rotation * Quaternion.Euler(0, x, 0)).eulerAngles;
            currentAngle = desiredAngle;
            if (invert)
            { currentAngle = (platform.rotation * Quaternion.Euler(0, -x, 0)).eulerAngles; }
            platform.rotation = Quaternion.Euler(currentAngle);
        }
    }

    /// <summary>
    /// Folds the angle into -360..360 by whole turns, then clamps it to min..max.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        while (angle < -360 || angle > 360)
        {
            if (angle < -360)
            { angle += 360; }
            if (angle > 360)
            { angle -= 360; }
        }
        return Mathf.Clamp(angle, min, max);
    }
}
