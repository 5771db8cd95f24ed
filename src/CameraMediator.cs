using strange.extensions.mediation.impl;

/// <summary>
/// Hands the shared CameraSettings to CameraView and passes the camera events on to it.
/// </summary>
public class CameraMediator : BaseMediator
{
    [Inject]
    public CameraView view { get; private set; }

    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void PreRegister()
    {
        Log.Write("CameraMediator PreRegister");
    }

    /// <summary>
    /// E_CameraCallback comes after a command stored a callback in the settings; the view runs it
    /// when that move ends.
    /// </summary>
    public override void OnRegister()
    {
        dispatcher.AddListener(EventGlobal.E_CameraUpdateSettings, UpdateSettings);
        dispatcher.AddListener(EventGlobal.E_CameraCallback, UpdateSettings);
        dispatcher.AddListener(EventGlobal.E_CameraSetDefaultStopLerp, SetDefaultStopLerp);
        view.LoadView(cameraSettings);
    }

    public override void OnRemove()
    {
        dispatcher.RemoveListener(EventGlobal.E_CameraUpdateSettings, UpdateSettings);
        dispatcher.RemoveListener(EventGlobal.E_CameraCallback, UpdateSettings);
        dispatcher.RemoveListener(EventGlobal.E_CameraSetDefaultStopLerp, SetDefaultStopLerp);
        view.RemoveView();
    }

    private void UpdateSettings()
    {
        view.UpdateSettings();
    }

    private void SetDefaultStopLerp()
    {
        view.SetDefaultStopLerp();
    }
}
