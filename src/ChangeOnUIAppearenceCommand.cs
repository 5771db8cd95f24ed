/*
 * Prepares a character model for the customization UI: hides its HP bar, scales it up fourfold,
 * sets humanoid animator parameters, swaps each renderer's material for a matching _beautiful
 * variant loaded from Resources, adds a light if the scene has none and removes the outline
 * effect. The same steps serve first display and E_UpdateCharacterInUI updates, the latter also
 * firing the animator's Update trigger.
 */
using UnityEngine;
using strange.extensions.command.impl;
using UnityEngine.Rendering;

public class ChangeOnUIAppearenceCommand : BaseCommand
{
	CharacterBuildModel charBuildModel;
	
	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;

		charBuildModel.currentGO.GetComponentInChildren<HPController>(true).gameObject.SetActive(false);
		
		charBuildModel.currentGO.transform.localScale = new Vector3 (4f*1.0f,4f*1.0f,4f*1.0f);
		
		Animator anim = charBuildModel.currentGO.GetComponent<Animator>();
		
		// Animator parameters are set only for the UI_Hummanoid controller; Class receives the
		// class enum's integer value.
		if(anim!=null && anim.runtimeAnimatorController.name=="UI_Hummanoid")
		{
			if (charBuildModel.gender == GenderState.Woman)
			{
				anim.SetFloat("Gender_Woman", 1);
			}
			
			anim.SetInteger ("Class", (int) charBuildModel.className);
			
			if ((EventGlobal)eventData.type == EventGlobal.E_UpdateCharacterInUI)
			{
				anim.SetTrigger ("Update");
			}
		}
		
		SkinnedMeshRenderer[] skin_renders = charBuildModel.currentGO.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer skin_render in skin_renders)
		{
			if(skin_render.sharedMaterial!=null)
			{
				// A runtime material copy carries an " (Instance)" suffix, which is cut off before
				// lookup: "Armor (Instance)" loads Materials/CharactersUIMat/Armor_beautiful.
				// Names that already contain beautiful are skipped, so a rerun never looks up a
				// doubled suffix.
				string fixed_name = skin_render.sharedMaterial.name;
				
				if(fixed_name.Contains("beautiful"))
				{
					continue;
				}
				if(fixed_name.Contains("(Instance)"))
				{
					fixed_name = skin_render.sharedMaterial.name.Remove(skin_render.sharedMaterial.name.LastIndexOf(" (Instance)"));
				}
				Material beauty_material = (Material)Resources.Load("Materials/CharactersUIMat/"+fixed_name+"_beautiful",typeof(Material));
				
				if(beauty_material!=null)
				{
					// A missing variant only logs a warning and leaves the renderer's material as
					// it was.
					skin_render.material = (Material)Resources.Load("Materials/CharactersUIMat/"+fixed_name+"_beautiful",typeof(Material));
				}
				else
				{
					Log.Warning("No material: Materials/CharactersUIMat/"+fixed_name+"_beautiful");
				}
				
				
			}
		}
		
		MeshRenderer[] mesh_renders = charBuildModel.currentGO.GetComponentsInChildren<MeshRenderer>();

		// Same substitution for plain mesh renderers.
		foreach(MeshRenderer mesh_render in mesh_renders)
		{
            if(mesh_render.sharedMaterial != null)
            {
                string fixed_name = mesh_render.sharedMaterial.name;
			
			    if (fixed_name.Contains("beautiful"))
			    {
				    continue;
			    }
			    if (fixed_name.Contains("(Instance)"))
			    {
				    fixed_name = mesh_render.sharedMaterial.name.Remove(mesh_render.sharedMaterial.name.LastIndexOf(" (Instance)"));
			    }
			    Material beauty_material = (Material)Resources.Load("Materials/CharactersUIMat/" + 
			                                                        fixed_name + "_beautiful", typeof(Material));
			
			    if (beauty_material != null)
			    {
				    mesh_render.material = (Material)Resources.Load("Materials/CharactersUIMat/" + 
				                                                     fixed_name + "_beautiful", typeof(Material));
			    }
			    else
			    {
				    Log.Warning("No material: Materials/CharactersUIMat/" + fixed_name + "_beautiful");
			    }

            }
		}
  
        // Adds a directional light only when the scene contains no Light at all.
        if (GameObject.FindObjectOfType<Light>() == null)
			{
					GameObject test = new GameObject ();
					Light testLight = test.AddComponent<Light>();
					testLight.type = LightType.Directional;
					test.name = "CustomizationLight";
					test.transform.rotation = Quaternion.Euler(30f, 30f, 0F);
			}

					AnimateOutlineShader animOutline = charBuildModel.currentGO.GetComponent<AnimateOutlineShader>();

			if (animOutline != null) {
					// Removes the outline animation component from the displayed model.
					GameObject.Destroy (animOutline);
			}

	}

}
