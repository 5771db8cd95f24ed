/*
 * Puts the localized string for keyName into the sibling Text each time the object is enabled,
 * logging any failure.
 */
#define LOGS
using System;
using UnityEngine;
using UnityEngine.UI;

public class Localizator : MonoBehaviour
{
    public string keyName;

    void OnEnable()
    {
		try
        {
			GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText(keyName);
		}
		catch (Exception error)
        {
			Log.Error("LocalizationExeption: " + error);
		}
	}
}
