/*
 * Pairs a text string with a GameObject reference as auto-properties.
 */
using UnityEngine;

public class ClampingLepModel
{


    public string text
    {
        get;
        set;
    }

    public GameObject lepGO
    {
        get;
        set;
    }

}
