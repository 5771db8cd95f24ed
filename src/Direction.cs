/*
 * Turns a target point into a signed yaw angle for the animator. DeterminationParameter computes
 * Value from root's forward and the point, and SetParameter writes it to DirectionDynamic, so it
 * must be called after DeterminationParameter.
 */
using UnityEngine;

public class Direction 
{

    public Animator animator;
    AnimatorStateInfo state;
    int m_DirectionId = 0;
    float directionDampTime;
    bool inTransition;
    bool inTurn;

    public Transform root;
    public Transform camera;

    public Vector3 tileDirection;
    Vector3 rootDirection;
    Vector3 stickDirection;
    Vector3 cameraDirection;
    Vector3 moveDirection;
    Vector3 axis;

    protected Vector2 vectorSpeed;

    Quaternion referentialShift;

    public Direction(Animator animator, Transform root, Transform camera)
    {
        this.animator = animator;
        this.root = root;
        this.camera = camera;
    }

    public Direction()
    {
    }
   
    public Vector3 MoveDirection
    {
        get
        {
            return this.moveDirection;
        }
    }

    public Vector3 SticlDirection
    {
        get
        {
            return this.stickDirection;
        }
    }

    public float Value
    {
        get;
        private set;
    }

    public void DeterminationParameter(float speed)
    {

        
        Vector3 axisSign = root.forward;

        // tileDirection is treated as a world point; subtracting the root position turns it into
        // the stick direction.
        stickDirection = tileDirection - root.position;
        // Value is the signed yaw difference in the range -180 to 180. Example: with root facing
        // +Z (yaw 0), a point on its +X side (yaw 90) gives 90 and a point on the -X side gives
        // -90.
        Value = Mathf.DeltaAngle(
            Quaternion.LookRotation(axisSign).eulerAngles.y,
            Quaternion.LookRotation(stickDirection).eulerAngles.y
        );
    }

    public void SetParameter()
    {
        animator.SetFloat("DirectionDynamic", Value);
    }
}
