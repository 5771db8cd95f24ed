/*
 * Turns on the parallel-world camera effect. It attaches a friend aura to each Player-tagged
 * object and an enemy aura to each Enemy-tagged object, then resets game speed to x1 and hides the
 * speed-up button.
 */
using UnityEngine;

public class ParallelWorldEnabledVfxCamera : BaseCommand
{
    public override void Execute()
    {
        dispatcher.Dispatch(EventGlobal.E_CameraEnableCameraParallelWorld);

        // cac nhan vat trong map
        GameObject[] gArray = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject froObj in gArray)
        {
            // The prefab is loaded once per object inside the loop; if the load fails, that object
            // gets no aura and no error is raised.
            Object aura = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/AuraFriend", typeof(GameObject));
            if(aura)
            {
                GameObject myAura = MonoBehaviour.Instantiate(aura, Vector3.zero, Quaternion.identity) as GameObject;
                // The aura sits 0.8 units above the object's origin and is then parented so it
                // moves with the object.
                myAura.transform.position = froObj.transform.position + new Vector3(0.0f, 0.8f, 0.0f);
                myAura.name = "aura";
                myAura.transform.parent = froObj.transform;
            }
        }

        // enemy trong map
        GameObject[] eArray = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject eneObj in eArray)
        {
            Object aura = Resources.Load("Prefabs/VFX/Skills/ParallelWorld/AuraEnemy", typeof(GameObject));
            if (aura)
            {
                GameObject myAura = MonoBehaviour.Instantiate(aura, Vector3.zero, Quaternion.identity) as GameObject;
                myAura.transform.position = eneObj.transform.position + new Vector3(0.0f, 0.8f, 0.0f);
                myAura.name = "aura";
                myAura.transform.parent = eneObj.transform;
            }
        }

        //gan text speed cu~
        if (ActivePanelController.instance != null)
        {
            // Only the Text on the first child is relabeled; a button with no children keeps its
            // label but is still hidden below.
            if (ActivePanelController.instance.speedupButton.transform.childCount > 0)
            {
                var textSpeedUp = ActivePanelController.instance.speedupButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();

                if (textSpeedUp != null)
                {
                    textSpeedUp.text = "x1";
                }
            }
            // Running speed and the stored TimeScaleSeted preference are both set to 1, so they
            // match the x1 label.
            Time.timeScale = 1f;
            ActivePanelController.instance.speedupButton.gameObject.SetActive(false);
            PlayerPrefs.SetFloat("TimeScaleSeted", 1f);
            PlayerPrefs.Save();
        }

    }
}
