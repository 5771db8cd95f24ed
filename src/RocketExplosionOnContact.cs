using UnityEngine;

public class RocketExplosionOnContact : MonoBehaviour
{
    public GameObject createThis; // это та частица, которая замещает ракету при столкновении

    void OnCollisionEnter(Collision collision)
    {
        // Contacts on the Passage layer and with objects tagged Player are ignored, so the rocket
        // keeps flying through them.
        if (collision.gameObject.layer != LayerMask.NameToLayer("Passage"))
        {
            if (collision.gameObject.tag != "Player")
            {
                GameObject explosion = Instantiate(createThis, transform.position, transform.rotation) as GameObject; // создаем префаб, который мы укузали в createThis
                explosion.transform.parent = null;
                // Removing the Rigidbody stops more physics and collision callbacks while the
                // object lingers for the one second before Destroy.
                Destroy(gameObject.GetComponent<Rigidbody>());
                Destroy(gameObject, 1f);
            }
        }
    }
}
