/*
 * Builds a character or a bot from the CharacterBuildModel carried in the event data, then adjusts
 * it for where it will be shown. For the Character type it loads a man or woman base prefab by
 * gender and instantiates it at the model's position and rotation. It then copies gender onto the
 * IngameObject, stamps a Player's mission start time, applies face material and head color, and
 * stores the object in the model's currentGO. For the Bot type it instantiates a prefab named by
 * prefabName. The event type then decides between hiding a child Projector for UI display and
 * swapping the animator controller on currentGO for scene display.
 */
using strange.extensions.command.impl;
using CharacterCustomization;
using UnityEngine;

public class CharacterCreationCommand : BaseCommand
{
	private GameObject man_st;

	private GameObject woman_st;

	private CharacterBuildModel charBuildModel;

	public override void Execute()
	{
		// The model is both input and output: type, gender, placement and appearance are read from
		// it, and currentGO is written back so the equip commands can reach the new object.
		charBuildModel = (CharacterBuildModel)eventData.data;
		GameObject gameObject = null;
            Debug.Log("Preparing new player...");
            if (charBuildModel.charType == CharacterBuildModel.CharType.Character)
            {
                if (charBuildModel.gender == GenderState.Man)
                {
                    // Any gender other than Man takes the woman prefab below.
                    man_st = Resources.Load<GameObject>("Prefabs/Character/base_man_01");
                    if (man_st != null)
                    {
                        // Quaternion.Euler reads the model's rotation as Euler angles in degrees,
                        // so (0, 180, 0) turns the character half way round the vertical axis.
                        gameObject = Object.Instantiate(man_st, charBuildModel.characterPosition, Quaternion.Euler(charBuildModel.rotation)) as GameObject;
                    }
                }
                else
                {
                    woman_st = Resources.Load<GameObject>("Prefabs/Character/base_woman_01");
                    if (woman_st != null)
                    {
                        gameObject = Object.Instantiate(woman_st, charBuildModel.characterPosition, Quaternion.Euler(charBuildModel.rotation)) as GameObject;
                    }
                }
                IngameObject ingameObject = gameObject.GetComponent<IngameObject>();
                ingameObject.gender = charBuildModel.gender;

                // Only an IngameObject that is actually a Player gets a start time;
                // Time.unscaledTime ignores timeScale, so slowing or pausing the game does not
                // shift this stamp.
                var playerScript = ingameObject as Player;
                if (playerScript != null) playerScript.StartMissionTime = Time.unscaledTime;

                // The bool cast uses Unity's object test, false for a missing or destroyed
                // component; only the false branch does anything.
                if ((bool)ingameObject)
                {
                }
                else
                {
                    Log.Error("View == NULL");
                }
                CharacterCustomizationManager ch = gameObject.GetComponent<CharacterCustomizationManager>();
                CharacterItemPosition chip = gameObject.GetComponent<CharacterItemPosition>();
                Material[] array = null;
                // Face materials are all loaded from the Resources folder named by the manager,
                // and faceId indexes them in the order LoadAll returns them.
                array = Resources.LoadAll<Material>(ch.PathToResourceFaceHumman);
                // An out-of-range faceId keeps the prefab's own head material; with 3 materials,
                // faceId 3 or -1 is skipped.
                if (array != null && charBuildModel.faceId >= 0 && charBuildModel.faceId < array.Length)
                {
                    ch.SetSlotMaterial("Head", array[charBuildModel.faceId]);
                }
                // The head color is applied whether or not a face material was set.
                ch.SetSlotColor("Head", charBuildModel.headColor);
                // Only characters set currentGO here; for bots it is left as it was, so the
                // scene branch below reads whatever object the model held before.
                charBuildModel.currentGO = gameObject;
            }

            if (charBuildModel.charType == CharacterBuildModel.CharType.Bot)
            {
                // Bots are looked up by prefabName under Prefabs/Bots in Resources.
                GameObject original = Resources.Load("Prefabs/Bots/" + charBuildModel.prefabName, typeof(GameObject)) as GameObject;
                gameObject = Object.Instantiate(original, charBuildModel.characterPosition, Quaternion.Euler(charBuildModel.rotation)) as GameObject;
            }
        // Both branches name the new object after the model's name field.
        gameObject.name = charBuildModel.name;
        // Characters shown in the UI hide any child Projector.
        if ((EventGlobal)eventData.type == EventGlobal.E_CreateCharacterInUI)
        {
            // GetComponentInChildren also checks the root and returns just the first match, so
            // only one Projector is hidden.
            Projector componentInChildren = gameObject.transform.GetComponentInChildren<Projector>();
            if (componentInChildren != null)
            {
                componentInChildren.gameObject.SetActive(false);
            }
        }else if((EventGlobal)eventData.type == EventGlobal.E_CreateCharacterInScene || (EventGlobal)eventData.type == EventGlobal.E_CreateHelperInScene)
        {
            // The Animator is read from currentGO rather than the local object; without an
            // Animator nothing is swapped.
            Animator anim = charBuildModel.currentGO.GetComponent<Animator>();
            if (anim != null)
            {
                // Characters made in the scene swap in the gameplay controller unless the current one is named
                // "Hummanoid".
                if (anim.runtimeAnimatorController.name != "Hummanoid")
                {
                    // The replacement controller comes from UserPlayer; if that component or its
                    // controller is missing, the current controller stays.
                    UserPlayer var = charBuildModel.currentGO.GetComponent<UserPlayer>();
                    if (var != null)
                    {
                        if (var.gamePlayAnimatorController != null)
                        {
                            anim.runtimeAnimatorController = var.gamePlayAnimatorController;
                        }
                    }
                }
            }
        }
    }
}
