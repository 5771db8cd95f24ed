/*
 * On Start, grows this object from zero to double size at speed 2, and queues its own GameObject
 * for destruction one second later. The ping-pong mode of AnimScale is never used here.
 */
using UnityEngine;
using System.Collections;

public class DroneVFXBechaivour : MonoBehaviour {
    void Start()
    {
        gameObject.SetActive(true);
        StartCoroutine(AnimScale(Vector3.zero, Vector3.one * 2, 2, false));

        // At speed 2 each frame adds 0.2 per axis, so reaching x = 2 takes about ten frames,
        // normally well within the one-second lifetime.
        Destroy(this.gameObject, 1);
    }

    public IEnumerator AnimScale(Vector3 from, Vector3 to, float speed, bool ping_pong = false)
    {
        // This branch never exits: it snaps to `from`, grows to `to`, snaps to `to`, then shrinks
        // back, and repeats.
        if (ping_pong == true)
        {
            while (true)
            {
                this.gameObject.transform.localScale = from;

                while (this.gameObject != null && this.gameObject.transform.localScale.x < to.x)
                {
                    this.gameObject.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * speed;
                    yield return null;
                }

                this.gameObject.transform.localScale = to;

                while (this.gameObject != null && this.gameObject.transform.localScale.x > from.x)
                {
                    this.gameObject.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f) * speed;
                    yield return null;
                }
                yield return null;
            }

        }

        this.gameObject.transform.localScale= from;

        while (this.gameObject != null && this.gameObject.transform.localScale.x < to.x)
        {
            this.gameObject.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f) * speed;
            yield return null;
        }
    }
}
