/*
 * Image sources: Library 0, Album 1, Camera 2; Library is the default.
 */
using UnityEngine;

public enum ISN_ImageSource  {
	Library,
	Album,
	Camera
}
