/*
 * Holds one searched player's display fields as strings, plus a color and a main-player flag.
 */
using UnityEngine;

public class SearchPlayerModel  
{

	public string name;
	public string faceId;
	public string levelId;
	public string league;
	public string winStreaks;
	public string state;

	public Color color;
	public bool isMainPlayer;
}
