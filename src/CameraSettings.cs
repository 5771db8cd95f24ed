/*
 * Holds the full configuration of the turn-based camera: angle, focus position, focus rotation and
 * distance settings, shake parameters, and per-channel lerp switches with completion callbacks and
 * stop predicates. It also holds the target, camera and root references. CurrentToLate and
 * LateToCurrent let a caller save the four setting groups and restore them later.
 */
using System;
using UnityEngine;

public class CameraSettings
  {
    public CameraTBS.CameraAngleSettings cameraAngle;
    public CameraTBS.CameraFocusPositionSettigs focus;
    public CameraTBS.CameraFocusRotationSettings rotation;
    public CameraTBS.CameraDistanceSettings distance;

    public bool shake { get; set; }
    public float shakeMagnitude { get; set; }
    public bool shakeX { get; set; }
    public bool shakeY { get; set; }
    public bool shakeZ { get; set; }
    public float shakeDuration { get; set; }
    
    public bool lerpMove;
    public bool lerpScale;
    public bool lerpRotation;
    public bool lerpCameraAngle;
    public System.Action callbackMove;
    public System.Action callbackScale;
    public System.Action callbaclRotation;
    public System.Action callbaclCameraAngle;
    public Transform target; // Цель, к которой камера перемещается
    public EventGlobal eventGlobal; // Событие, отправленное после завершения перемещения/прокручивания
    public Camera cameraObj; //Ссылка на камеру
    public Transform cameraRoot; //Transform потомка камеры - корень, создающий сдвиг
    public bool saveThriedCameraPosition;

    public CameraTBS.CameraFocusPositionSettigs lateFocus;
    public CameraTBS.CameraFocusRotationSettings lateRotation;
    public CameraTBS.CameraAngleSettings lateCameraAngle;
    public CameraTBS.CameraDistanceSettings lateDistance;

    public Func<bool> stopLerpMove;
    public Func<bool> stopLerpRotation;
    public Func<bool> stopLerpScale;
    public Func<bool> stopLerpCameraAngle;
    
    /// <summary>
    /// Starts with a (50, 50, 0) angle and a distance of 10 within a 6 to 10 range, and sets
    /// current values equal to desired ones. These members are assigned field by field without
    /// being created, so they must be value types.
    /// </summary>
    public CameraSettings()
    {
        cameraAngle.desiredAngle = new Vector3(50, 50, 0);
        cameraAngle.currentAngle = cameraAngle.desiredAngle;

        distance.desiredDistance = 10f;
        distance.currentDistance = distance.desiredDistance;
        distance.speedChangeDistance = 0.05f;
        distance.min_max_Distance = new Vector2(6, 10);

        focus.speedMove = 8f;
        focus.speedChangePosition = 0.6f;

        rotation.speedChangeAngle = 0.12f;
    }

    /// <summary>
    /// Places the camera at a height equal to the distance, offset by half of it on the negative X
    /// and Z axes; for distance 10 this gives (-5, 10, -5).
    /// </summary>
    public Vector3 GetCameraPosition(float distance)
    {
      var d = distance / -2;
        return new Vector3(d, distance, d);
    }

    /// <summary>
    /// The four settings are value types, so these assignments take a snapshot that later changes
    /// to the current settings do not affect.
    /// </summary>
    public void CurrentToLate()
    {
        lateFocus = focus;
        lateRotation = rotation;
        lateCameraAngle = cameraAngle;
        lateDistance = distance;
    }

    public void LateToCurrent()
    {
        focus = lateFocus;
        rotation = lateRotation;
        cameraAngle = lateCameraAngle;
        distance = lateDistance;
    }
  }
