/*
 * Toggles this object's height between a closed size and an open one that adds the taller assigned
 * content rect plus 20. Each Resize call flips isOpened, and the closed size is saved on every
 * Open, so Close always restores the size seen just before opening.
 */
using UnityEngine;

public class ResizeButton : MonoBehaviour 
{
    public RectTransform controlElementPicture;
    public RectTransform controlElementText;

    private RectTransform controlElement;

    private RectTransform buttonRect;

    private bool isOpened;

    private Vector2 closeSize;

    private void GetControlBiggesElement()
    {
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

	public void Resize () 
    {
		GetControlBiggesElement ();

        if (!isOpened)
        {
            Open();
        }
        else
        {
            Close();
        }
	}


    void Open()
    {
        isOpened = true;

        buttonRect = gameObject.GetComponent<RectTransform>();

        closeSize = buttonRect.sizeDelta;

        // Grows from the current height, e.g. a 50-high button with 100-high content opens to 170.
        buttonRect.sizeDelta = new Vector2(buttonRect.sizeDelta.x, controlElement.sizeDelta.y + buttonRect.sizeDelta.y + 20);
    }


    void Close()
    {
        isOpened = false;
        // Restores width as well, since the whole sizeDelta was saved.
        buttonRect.sizeDelta = closeSize;
    }
}
