namespace CameraTBS
{
    /// <summary>
    /// Inspector slot of the shake state. A shake itself is set on CameraSettings (shake,
    /// shakeMagnitude, shakeDuration, shakeX/Y/Z), so this holds no values.
    /// </summary>
    [System.Serializable]
    public struct CameraShakeSettings
    {
    }
}
