/*
 * Base component for items that are carried and attached to a character, holding the name, slot,
 * icon and Take flag. It attaches itself under anchor transforms with its serialized position and
 * rotation offsets applied in local space.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour {

    [Header("Item:")]
    public string itemName=string.Empty;
    public Slot ItemSlot = Slot.None;
    public Sprite itemIcon;
    protected bool take = false;
    [SerializeField]
    protected Vector3 offsetRotation=Vector3.zero;
    [SerializeField]
    protected Vector3 offsetPosition = Vector3.zero;

    #region Свойства
    public virtual bool Take
    {
        get { return take; }
        set { take = value; }
    }

    public bool changePivotTake
    {
        get;
        set;
    }
    #endregion

    public virtual void SetPositionWeapon(Transform parent)
    {
        if (parent == null) return;
        // Passing false keeps the local values, so the offsets are relative to the anchor; the
        // params overload reparents to each anchor in turn, leaving the last as parent.
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero + offsetPosition;
        transform.localRotation = Quaternion.identity * Quaternion.Euler(offsetRotation);
    }

    public virtual void SetPositionWeapon(params Transform[] parents)
    {
        if (parents != null)
        {
            foreach (var item in parents)
            {
                SetPositionWeapon(item);
            }
        }
    }
}
