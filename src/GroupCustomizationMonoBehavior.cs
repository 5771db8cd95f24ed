/*
 * Holds a serialized array of ItemCustomization on a GameObject, readable and replaceable.
 */
using UnityEngine;
using CharacterCustomization;

public class GroupCustomizationMonoBehavior :MonoBehaviour
{
    [SerializeField]
    private ItemCustomization[] items;

    public ItemCustomization[] Items
    {
        get { return items; }
        set { items = value; }
    }
}
