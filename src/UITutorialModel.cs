/*
 * Describes one tutorial step: the arrows, texts, objects and images to show, GameObjects listed
 * for destruction, and flags for tap waiting, control blocking and canvas removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITutorialModel {

	/// <summary>
	/// Creates every list empty and sets waitTapToScreen and destroyCanvas to true, while canvas
	/// and finishCallback stay null and Done stays false. Inside this class, the name PlayerPrefs
	/// refers to this property, not the Unity class.
	/// </summary>
	public UITutorialModel(string playerPrefs,int step){
		PlayerPrefs = playerPrefs;
		arrowItems = new List<TutorialArrowData>();
		textItems = new List<TutorialTextData>();
		objectItems = new List<TutorialObjectData>();
		destroyItems = new List<GameObject>();
		imageItems = new List<TutorialImagetData> ();
		this.step = step;
		waitTapToScreen = true;
		destroyCanvas = true;
	}

	public int step{get;private set;}
	public GameObject canvas{get;set;}
	public List<TutorialArrowData> arrowItems{get;private set;}
	public List<TutorialTextData> textItems{get;private set;}
	public List<TutorialObjectData> objectItems{get;private set;}
	public List<TutorialImagetData> imageItems{get;set;}
	public string PlayerPrefs{get;private set;}
	public bool Done{get;set;}
	public List<GameObject> destroyItems{get;private set;}
	public bool blockControll{ get; set;}
	public System.Action finishCallback{get;set;}
	public bool waitTapToScreen { get;set;}
	public bool destroyCanvas { get;set;}
}
