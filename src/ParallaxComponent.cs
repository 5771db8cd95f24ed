/*
 * Nudges each UI picture by device tilt, scaled by its array index and speed, and keeps each
 * within i*4 units of the local position recorded in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxComponent : MonoBehaviour 
{
	public RectTransform[] parallaxPictures;

	public float speed = 1;

	private List<Vector3> startPosition = new List<Vector3>();

	void Start ()
	{
		for(int i=0;i<parallaxPictures.Length;i++)
		{
			startPosition.Add(parallaxPictures[i].localPosition);
		}
	}

	void Update () 
	{
		for(int i=0;i<parallaxPictures.Length;i++)
		{
			// The bound test uses the full step acceleration*i*speed, but the move adds only half
			// of it; e.g. i=2, speed 1, tilt 0.5 checks a step of 1 against a band of ±8 and moves
			// 0.5. Index 0 never moves.
			if (parallaxPictures[i].localPosition.x + Input.acceleration.x*i*speed < startPosition [i].x + (i * 4))   
				if (parallaxPictures[i].localPosition.x + Input.acceleration.x*i*speed > startPosition [i].x - (i * 4))             {
				parallaxPictures[i].localPosition = new Vector3 (parallaxPictures[i].localPosition.x + Input.acceleration.x*i/2 * speed,
					parallaxPictures[i].localPosition.y, parallaxPictures[i].localPosition.z);
				}

			if (parallaxPictures[i].localPosition.y + Input.acceleration.y*i*speed < startPosition [i].y + (i * 4))
				if (parallaxPictures[i].localPosition.y + Input.acceleration.y*i*speed > startPosition [i].y - (i * 4)) 
               {
			parallaxPictures[i].localPosition = new Vector3(parallaxPictures[i].localPosition.x,
				parallaxPictures[i].localPosition.y + Input.acceleration.y*i/2 * speed, parallaxPictures[i].localPosition.z);
				}
		}
	}
}
