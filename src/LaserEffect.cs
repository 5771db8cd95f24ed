using UnityEngine;

/// <summary>
/// One beam of a laser shot: its LineRenderer runs from this object to point, which Boolet sets
/// when the shot is pushed.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LaserEffect : MonoBehaviour {

    public Vector3 point;

    private LineRenderer line;

    void Start()
    {
        line = GetComponent<LineRenderer>();
    }

    void Update()
    {
        line.SetPosition(0, transform.position);
        line.SetPosition(1, point);
    }
}
