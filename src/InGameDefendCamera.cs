/*
 * On the first Player trigger entry, finds each named turret object in the scene and enables its
 * turret component; Disable hides the rotation child and the trigger child.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameDefendCamera : MonoBehaviour
{
    public float maxRotation;
    public List<string> Turrets;

    private float speed = 10;
    private Transform rotatate;
    private GameObject triggerObj;

    private bool reverse = false;
    private bool disabled = false;
    private bool hasTrigered = false;

    private void Awake()
    {
        // Requires child 0 to have a direct child named Rotation and a second child holding the
        // trigger; otherwise these lookups throw or return null.
        rotatate = transform.GetChild(0).FindChild("Rotation");
        triggerObj = transform.GetChild(1).gameObject;
        hasTrigered = false;
    }

    void Update()
    {
        if (disabled)
            return;
    }

    public void Disable()
    {
        disabled = true;
        rotatate.gameObject.SetActive(false);
        triggerObj.SetActive(false);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (hasTrigered)
            return;

        if (col.tag == "Player")
        {
            foreach (var name in Turrets)
            {
                if (name != string.Empty)
                {
                    GameObject turretObj = GameObject.Find(name);
                    if (turretObj != null)
                    {
                        AIPlayer_Enemy_turret turret = turretObj.GetComponent<AIPlayer_Enemy_turret>();
                        if (turret != null)
                            turret.Enable();
                    }
                }
            }
            // Set only after a Player entry, so later entries are ignored and the turrets are
            // enabled once.
            hasTrigered = true;
        }
    }
}
