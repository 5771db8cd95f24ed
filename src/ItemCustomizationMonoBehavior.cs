/*
 * Holds one serialized ItemCustomization on a GameObject, readable and replaceable.
 */
using UnityEngine;
using CharacterCustomization;

public class ItemCustomizationMonoBehavior : MonoBehaviour
{
    [SerializeField]
    private ItemCustomization item;

    public ItemCustomization Item
    {
        get { return item; }
        set { item = value; }
    }
}
