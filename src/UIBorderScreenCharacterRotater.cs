/*
 * Lets the user spin the Player-tagged object by dragging on a UI element. OnPointerDown switches
 * to clicked and zeroes the stored mouse positions. Each Update while clicked turns the mouse
 * movement since the last frame into a signed speed and rotates the object around its up axis.
 * OnPointerUp switches to returning, where the speed decays every frame until it is 0.5 or less
 * and the state goes back to idle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIBorderScreenCharacterRotater : MonoBehaviour , IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
{

    public enum RotationStates { idle, clicked, returning }

    private Transform character;
    private Vector2 lastMousePosition,curMousePosition;
    private RotationStates curState;
    private float curRotationSpeed;

    /// <summary>
    /// Per-frame multiplier in the returning state. From the 360 cap it takes 91 frames to reach
    /// 0.5, since 360 × 0.93^91 ≈ 0.49.
    /// </summary>
    private float speedFading = 0.93f;
    private float rotationSpeed = 25.0f;
    private float maxRotationSpeed = 360.0f;

    void Awake()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            character = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Ties speed to screen width. At 1920 pixels wide this is 96, so a 2-pixel move in one
        // frame gives 192 degrees per second.
        rotationSpeed = 1.0f * Screen.width * 0.05f;
        // adjust to your screen ratios!
        float rectWidthRelation = 1.0f * Screen.width / Screen.height / 1.33f;

        curState = RotationStates.idle;
    }

    /// <summary>
    /// Repeats the lookup on each press, so an object tagged after Awake is still found.
    /// </summary>
    void CheckForCharacter()
    {
        // проеряем перса 
        if (character == null && GameObject.FindGameObjectWithTag("Player") != null)
        {
            character = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (curState)
        {
            case RotationStates.idle:
                break;

            case RotationStates.clicked:
                // обновить последнюю позицию и текущую
                lastMousePosition = curMousePosition;
                curMousePosition = Input.mousePosition;
                break;

            case RotationStates.returning:
                break;
        }

        // update UI
        switch (curState)
        {
            case RotationStates.idle:
                break;

            case RotationStates.clicked:
                // Positions are zeroed on press, so the first clicked frame only records the
                // mouse. Rotation starts on the second frame, once both samples exist.
                if (lastMousePosition != Vector2.zero && curMousePosition != Vector2.zero) // была прокрутка
                {
                    // Speed is the move length times rotationSpeed, capped at maxRotationSpeed; a
                    // 5-pixel move at 96 gives 480, which is cut to 360. Moving right makes it
                    // negative, reversing the turn.
                    curRotationSpeed = (curMousePosition - lastMousePosition).magnitude * rotationSpeed;
                    if (curRotationSpeed > maxRotationSpeed)
                    {
                        curRotationSpeed = maxRotationSpeed;
                    }
                    if (lastMousePosition.x < curMousePosition.x)
                    {
                        curRotationSpeed = -curRotationSpeed;
                    }
                    RotateCharacter();
                }
                break;

            case RotationStates.returning:
                // The last dragging speed carries into this phase, so the object keeps spinning
                // while it slows down.
                curRotationSpeed *= speedFading;
                if (Mathf.Abs(curRotationSpeed) <= 0.5f)
                {
                    curRotationSpeed = 0.0f;
                    curState = RotationStates.idle;
                }
                else
                {
                    RotateCharacter();
                }
                break;
        }


    }

    // поворачивание персонажа, моделирование затухание скорости
    private void RotateCharacter()
    {
        if (character != null)
        {
            // Multiplying by deltaTime makes the speed degrees per second, independent of frame
            // rate. Rotation is around the object's own up vector, in world space.
            character.Rotate(character.up * curRotationSpeed * Time.deltaTime, Space.World); 
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Log.Write("Start character rotation!");
        CheckForCharacter();

        // Every state resets the same way, so a press during the fade stops it and starts a new
        // drag.
        switch (curState)
        {
            case RotationStates.idle:
                {
                    curRotationSpeed = 0.0f;
                    curState = RotationStates.clicked;
                    lastMousePosition = Vector2.zero;
                    curMousePosition = lastMousePosition;
                }
                break;
            case RotationStates.clicked:
                {
                    curRotationSpeed = 0.0f;
                    curState = RotationStates.clicked;
                    lastMousePosition = Vector2.zero;
                    curMousePosition = lastMousePosition;
                }
                break;
            case RotationStates.returning:
                {
                    curRotationSpeed = 0.0f;
                    curState = RotationStates.clicked;
                    lastMousePosition = Vector2.zero;
                    curMousePosition = lastMousePosition;
                }
                break;
            default:
                {
                    curRotationSpeed = 0.0f;
                    curState = RotationStates.clicked;
                    lastMousePosition = Vector2.zero;
                    curMousePosition = lastMousePosition;
                }
                break;
        }
    }
  
    public void OnPointerUp(PointerEventData eventData)
    {
        Log.Write("End character rotation!");
        switch (curState)
        {
            case RotationStates.idle:
                break;

            case RotationStates.clicked:
                curState = RotationStates.returning;
                break;

            case RotationStates.returning:
                break;
        }
    }
}
