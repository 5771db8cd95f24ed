using UnityEngine;

public class LaserController : MonoBehaviour {

    public float damage = 3f;
    public BoxCollider boxCollider;
    public GameObject impactEffect;
    public GameObject muzzleEffect;
    public Vector3 point;

    //Initialization
    void Start()
    {
        //Clears the boxCollider after 0.08 sec
        Destroy(boxCollider, 0.08f);

        //If muzzleEffect GameObject is assigned
        if (muzzleEffect)
        {
            //Creates a muzzle effect as a copy of the muzzleEffect GameObject and makes it look at the provided point
            GameObject MuzzleEffect = Instantiate(muzzleEffect, transform.position, transform.rotation) as GameObject;
            MuzzleEffect.transform.LookAt(point);
        }

        //If impactEffect GameObject is assigned
        if (impactEffect)
        {
            //Creates an impact effects as a copy of the impactEffect GameObject on own position
            GameObject ImpactEffect1 = Instantiate(impactEffect, transform.position, transform.rotation) as GameObject;
        }

        //If impactEffect GameObject is assigned
        if (impactEffect)
        {
            //Creates an impact effects as a copy of the impactEffect GameObject on target position
            GameObject ImpactEffect = Instantiate(impactEffect, point, transform.rotation) as GameObject;
        }

        //Makes a Raycast from own position toward point
        RaycastHit hitInfo1;
        // The direction need not be normalized, and hitInfo1.distance is in world units from this
        // position.
        if (Physics.Raycast(transform.position, point - transform.position, out hitInfo1))
        {
            // A Vector2 assigned to a Vector3 size gets z 0, so only x is kept and y becomes the
            // hit distance.
            boxCollider.size = new Vector2(boxCollider.size.x, hitInfo1.distance);
            // The center is shifted by half the distance so the box spans from here to the hit. A
            // distance of 10 gives size y 10 and center +5 on top of the existing center.
            boxCollider.center += new Vector3(0, hitInfo1.distance / 2f, 0);
        }
        else
        {
            // With nothing hit, the collider is removed at once instead of after 0.08 s.
            Destroy(boxCollider);
        }
    }

    //When colliding with something
    void OnCollisionEnter(Collision collision)
    {
        // The first contact removes the collider, so it registers at most one collision.
        Destroy(boxCollider);
    }
}
