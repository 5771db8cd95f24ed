/*
 * Serializable data for an arrow marker: position, rotation angle, the rectangle of an
 * accompanying dialog and the localisation key of its text. The parameterless constructor keeps
 * the field defaults.
 */
using UnityEngine;

[System.Serializable]
public class ArrowModel
	{
  public float ArrowRotation;
  public Vector3 ArrowPosition = new Vector3(0.5f, 0.5f, 0.5f);
  public Rect DialogRect = new Rect(0.5f, 0.5f, 0.1f, 0.1f);
  public string LocalisationID = "testkey";

  public ArrowModel()
  {

  }

  public ArrowModel (Vector3 _ArrowPosition, float _ArrowRotation, Rect _DialogRect, string _LocalisationID)
		{
    ArrowRotation = _ArrowRotation;
    ArrowPosition = _ArrowPosition;
    DialogRect = _DialogRect;
    LocalisationID = _LocalisationID;
		}
	}
