using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Drives the main camera from CameraSettings. Each frame the current focus position, root
/// rotation, distance and tilt move toward the desired ones where their lerp flag is on, and
/// jump to them where it is off; the camera root is then put on the focus and the camera at the
/// distance offset under it. FindCameraCommand adds it to the main camera.
/// </summary>
public class CameraView : View
{
    private const float DEFAULT_STOP_LERP_MOVE = 0.3f;
    private const float DEFAULT_STOP_LERP_ROTATION = 0.1f;
    private const float DEFAULT_STOP_LERP_DISTANCE = 0.1f;
    private const float DEFAULT_STOP_LERP_ANGLE = 0.1f;

    private CameraSettings settings;
    private Vector3 shakeOffset;

    public void LoadView(CameraSettings cameraSettings)
    {
        settings = cameraSettings;
        SetDefaultStopLerp();
        UpdateSettings();
    }

    public void RemoveView()
    {
        Log.Write("Remove CameraView");
        settings = null;
    }

    public void SetDefaultStopLerp()
    {
        settings.focus.stopLerpDistance = DEFAULT_STOP_LERP_MOVE;
        settings.rotation.stopLerpDistance = DEFAULT_STOP_LERP_ROTATION;
        settings.distance.stopLerpDistance = DEFAULT_STOP_LERP_DISTANCE;
        settings.cameraAngle.stopLerpAngle = DEFAULT_STOP_LERP_ANGLE;
    }

    /// <summary>
    /// Places the camera by the settings at once, so a jump shows in the frame it was asked for.
    /// </summary>
    public void UpdateSettings()
    {
        if (settings.target != null)
            settings.focus.desiredPosition = settings.target.position;
        if (!settings.lerpMove)
            settings.focus.currentPosition = settings.focus.desiredPosition;
        if (!settings.lerpRotation)
            settings.rotation.currentAngle = settings.rotation.desiredAngle;
        if (!settings.lerpScale)
            settings.distance.currentDistance = settings.distance.desiredDistance;
        if (!settings.lerpCameraAngle)
            settings.cameraAngle.currentAngle = settings.cameraAngle.desiredAngle;
        Place();
    }

    void LateUpdate()
    {
        if (settings == null)
            return;

        // A followed target drags the desired focus with it, and the move never ends on its own.
        if (settings.target != null)
            settings.focus.desiredPosition = settings.target.position;

        if (settings.lerpMove)
        {
            settings.focus.currentPosition = Vector3.Lerp(settings.focus.currentPosition, settings.focus.desiredPosition,
                settings.focus.speedChangePosition * settings.focus.speedMove);
            if (Vector3.Distance(settings.focus.currentPosition, settings.focus.desiredPosition) <= settings.focus.stopLerpDistance)
            {
                settings.focus.currentPosition = settings.focus.desiredPosition;
                if (settings.target == null)
                {
                    settings.lerpMove = false;
                    Finish(ref settings.callbackMove);
                }
            }
        }

        if (settings.lerpRotation)
        {
            settings.rotation.currentAngle = Vector3.Lerp(settings.rotation.currentAngle, settings.rotation.desiredAngle, settings.rotation.speedChangeAngle);
            if (Vector3.Distance(settings.rotation.currentAngle, settings.rotation.desiredAngle) <= settings.rotation.stopLerpDistance)
            {
                settings.rotation.currentAngle = settings.rotation.desiredAngle;
                settings.lerpRotation = false;
                Finish(ref settings.callbaclRotation);
            }
        }

        if (settings.lerpScale)
        {
            settings.distance.currentDistance = Mathf.Lerp(settings.distance.currentDistance, settings.distance.desiredDistance, settings.distance.speedChangeDistance);
            if (Mathf.Abs(settings.distance.currentDistance - settings.distance.desiredDistance) <= settings.distance.stopLerpDistance)
            {
                settings.distance.currentDistance = settings.distance.desiredDistance;
                settings.lerpScale = false;
                Finish(ref settings.callbackScale);
            }
        }

        if (settings.lerpCameraAngle)
        {
            settings.cameraAngle.currentAngle = Vector3.Lerp(settings.cameraAngle.currentAngle, settings.cameraAngle.desiredAngle, settings.cameraAngle.speedChangeAngle);
            if (Vector3.Distance(settings.cameraAngle.currentAngle, settings.cameraAngle.desiredAngle) <= settings.cameraAngle.stopLerpAngle)
            {
                settings.cameraAngle.currentAngle = settings.cameraAngle.desiredAngle;
                settings.lerpCameraAngle = false;
                Finish(ref settings.callbaclCameraAngle);
            }
        }

        // A shake jitters the camera on the chosen axes by up to shakeMagnitude until shakeDuration
        // has run out.
        shakeOffset = Vector3.zero;
        if (settings.shake)
        {
            settings.shakeDuration -= Time.deltaTime;
            if (settings.shakeDuration > 0)
            {
                float magnitude = settings.shakeMagnitude;
                shakeOffset = new Vector3(settings.shakeX ? Random.Range(-magnitude, magnitude) : 0,
                                          settings.shakeY ? Random.Range(-magnitude, magnitude) : 0,
                                          settings.shakeZ ? Random.Range(-magnitude, magnitude) : 0);
            }
            else
            {
                settings.shake = false;
            }
        }

        Place();
    }

    private void Place()
    {
        if (settings.cameraRoot != null)
        {
            settings.cameraRoot.position = settings.focus.currentPosition;
            settings.cameraRoot.rotation = Quaternion.Euler(settings.rotation.currentAngle);
        }
        transform.localPosition = settings.GetCameraPosition(settings.distance.currentDistance) + shakeOffset;
        transform.localRotation = Quaternion.Euler(settings.cameraAngle.currentAngle);
    }

    /// <summary>
    /// Clears the callback before running it, so a callback that starts a new move can set its
    /// own.
    /// </summary>
    private void Finish(ref System.Action callback)
    {
        System.Action finished = callback;
        callback = null;
        if (finished != null)
            finished();
    }
}
