/*
 * Sets this element's height to the taller assigned content rect plus 40 and, when the element
 * sits lower in world space than its grandparent, raises its parent by that new height.
 * UpdateSize, which must run as a coroutine, waits for the end of the frame before resizing.
 */
using UnityEngine;
using System.Collections;

public class ResizeBriffingElement : MonoBehaviour 
{

    public RectTransform controlElementPicture;
    public RectTransform controlElementText;

    private RectTransform controlElement;

    private RectTransform buttonRect;

    private bool resized;

    void OnEnable ()
    {
	}

    void GetControlBiggesElement()
    {
        // Ties go to the text rect; with only one assigned that one is used, and with neither
        // controlElement ends up null.
        if (controlElementPicture != null & controlElementText != null)
        {
            if (controlElementPicture.sizeDelta.y > controlElementText.sizeDelta.y)
            {
                controlElement = controlElementPicture;
            }
            else
            {
                controlElement = controlElementText;
            }
        }
        else if (controlElementPicture != null)
        {
            controlElement = controlElementPicture;
        }
        else
        {
            controlElement = controlElementText;
        }
    }

    public void Resize()
    {
        GetControlBiggesElement();

        Open();
    }


    void Open()
    {
        buttonRect = gameObject.GetComponent<RectTransform>();

        // Width is kept; e.g. a 120-high text beside a 90-high picture gives a height of 160.
        buttonRect.sizeDelta = new Vector2(buttonRect.sizeDelta.x, controlElement.sizeDelta.y + 40);

        // Compares world-space y. The parent keeps its x and moves up by the new
        // height in y.
        if (gameObject.GetComponent<RectTransform>().position.y < gameObject.transform.parent.parent.GetComponent<RectTransform>().position.y)
        {
            RectTransform rt = gameObject.transform.parent.GetComponent<RectTransform>();
            rt.localPosition = rt.localPosition + new Vector3(0, gameObject.GetComponent<RectTransform>().sizeDelta.y, 0);
        }
    }

    public System.Collections.IEnumerator UpdateSize()
    {
        yield return new WaitForEndOfFrame();
        Resize();
    }

   
}
