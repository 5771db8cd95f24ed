/*
 * Every frame, zeroes the element's world z rotation and keeps x and y, so it never tilts.
 */
using UnityEngine;

public class UIRotateOlwaysStraight : MonoBehaviour
{
	private void Update()
	{
		this.gameObject.GetComponent<RectTransform>().eulerAngles = new Vector3(this.gameObject.GetComponent<RectTransform>().eulerAngles.x, this.gameObject.GetComponent<RectTransform>().eulerAngles.y, 0f);
	}
}
