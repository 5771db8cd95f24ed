/*
 * Marks the parallel world button as holding a skill. A coroutine then flies a ball, tinted in the
 * skill's colour, from the skill's Lep icon (or the mid button) to that button, and paints the
 * button with the skill's icon and colour. Retain in Execute keeps the command alive until the
 * coroutine calls Release.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.impl;

public class SetCurrentSkillForButtonParallelWorldCommand : BaseCommand
{
	[Inject]
	public IExecutor coroutineExecutor{ get; private set;}

	private ActiveSkill skill;
	private MenuView menuView;
    
	public SetCurrentSkillForButtonParallelWorldCommand ()
    {

    }

	public override void Execute ()
    {
        if (eventData.data == null)
            return;
        skill = eventData.data as ActiveSkill;

		if (MenuView.instance != null)
		{
			this.menuView = MenuView.instance;
			this.menuView.paralelWorlButtonState = MenuView.ParalelWorldButtonState.SkillActivate;
		}
		else
		{
			Log.Error ("MenuView.instance == null");
		}

		// Without Retain, the command would be released as soon as Execute returns, while the
		// coroutine still reads its skill and menuView fields.
		Retain ();



		coroutineExecutor.Execute (vfx ());
    }

	IEnumerator vfx()
	{
		GameObject vfx = GameObject.Instantiate (Resources.Load("Prefabs/VFX/AddParalelWorldBall")) as GameObject;

		ParticleSystem[] particleArr = vfx.GetComponentsInChildren<ParticleSystem> ();

		// The particles take the skill's icon colour, so the ball matches the icon painted onto
		// the button at the end.
		for (int i =0; i < particleArr.Length; i++) {
			particleArr [i].startColor = skill.ColorIcon;
		}


		if (skill.Lep != null) {
			Image icon = skill.Lep.transform.FindChild ("Icon").GetComponent<Image> ();

			vfx.transform.position = icon.transform.position;
		} else {
			vfx.transform.position = ActivePanelController.instance.Midbutton.transform.position;
		}
			
		vfx.transform.SetParent(this.menuView.MainCanvas.transform);
		MenuView.instance.FlowerPanel.SetActive (false);
			yield return new WaitForSeconds (0.4f);

			Vector3 startPos = vfx.transform.localPosition;
			float t = 0.0f;
			Vector3 endPos = this.menuView.ParalelWorldButton.transform.localPosition;
			float currentTime = 0.0f;

			// currentTime grows 1.2 times faster than real time, so t reaches 1 after about 0.83
			// s; at 60 fps, each frame adds about 0.02. Vector3.Lerp clamps t, so an overshoot on
			// the last frame still lands exactly on endPos.
			while (t < 1.0f) {
			currentTime += Time.deltaTime * 1.2f;
				t = currentTime / 1.0f;

				vfx.transform.localPosition = Vector3.Lerp (startPos, endPos, t);
				yield return null;
			}

			MenuView.instance.paralelWorlButtonState = MenuView.ParalelWorldButtonState.SkillActivate;
			MenuView.instance.paralelWorldIcon.sprite = Resources.Load<Sprite> (skill.GetIconPath);
			MenuView.instance.paralelWorldIcon.color = skill.ColorIcon;
			MenuView.instance.paralelWorldPointGlow.color = skill.ColorIcon;
			MenuView.instance.paralelWorldPointGlow.fillAmount = 0.0f;
			MenuView.instance.paralelworldPointsProgress.fillAmount = 0.0f;
			MenuView.instance.paralelworldPointsProgress.color = skill.ColorIcon;

			GameObject.Destroy (vfx, 0.1f);





			yield return null;

			Release ();
	}
}
