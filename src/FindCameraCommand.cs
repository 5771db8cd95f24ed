/*
 * Locates the scene camera whose object name contains "Main Camera" and records it in the injected
 * CameraSettings. Its parent becomes cameraRoot and its Camera component becomes cameraObj. A
 * CameraView component is added when the object has none. When mediationBinder is null, nothing is
 * done apart from an error log.
 */
using System;
using UnityEngine;

public class FindCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        Log.Write("FindCameraCommand");
        if (mediationBinder != null)
        {
            GameObject go = getCamera("Main Camera");
            if (go != null)
            {
                cameraSettings.cameraRoot = go.transform.parent;
                cameraSettings.cameraObj = go.GetComponent<Camera>();
                if (go.GetComponent<CameraView>() == null)
                {
                    var view = go.AddComponent<CameraView>() as CameraView;
                }
            }
        }
        else
        {
            Log.Error("mediationBinder == NULL");
        }
    }

    /// <summary>
    /// Tries Camera.main first, then the Camera components returned by FindObjectsOfType, taking
    /// the first whose name contains the text, so "Main Camera (1)" also matches. Logs an error and
    /// returns null when none matches.
    /// </summary>
    public GameObject getCamera(string name)
    {
        var result = null as GameObject;
        if (Camera.main != null
           && Camera.main.gameObject != null
           && Camera.main.gameObject.name.Contains(name))
        {
            result = Camera.main.gameObject;
        }
        if (result == null)
        {
            var cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i] != null
                   && cameras[i].gameObject != null
                   && cameras[i].gameObject.name.Contains(name))
                {
                    result = cameras[i].gameObject;
                    break;
                }
            }
        }
        if (result == null)
        {
            Log.Error("CameraObject NAME:" + name + " = null");
        }
        return result;
    }
}
