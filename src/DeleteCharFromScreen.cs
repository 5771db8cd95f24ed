/*
 * Destroys the model's current character object, then immediately destroys the GameObject of one
 * Light found in the scene, if there is one.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class DeleteCharFromScreen : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		if (charBuildModel.currentGO != null)
		{
			Object.Destroy(charBuildModel.currentGO);
		}
		Light light = Object.FindObjectOfType<Light>();
		if (light != null)
		{
			Object.DestroyImmediate(light.gameObject);
		}
	}
}
