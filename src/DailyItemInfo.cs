/*
 * Plain data holder that pairs a title and a count text with a sprite.
 */
using UnityEngine;

public class DailyItemInfo
{
	public string title;
	public string count;
	public Sprite spr;
}
