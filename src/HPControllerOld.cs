/*
 * Spins a health marker. Start runs an endless coroutine that turns the object about the world Z
 * axis at speed degrees per second. Pressing F spins its first child through one full turn at
 * speedOnShot, and SetColor tints that child's sprite from red to green by health ratio.
 */
using System.Collections;
using UnityEngine;

public class HPControllerOld : MonoBehaviour
{
    public float speed = 1;
    public float speedOnShot = 1;
    private float rotationleft = 360f;
    void Start()
    {
        StartCoroutine(Rotate());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            StartCoroutine(RotateOnShot());
        }
    }

    public void SetColor(float hp, int maxHP)
    {
        
        // Color.Lerp clamps its factor to the range 0 to 1, so hp 25 of 100 gives 0.25 and the
        // colour (0.75, 0.25, 0).
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(Color.red, Color.green, hp / maxHP);
    }

    IEnumerator Rotate()
    {
        while (true)
        {
            float step = speed * Time.deltaTime;
            transform.Rotate(Vector3.forward * step, Space.World );
            yield return null;
        }
    }

    /// <summary>
    /// Spins the first child until rotationleft would reach zero, then snaps it back to zero angles
    /// and refills rotationleft to 360 for the next shot. With the default speedOnShot of 1, a turn
    /// takes about 360 seconds. rotationleft is shared, so coroutines running together use up the
    /// same 360 degrees.
    /// </summary>
    public IEnumerator RotateOnShot()
    {
        while (true)
        {
            float rotation = speedOnShot * Time.deltaTime;
            if (rotationleft > rotation)
            {
                rotationleft -= rotation;
            }
            else
            {
                transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 0);
                rotationleft = 360;
                break;
            }
            transform.GetChild(0).Rotate(new Vector3(0, 0, rotation), Space.World);
            yield return null;
        }
    }

    void OnDisable()
    {
        StopCoroutine(RotateOnShot());
    }
}
