/*
 * Sets up a canvas that frames the UI, with toggles for the character, the base background and the
 * mission background driven by mediator events.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIBorderScreenView : BaseView
{
	public GameObject pers;
	public GameObject BgBase;
	public GameObject BGMission;
	public GameObject persPanel;

	public void LoadView()
    {
		// Needs an object named UIMain Camera in the scene. Scenes other than main and mainEmpty
		// move the canvas close to the camera at distance 0.51 with sorting order 0.
		GetComponent<Canvas>().worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
		GetComponent<Canvas>().planeDistance = 50;
		if (SceneManager.GetActiveScene().name != "main")
		{
			if (SceneManager.GetActiveScene().name != "mainEmpty")
			{
				GetComponent<Canvas>().planeDistance = 0.51f;
				GetComponent<Canvas>().sortingOrder = 0;
			}
		}
		// The character starts hidden until E_ShowPersInBorderScreen arrives.
		HidePers();
	}

	public void RemoveView()
	{
	}

	public void ShowPers()
	{
		pers.SetActive(true);
	}

	public void HidePers()
	{
		pers.SetActive(false);
	}

	/// <summary>
	/// The base background and the character panel are always toggled together.
	/// </summary>
	public void HideBaseBG()
    {
		persPanel.SetActive(false);
		BgBase.SetActive(false);
	}

	public void ShowBaseBG()
	{
		persPanel.SetActive(true);
		BgBase.SetActive(true);
	}

	public void ShowMissonBG()
	{
		BGMission.SetActive(true);
	}

	public void HideMissonBG()
	{
		BGMission.SetActive(false);
	}

}
