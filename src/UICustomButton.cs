/*
 * Makes an Image button follow the mouse itself: each frame a 2D raycast at the pointer decides
 * whether a press starts on this object, is cancelled when the pointer leaves it, or ends with a
 * release on it, which invokes the Button's onClick. The press flag carries this state between
 * frames, and the Image switches between the pressed and normal colors.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICustomButton : MonoBehaviour
{
	public Color NormalColor = Color.white;

	public Color PressedColor = Color.grey;

	private Transform clickStartObject;

	private float clickStart;

	private bool longClick;

	private bool press;

	private void Start()
	{
		// The Image's own color replaces the inspector value of NormalColor, so releasing a press
		// restores the color the Image started with.
		NormalColor = GetComponent<Image>().color;
	}

	private void LateUpdate()
	{
		RaycastHit2D raycastHit2D = Physics2D.Raycast(Input.mousePosition, new Vector2(0f, 0f));
		if (Input.GetMouseButtonDown(0) && EventSystem.current.IsPointerOverGameObject() && raycastHit2D.collider != null && raycastHit2D.collider.transform == base.transform)
		{
			StartCoroutine(toPressedColor());
			press = true;
		}
		if (press && raycastHit2D.collider == null)
		{
			StartCoroutine(toNormalColor());
			press = false;
		}
		else if (press && raycastHit2D.collider.transform != base.transform)
		{
			StartCoroutine(toNormalColor());
			press = false;
		}
		// Requiring press means a release counts only if the press began on this object and the
		// pointer never left it.
		if (Input.GetMouseButtonUp(0) && EventSystem.current.IsPointerOverGameObject() && raycastHit2D.collider != null && raycastHit2D.collider.transform == base.transform && press)
		{
			StartCoroutine(toNormalColor());
			GetComponent<Button>().onClick.Invoke();
			press = false;
		}
	}

	private IEnumerator toNormalColor()
	{
		GetComponent<Image>().color = NormalColor;
		yield return null;
	}

	private IEnumerator toPressedColor()
	{
		GetComponent<Image>().color = PressedColor;
		yield return null;
	}
}
