/*
 * Moves two trail transforms on a circle of radius circleSize in their parent's local XY plane,
 * using the time since the game started. With speeds of 16 and -16 they circle in opposite
 * directions at the same rate.
 */
using UnityEngine;

public class NeutronCaptureTrailController : MonoBehaviour
{
    [SerializeField]
    private Transform firstTrail;
    [SerializeField]
    private Transform secondTrail;

    private float xPos;
    private float yPos;
    private float circleSize = 0.2f;

    [SerializeField]
    private float firstSpeed = 16f;
    [SerializeField]
    private float secondSpeed = -16f;

    void Start()
    {

    }

    /// <summary>
    /// Example: speed 16 at time 0.1 gives an angle of 1.6 rad, so x ≈ 0.2 and y ≈ -0.006.
    /// </summary>
    private Vector3 GetNewPosition(float _circleSpeed)
    {
        Vector3 pos = Vector3.zero;

        xPos = Mathf.Sin(Time.time * _circleSpeed) * circleSize;
        yPos = Mathf.Cos(Time.time * _circleSpeed) * circleSize;

        pos = new Vector3(xPos, yPos, 0);

        return pos;
    }

    // Update is called once per frame
    void Update()
    {
        var firstPosition = GetNewPosition(firstSpeed);
        var secondPosition = GetNewPosition(secondSpeed);

        firstTrail.localPosition = firstPosition;
        secondTrail.localPosition = secondPosition;

    }
}
