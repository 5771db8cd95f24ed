/*
 * Holds inspector-set data only: a description key, boolean flags and private click-tracking
 * fields, with no methods.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.impl;
using UnityEngine.EventSystems;
public class Lep : MonoBehaviour {
    private Transform clickStartObject;
    private float clickStart;
    private bool longClick;

    public string descriptionKey;

    public bool cooldown;
    public bool actionPoints;
    public bool range;
    public bool CanSeeTarget;
    public bool thisSkill;
    public bool thisActiveItem;

    public bool disable;
    public bool tileHold;

    public bool clampingLep;
}
