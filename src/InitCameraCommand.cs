/*
 * Places the camera focus at a start position and picks one of four fixed camera yaws from the
 * facing of a reference object. The reference is the built character from the event data, then the
 * current player from TurnManager, then the parent of the camera root. If none is available, the
 * focus goes to the origin and the reference yaw is taken as 0. Current and desired values are set
 * equal, so the camera starts there without animating.
 */
using UnityEngine;

public class InitCameraCommand : BaseCommand
{
    [Inject]
    public CameraSettings cameraSettings { get; private set; }

    public override void Execute()
    {
        if (eventData == null)
        {
            return;
        }
        Log.Write("InitCameraCommand");

        // Data of any other type yields null here, and the search moves on to the next source.
        var characterBuildModel = eventData.data as CharacterBuildModel;
        Quaternion eulerAngle = Quaternion.identity;
        Vector3 currentPosition = Vector3.zero;

        bool isSuccess = false;

        if (characterBuildModel != null)
        {
            currentPosition = characterBuildModel.currentGO.transform.position;
            eulerAngle = characterBuildModel.currentGO.transform.rotation;
            isSuccess = true;
        }

        if (isSuccess == false && TurnManager.instance != null)
        {
            Player player = TurnManager.instance.GetCurrPlayer();
            if (player != null && player.gameObject != null)
            {
                currentPosition = player.gameObject.transform.position;
                eulerAngle = player.gameObject.transform.rotation;
                isSuccess = true;
            }
        }

        if (isSuccess == false && cameraSettings.cameraRoot != null && cameraSettings.cameraRoot.parent != null)
        {
            currentPosition = cameraSettings.cameraRoot.parent.position;
            eulerAngle = cameraSettings.cameraRoot.parent.rotation;
            isSuccess = true;
        }

        // The rounded yaw picks the camera angle: 45 gives 0, 135 gives 90, 200 gives 180, and 0
        // or 300 give 270.
        float angleY = Mathf.Round(eulerAngle.eulerAngles.y);

        // Yaw from (270, 360] falls into the last branch together with 0.
        if (angleY > 0 && angleY <= 90)
        {
            cameraSettings.rotation.desiredAngle = Vector3.zero;
        }
        else if (angleY > 180 && angleY <= 270)
        {
            cameraSettings.rotation.desiredAngle = new Vector3(0, 180, 0);
        }
        else if (angleY > 90 && angleY <= 180)
        {
            cameraSettings.rotation.desiredAngle = new Vector3(0, 90, 0);
        }
        else
        {
            cameraSettings.rotation.desiredAngle = new Vector3(0, 270, 0);
        }
        cameraSettings.rotation.currentAngle = cameraSettings.rotation.desiredAngle;
        cameraSettings.focus.desiredPosition = currentPosition;
        cameraSettings.focus.currentPosition = cameraSettings.focus.desiredPosition;
    }
}
