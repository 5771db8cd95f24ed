/*
 * Turns the desired camera yaw to the nearest multiple of 90 degrees by adding an offset to it.
 */
using UnityEngine;

public class StabilizationCameraRotationCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        // Converting through a Quaternion brings the yaw into 0–360, so a raw value of -260 reads
        // as 100.
        Vector3 currentAngle = Quaternion.Euler(cameraSettings.rotation.currentAngle).eulerAngles;
        Vector3 desiredAngle = Quaternion.Euler(cameraSettings.rotation.desiredAngle).eulerAngles;
        // The offset stays 0 when yaw is exactly 0, 90, 180 or 270, because every range below is
        // open at both ends.
        float stableAngle = 0;
        if (desiredAngle.y > 90 && desiredAngle.y < 180)
        {
            // Each branch picks the nearer of the two multiples that bound its quadrant, and the
            // exact midpoint goes to the lower one.
            if (desiredAngle.y >= 45 && desiredAngle.y <= 135)
            {
                stableAngle = 90 - desiredAngle.y;
            }
            else
            {
                stableAngle = 180 - desiredAngle.y;
            }
        }
        else if (desiredAngle.y > 0 && desiredAngle.y < 90)
        {
            if (desiredAngle.y >= 0 && desiredAngle.y <= 45)
            {
                stableAngle = -desiredAngle.y;
            }
            else
            {
                stableAngle = 90 - desiredAngle.y;
            }
        }
        else if (desiredAngle.y < 360 && desiredAngle.y > 270)
        {
            if (desiredAngle.y >= 270 && desiredAngle.y <= 315)
            {
                stableAngle = 270 - desiredAngle.y;
            }
            else
            {
                stableAngle = 360 - desiredAngle.y;
            }
        }else if (desiredAngle.y > 180 && desiredAngle.y < 270)
        {
            if (desiredAngle.y >= 180 && desiredAngle.y <= 225)
            {
                stableAngle = 180 - desiredAngle.y;
            }
            else
            {
                stableAngle = 270 - desiredAngle.y;
            }
        }

        // The offset is added to the raw value; with raw -260 the yaw reads 100, the offset is
        // -10, and the result is -270, which faces the same way as 90.
        cameraSettings.rotation.desiredAngle.y += stableAngle;
    }
}
