/*
 * Pairs a tile with a feet flag; the one-argument constructor leaves feet false.
 */
using UnityEngine;

public class WeaponRayModel  {

	public WeaponRayModel(Tile tile, bool feet){
		this.tile = tile;
		this.feet = feet;
	}

	public WeaponRayModel(Tile tile)
	{
		this.tile = tile;
	}

	public Tile tile{get;set;}
	public bool feet{get;set;}
}
