/*
 * Runs a timed round of energy bubbles on a canvas. Init records which colour matches the active
 * skill, Awake pushes shared settings to the four corner generators and sizes a central target
 * area, and Start launches the spawner coroutine. The spawner makes one bubble per tick at a
 * random corner with a random colour, and gives each bubble its own coroutine that drifts it to a
 * middle point and then out to a corner. Update counts the remaining time down on the text and
 * scrollbar, and when spawning ends the view shows a warning and dispatches the closing events.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.injector;
public class UIQuickTimeView : BaseView
{
		public enum SkillColorState
		{
				black,
				pink,
				green,
				yellow
		}
		/// <summary>
		/// Colour that matches the skill. It stays black, the enum default, if Init matches none of
		/// the three skill types, and each bubble copies it when it is spawned.
		/// </summary>
		private SkillColorState activeSkilColorState;


		[HideInInspector]
		public ActiveSkill pwSkill;
		public Scrollbar timer;
		public Sprite[] sprites;
		public BubbleGeneratorView leftDownGen;
		public BubbleGeneratorView rightDownGen;
		public BubbleGeneratorView leftUpGen;
		public BubbleGeneratorView rightUpGen;
		public RectTransform ParallelWorldDummy;

		public UnityEngine.UI.Text timerText;
		public int secondsToPlay = 1;
		public int bubblesInSecond = 1;
		public int x_force = 1;
		public int y_force = 1;
		private float oneSecondonTimer;
		private float lastSeconds;

		private int chooseCorner;
		private float xMinFrontier;
		private float xMaxFrontier;
		private float yMinFrontier;
		private float yMaxFrontier;

		private Canvas canvas;
		public Camera myCamera;



		/// <summary>
		/// Picks the colour from the skill's runtime type, and a skill of none of the three types
		/// keeps the current state. Because bubbles read the state at spawn time, bubbles created
		/// before this call keep the old colour.
		/// </summary>
		public void Init (ActiveSkill skill)
		{
				this.pwSkill = skill;
				if (skill is Pw_T3) {
						this.activeSkilColorState = SkillColorState.yellow;
						Log.Write ("Must Be = yellow");
						Log.Write ("Active Skill = " + this.activeSkilColorState);
				}
				if (skill is Pw_T1) {
						this.activeSkilColorState = SkillColorState.pink;
						Log.Write ("Must Be = pink");
						Log.Write ("Active Skill = " + this.activeSkilColorState);

				}
				if (skill is Pw_T2) {
						this.activeSkilColorState = SkillColorState.green;
						Log.Write ("Must Be = green");
						Log.Write ("Active Skill = " + this.activeSkilColorState);

				}


				this.leftDownGen.activeScillColorState = this.activeSkilColorState;
				this.rightDownGen.activeScillColorState = this.activeSkilColorState;
				this.leftUpGen.activeScillColorState = this.activeSkilColorState;
				this.rightUpGen.activeScillColorState = this.activeSkilColorState;
		}

	

		public void Awake ()
		{
				// Copies the inspector settings into all four generators here in Awake, so they
				// are set before Start begins spawning.
				this.leftDownGen.x_force = this.x_force;
				rightDownGen.x_force = this.x_force;
				this.leftUpGen.x_force = this.x_force;
				this.rightUpGen.x_force = this.x_force;

				this.leftDownGen.y_force = this.y_force;
				this.rightDownGen.y_force = this.y_force;
				this.leftUpGen.y_force = this.y_force;
				this.rightUpGen.y_force = this.y_force;

				this.leftDownGen.sprites = this.sprites;
				this.rightDownGen.sprites = this.sprites;
				this.leftUpGen.sprites = this.sprites;
				this.rightUpGen.sprites = this.sprites;

				this.leftDownGen.secondsToPlay = this.secondsToPlay;
				this.rightDownGen.secondsToPlay = this.secondsToPlay;
				this.leftUpGen.secondsToPlay = this.secondsToPlay;
				this.rightUpGen.secondsToPlay = this.secondsToPlay;

				this.leftDownGen.bubblesInSecond = this.bubblesInSecond;
				this.rightDownGen.bubblesInSecond = this.bubblesInSecond;
				this.leftUpGen.bubblesInSecond = this.bubblesInSecond;
				this.rightUpGen.bubblesInSecond = this.bubblesInSecond;

				// The timer starts full. With secondsToPlay 5, oneSecondonTimer is 0.2, so the
				// scrollbar size falls from 1 toward 0 as Update subtracts time.
				lastSeconds = secondsToPlay;

				oneSecondonTimer = 1 / lastSeconds;

				canvas = GetComponent <Canvas>();

				// Dividing by 4 trims a quarter from each side and leaves the middle half: a
				// canvas 800 pixels wide gives an x range of 200 to 600.
				float size = 4;
				xMinFrontier = canvas.pixelRect.xMin + canvas.pixelRect.width / size;
				xMaxFrontier = canvas.pixelRect.xMax - canvas.pixelRect.width / size;

				yMinFrontier = canvas.pixelRect.yMin + canvas.pixelRect.height / size;
				yMaxFrontier = canvas.pixelRect.yMax - canvas.pixelRect.height / size;
		}

		public void Start ()
		{
				StartCoroutine (createSpeedster ());
		}

		IEnumerator createSpeedster ()
		{
				// The loop runs once per tick and includes secondsToPlay itself. With
				// secondsToPlay 2 and bubblesInSecond 2, t takes 0, 0.5, 1, 1.5 and 2, which gives
				// five bubbles.
				for (float t = 0f; t <= secondsToPlay; t += (1f / bubblesInSecond)) {
						// создаём сферу

						GameObject sphere = Resources.Load ("Prefabs/UI/ParalelWorldSphere")as GameObject;
						// The bubble spawns at this view's position and is then reparented, and
						// the corner switch below sets its real start position.
						GameObject newGo = Instantiate (sphere, gameObject.transform.position, gameObject.transform.rotation)as GameObject;
						// действующие лица на сфере
						newGo.GetComponent <QuickTimeEnergy>().activeSkillColorState = this.activeSkilColorState;
						// делаем её дочерним элементом в иерархии
						newGo.transform.SetParent (gameObject.transform);
						var size_random = UnityEngine.Random.Range (0.7f, 1.3f);
						newGo.transform.localScale = new Vector3 (size_random, size_random, size_random);

						Destroy (newGo.GetComponent <Rigidbody2D>());	// UI не работае с rigidbody

						// A float from 0 to 100 is split at 16, 44 and 72. Sprites must hold at
						// least four entries, in the order pink, yellow, green, black.
						var color_chance = UnityEngine.Random.Range (0, 100f);

						if (color_chance <= 16) { // 16%
								newGo.GetComponent <QuickTimeEnergy>().thisSkillColorState = SkillColorState.black;
								newGo.GetComponent <Image>().sprite = sprites [3];
						} else if (color_chance <= 44) {  // 28%
								newGo.GetComponent <QuickTimeEnergy>().thisSkillColorState = SkillColorState.green;
								newGo.GetComponent <Image>().sprite = sprites [2];  
						} else if (color_chance <= 72) { // 28%
								newGo.GetComponent <QuickTimeEnergy>().thisSkillColorState = SkillColorState.yellow;
								newGo.GetComponent <Image>().sprite = sprites [1];  
						} else { // 28%
								newGo.GetComponent <QuickTimeEnergy>().thisSkillColorState = SkillColorState.pink;
								newGo.GetComponent <Image>().sprite = sprites [0]; 
						}
						chooseCorner = UnityEngine.Random.Range (0, 4); // четыре угла тут нужно рандомить
						switch (chooseCorner) {
						case 0:
								newGo.transform.position = leftDownGen.transform.position;
								break;
						case 1:
								newGo.transform.position = rightDownGen.transform.position;
								break;
						case 2:
								newGo.transform.position = leftUpGen.transform.position;
								break;
						case 3:
								newGo.transform.position = rightUpGen.transform.position;
								break;
						}

						// The target is a random screen point inside the middle half, pushed out
						// to the canvas plane distance before it is converted to world space.
						Vector3 tempMiddlePos = new Vector2 (UnityEngine.Random.Range (xMinFrontier, xMaxFrontier), UnityEngine.Random.Range (yMinFrontier, yMaxFrontier));
						Vector3 middlePosition = myCamera.ScreenToWorldPoint (tempMiddlePos + new Vector3(0, 0, canvas.planeDistance));
						var animSpidster = animateSpidster (newGo, middlePosition);
						StartCoroutine (animSpidster);
						// Передаем созданные корутины шарику, чтобы они завершились, когда шарик сделается фиолетовым
						newGo.GetComponent <QuickTimeEnergy>().speedsterCourutine = animSpidster;
						yield return new WaitForSeconds (1f / bubblesInSecond);
				}

				// Reached after the last tick's wait. The warning is shown first, and the disable
				// and hide events follow at the end of the frame.
				Log.Write ("Close timer");
				WarningPopUpModel PopUpdata = new WarningPopUpModel (LocalizationManager.instance.GetLocalizationText ("pw.Wasted"));
				MainContextView.DispatchStrangeEvent (EventGlobal.E_ShowWarning, PopUpdata);

				yield return new WaitForEndOfFrame ();
				MainContextView.DispatchStrangeEvent (EventGlobal.E_ParalelWorldDisable);
				MainContextView.DispatchStrangeEvent (EventGlobal.E_QuickTimeHide);
		}

		//Замена анимации перемещения шариков на скрипт

		IEnumerator animateSpidster (GameObject newGo, Vector2 middlePosition)
		{
				// Picks the exit corner apart from the spawn corner, so a bubble may leave where
				// it entered. This overwrites the shared chooseCorner field.
				chooseCorner = UnityEngine.Random.Range (0, 4); 
				Vector3 finishPosition = UnityEngine.Vector3.one;
				switch (chooseCorner) {
				case 0:
						finishPosition = leftDownGen.transform.position;
						break;
				case 1:
						finishPosition = rightDownGen.transform.position;
						break;
				case 2:
						finishPosition = leftUpGen.transform.position;
						break;
				case 3:
						finishPosition = rightUpGen.transform.position;
						break;
				}

				// Each frame moves the bubble 2*deltaTime of the remaining gap, which slows it
				// near the target, until it is within 10 units. The Vector2 parameter drops the
				// world z, so the target lies at z 0. The null test ends the loop if the bubble is
				// destroyed elsewhere.
				while (newGo != null && Vector3.Distance (newGo.transform.position, middlePosition) > 10) {
						newGo.transform.position = Vector3.Lerp (newGo.transform.position, middlePosition, Time.deltaTime * 2f);	
						yield return null;
				}	

				// A squared distance above 100 is the same 10-unit stop radius as in the first
				// phase.
				while (newGo != null && Vector3.SqrMagnitude (newGo.transform.position - finishPosition) > 100) {    
						newGo.transform.position = Vector3.Lerp (newGo.transform.position, finishPosition, Time.deltaTime * 2f);	
						yield return null;
				}
						
				if (newGo != null) {
						Destroy(newGo);
				}
		}

		public void LoadView ()
		{
		}

		public void RemoveView ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
				// Counts down only while time remains. The text truncates, so 2.7 shows as 2, and
				// the scrollbar size is lastSeconds times oneSecondonTimer, so 2.5 * 0.2 = 0.5.
				if (lastSeconds > 0) {
						lastSeconds -= Time.deltaTime;
						timerText.text = ((int)lastSeconds).ToString ();
						timer.size = (lastSeconds * oneSecondonTimer);
				}
	
		}

}
