/*
 * Reads touch input every LateUpdate and turns it into camera gestures, sharing its state with
 * other code through static flags. Two fingers go to MultyGesture, which locks onto scaling or
 * rotating and can switch between them. One finger goes to Move, which starts a camera move after
 * a long enough drag. No fingers goes to Default, which clears the gesture flags after a short
 * pause. Tutorial modes limit which gesture is allowed, and GameManager.blockControl stops all
 * handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiTouchController : MonoBehaviour
{
    private Vector3 stikDirectionOld;

    /// <summary>
    /// Set by Rotate and Scale and cleared by Default once no finger has touched for more than 0.1
    /// s. While either is set, Move ignores the single finger, so an applied pinch or twist does
    /// not become a drag when one finger lifts first.
    /// </summary>
    public static bool rotated = false;
    public static bool scaled = false;
    /// <summary>
    /// movedBegin marks a drag that has begun, and moved turns true once that drag passes the
    /// threshold; both stay set until the finger lifts.
    /// </summary>
    public static bool movedBegin = false;
    public static bool moved = false;

    Touch touchZero;
    Touch touchOne;
    Touch touchMove;
    Vector2 touchMovePrevPos;

    Vector2 touchMovePosOld;

    int countTurnAngleDelta = 0;
    float angle;
    float controllRotateAngle = 20;
    float timeToEndRotate = 0;
    float timeToEndScale = 0;

    private bool wasRotate = false;

    /// <summary>
    /// NONE until the first moving two-finger frame picks SCALE or ROTATE; reset when the gesture
    /// ends or no finger touches.
    /// </summary>
    public static MultyPrioruty _MultyPriority { get; private set; }
    /// <summary>
    /// Count consecutive moving frames whose deltas favour rotating or scaling, used to switch a
    /// locked gesture.
    /// </summary>
    int tryRotate = 0;
    int tryScale = 0;
    int tryRotateIndex = 0;
    int tryScaleIndex = 0;

    /// <summary>
    /// True while two fingers are down; Move returns early while it is set.
    /// </summary>
    bool DoubleTouch = false;

    ScaleFastTouchPriority _scalePriority = ScaleFastTouchPriority.MED;

    void LateUpdate()
    {
        if (GameManager.blockControl)
            return;

        if (Input.touchCount == 2)
        {
            DoubleTouch = true;
            moved = false;
            movedBegin = false;
            touchZero = Input.GetTouch(0);
            touchOne = Input.GetTouch(1);

            MultyGesture();
        }
        else if (Input.touchCount == 1)
        {
            AfterEndMultyGesture();
            touchMove = Input.GetTouch(0);

            Move();
        }
        else
            Default();
    }

    void MultyGesture()
    {
        GameObject.Find("FPS").GetComponent<Text>().text = "rotate function but not moved";
        if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
        {
            DetectTouchMovement.Calculate();

            if (_MultyPriority == MultyPrioruty.NONE)
            {
                // The pinch must outweigh the turn more than sevenfold to count as scaling: pinch
                // 14 with turn 1 scales, while pinch 5 with turn 1 rotates.
                if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > Mathf.Abs(DetectTouchMovement.turnAngleDelta) * 7f)
                    _MultyPriority = MultyPrioruty.SCALE;
                else
                    _MultyPriority = MultyPrioruty.ROTATE;
            }

            switch (_MultyPriority)
            {
                case MultyPrioruty.SCALE:
                    if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > 0f)
                    {
                        Scale();
                        GameObject.Find("FPS").GetComponent<Text>().text = "Scale";
                    }
                    break;
                case MultyPrioruty.ROTATE:
                    if (Mathf.Abs(DetectTouchMovement.turnAngleDelta) > 0f)
                    {
                        Rotate();
                        GameObject.Find("FPS").GetComponent<Text>().text = "Rotate";
                    }
                    break;
            }

            // Counts frames that favour the other gesture; a single frame favouring the current
            // one resets that count.
            if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > Mathf.Abs(DetectTouchMovement.turnAngleDelta) * 7f)
            {
                tryRotate = 0;
                tryScale++;
            }
            else
            {
                tryScale = 0;
                tryRotate++;
            }

            // Four consecutive frames favouring the other gesture, a count above 3, switch the
            // lock and restart both counts.
            switch (_MultyPriority)
            {
                case MultyPrioruty.SCALE:
                    if (tryRotate > 3)
                    {
                        _MultyPriority = MultyPrioruty.ROTATE;
                        tryRotate = 0;
                        tryScale = 0;
                    }
                    break;
                case MultyPrioruty.ROTATE:
                    if (tryScale > 3)
                    {
                        _MultyPriority = MultyPrioruty.SCALE;
                        tryRotate = 0;
                        tryScale = 0;
                    }
                    break;
            }
        }
        else if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended || touchZero.phase == TouchPhase.Canceled || touchOne.phase == TouchPhase.Canceled)
        {
            AfterEndMultyGesture();
        }
       
        CameraController.TwiseTap = true;
    }

    /// <summary>
    /// Ends a two-finger gesture without clearing rotated or scaled, so one-finger moves stay
    /// blocked until Default runs them out.
    /// </summary>
    private void AfterEndMultyGesture()
    {
        _MultyPriority = MultyPrioruty.NONE;
        tryRotate = 0;
        tryScale = 0;
        if (scaled == false)
        {
            DoubleTouch = false;
            wasRotate = false;
            angle = 0;
            timeToEndRotate = 0;
        }
        else
        {
            DoubleTouch = false;
            wasRotate = false;
            angle = 0;
            timeToEndRotate = 0;
        }
    }

    void Default()
    {
        _MultyPriority = MultyPrioruty.NONE;
        tryRotate = 0;
        tryScale = 0;

        if (wasRotate == true && scaled == false)
        {
            wasRotate = false;
            angle = 0;
            timeToEndRotate = 0;
        }
        else
        {
            wasRotate = false;
            angle = 0;
        }

        // Each no-touch frame adds its duration; after more than 0.1 s the rotation is treated as
        // over and moves are allowed again.
        if (rotated == true)
        {
            timeToEndRotate += Time.deltaTime;
            if (timeToEndRotate > 0.1)
            {
                DoubleTouch = false;
                timeToEndRotate = 0;
                rotated = false;
            }
        }

        if (scaled == true)
        {
            timeToEndScale += Time.deltaTime;
            if (timeToEndScale > 0.1f)
            {
                DoubleTouch = false;
                wasRotate = false;
                scaled = false;
                timeToEndScale = 0;
            }
        }

        CameraController.TwiseTap = false;
    }

    void Move()
    {
        if (DoubleTouch)
            return;

        // A touch that starts on a UI element is ignored, except in the Move_Touch tutorial. Once
        // a drag has begun, it keeps going even over UI.
        if (movedBegin == false && GlobalData._tutorialMode != TutorialMode.Move_Touch)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touchMove.fingerId))
                return;
        }

        if (rotated == true || scaled == true)
            return;

        if (GlobalData._tutorialMode == TutorialMode.NONE || GlobalData._tutorialMode == TutorialMode.Move_Touch)
        {
            switch (touchMove.phase)
            {
                case TouchPhase.Began:
                    touchMovePosOld = touchMove.position;
                    touchMovePrevPos = touchMove.position;
                    movedBegin = true;
                    break;
                case TouchPhase.Moved:
                    if (movedBegin == false)

                        return;
                    // Converts pixels to move units by screen width: on a 1024-pixel-wide screen
                    // rev is 12, and on 2048 it is 24.
                    float rev = Screen.width / 1024.0f * 12;
                    // With stikDirectionOld at zero, the drag from touchMovePosOld must exceed rev
                    // pixels, for example more than 12 on a 1024-wide screen. After that, moved
                    // lets every later Moved frame pass and touchMovePosOld follows the finger.
                    if ((stikDirectionOld - new Vector3(-(touchMove.position.x - touchMovePosOld.x) / rev, 0, -(touchMove.position.y - touchMovePosOld.y) / rev)).sqrMagnitude > 1 || moved)
                    {
                        moved = true;
                        touchMovePosOld = touchMove.position;
                        GetComponent<CameraController>().moveState = CameraState.Move;

                    }
                    break;
                case TouchPhase.Stationary:
                    break;
                case TouchPhase.Ended:
                    touchMovePosOld = Vector2.zero;
                    moved = false;
                    movedBegin = false;
                    break;
                case TouchPhase.Canceled:
                    touchMovePosOld = Vector2.zero;
                    moved = false;
                    movedBegin = false;
                    break;
            }
        }
    }

    void Scale()
    {
        if (GlobalData._tutorialMode != TutorialMode.NONE && GlobalData._tutorialMode != TutorialMode.Scale_Touch)
            return;

        // Measures finger spacing before and after this frame's delta; the difference is positive
        // when the fingers pinch together.
        Vector2 touchZeroPrevPos = touchZero.position - DetectTouchMovement.FixTouchDelta(touchZero);
        Vector2 touchOnePrevPos = touchOne.position - DetectTouchMovement.FixTouchDelta(touchOne);

        float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

        float difference = prevMagnitude - currentMagnitude;

        scaled = true;
    }

    void Rotate()
    {
        float multyplicationTurAngleDelta = 0.6f;

        if (GlobalData._tutorialMode != TutorialMode.NONE && GlobalData._tutorialMode != TutorialMode.Rotate)
            return;

        wasRotate = true;
        rotated = true;

        Vector3 vec = Vector3.zero;
        // The turn delta is negated and scaled by 0.6 into angle, so a delta of 10 subtracts 6.
        vec.x = -DetectTouchMovement.turnAngleDelta;
        angle += vec.x * multyplicationTurAngleDelta;
        countTurnAngleDelta = 0;
    }
}
