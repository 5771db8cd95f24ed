/*
 * Holds scene references to the points where a character's device, weapons and grenade are
 * attached; ItemPosition groups the four transforms set for each item in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemPosition
{
    public Transform Out;
    public Transform Take;
    public Transform Change;
    public Transform takeCrouch;
	
}

public class CharacterItemPosition : MonoBehaviour 
{
    [Header("Shoulder:")]
    public Transform leftShoulder;
    public Transform rightShoulder;

    [Header("Device")]
    public ItemPosition device;

    [Header("Weapons:")]
    public ItemPosition pistol;
    public ItemPosition automat;
    public ItemPosition machine_gun;
    public ItemPosition pistol2;

    [Header("Grenade:")]
    public Transform grenadePosition;
    public LayerMask grenadeRayCast;
    public Transform bodyPos;
}
