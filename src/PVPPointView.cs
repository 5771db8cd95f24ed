/*
 * Shows or hides its own game object according to the flag passed to Install.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPPointView : BaseView
{
    public Image pointImage;
    public Text chargeTime;

    public void Install(bool _isActive)
    {
        if (_isActive)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

}
