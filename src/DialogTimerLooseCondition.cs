/*
 * Starts a turn countdown to defeat once an observed object raises its event. It subscribes to the
 * IEventObservable on Observable or on its own GameObject. OnEvent records the current turn, shows
 * the DeathTimer label and starts a red pulse on the camera's color correction. Update then shows
 * the turns left and calls GameManager.Lose when the limit is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

public class DialogTimerLooseCondition : MonoBehaviour, IEventListener {
	private int TurnStart;
	public int TurnsTillLoose;
	private bool started;
	private Text timer;
	private bool lose_opened;
	/// <summary>
	/// If null - searches attached to this GameObject
	/// </summary>
	public GameObject Observable;
	private float  Speed =0.3f;
	void Awake(){
		started =false;
		lose_opened =false;
	}
	// Use this for initialization
	void Start () {
		if (Observable!=null){
			IEventObservable obj = Observable.GetComponent(typeof (IEventObservable)) as IEventObservable ; 
			if (obj!=null){
				obj.AddObserver (this);
				return;
			}
		}
		(GetComponent(typeof(IEventObservable)) as IEventObservable).AddObserver(this);
	}

	public void OnEvent(){
		started = true;
		TurnStart = TurnManager.instance.GetTurnNumber();
		GameObject.Find("MainCanvas").transform.FindChild("DeathTimer").gameObject.SetActive(true);
		timer = GameObject.Find("MainCanvas").transform.FindChild("DeathTimer").GetChild(0).GetComponent<Text>();
		StartCoroutine(anim());
	}
	
	// Update is called once per frame
	void Update () {
		if(!started || lose_opened){
			return;
		}
		if(timer != null){
			timer.text = LocalizationManager.instance.GetLocalizationText("ui.turnleft") +" "+ (TurnStart + TurnsTillLoose - TurnManager.instance.GetTurnNumber());
		}
		// For example, with TurnStart 4 and TurnsTillLoose 3, the label shows 3 at turn 4 and
		// defeat fires at turn 7. lose_opened stops later frames from calling Lose again.
		if(TurnStart + TurnsTillLoose <= TurnManager.instance.GetTurnNumber()){
			lose_opened =true;
			GameManager.instance.Lose();
		}
	}

	IEnumerator anim(){
		ColorCorrectionCurves CC  = GameObject.Find("Camera").transform.GetChild(0).GetComponent<ColorCorrectionCurves> ();
		// Raises the red curve's first key by Speed per second up to 0.2, pauses, lowers it to
		// 0.02, pauses again and repeats without end.
		while (true){
			while(CC.redChannel.keys[0].value < 0.2f){
				CC.redChannel.MoveKey(0,new Keyframe(0,CC.redChannel.keys[0].value + (Time.deltaTime * Speed)));
				CC.UpdateParameters();
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.2f);
			while(CC.redChannel.keys[0].value > 0.02f){
				CC.redChannel.MoveKey(0,new Keyframe(0,CC.redChannel.keys[0].value - (Time.deltaTime * Speed)));
				CC.UpdateParameters();
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
