/*
 * Holds one player's gear and carried items. Equipped gear lives in fields: the current weapon,
 * two weapon slots, an interface weapon, armor and a device. Carried items are counted in two
 * dictionaries, regular items per object and active items stacked by name. Equip<T> branches on
 * the type argument: weapons and devices are instantiated and attached to the anchors of the
 * CharacterItemPosition given at construction, with the animator, outline material, menu icons and
 * stats updated, while armor is only stored. DeEquip puts the current weapon back into the item
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory {
    #region КЭШ
    List<GameObject> _listInstanceMine;
    #endregion
    public List<GameObject> listInstanceMine { get { return _listInstanceMine; } private set { _listInstanceMine = value; } }
	
    /// <summary>
    /// Filled by the injection framework through [Inject], not by the constructor.
    /// </summary>
    [Inject]
    public I_ItemManager weaponManager { get; private set; }

    public Armor currentArmor;
    public Weapons currentWeapon { get; set; }
    public CharacterItemPosition _itemsPosition { get; private set; }
    /// <summary>
    /// Holds the instantiated interface weapon; Equip sets it without touching currentWeapon.
    /// </summary>
    public Weapons interf { get;  set; }
    /// <summary>
    /// weaponSlot1 and weaponSlot2 keep the equipped primary and secondary instances, so
    /// re-equipping by name reuses them instead of instantiating again.
    /// </summary>
    public Weapons weaponSlot1 { get; set; }
    public Weapons weaponSlot2 { get; set; }
    public Device device { get; set; }
    public Weapons lateWeapon { get; set; }

    /// <summary>
    /// Keyed by the item object, so two objects with the same name are counted apart; every stored
    /// count is at least 1.
    /// </summary>
    private Dictionary<Item, int> inventoryList = new Dictionary<Item, int>();
    /// <summary>
    /// One key per itemName: the first instance added becomes the key and later ones only raise its
    /// count.
    /// </summary>
    private Dictionary<ActiveItem, int> activeItemList = new Dictionary<ActiveItem, int>();
    private Animator _animator;
    private Player _thisPlayer;

    /// <summary>
    /// animator may be null; every call on it in Equip and DeEquip is checked.
    /// </summary>
    public Inventory(Player thisPlayer, CharacterItemPosition itemsPosition, Animator animator)
    {
        _itemsPosition = itemsPosition;
        _animator = animator;
        _thisPlayer = thisPlayer;
        _listInstanceMine = new List<GameObject>();
    }

    /// <summary>
    /// T picks the branch, not the runtime type of item; a T other than Weapons, Armor or Device
    /// does nothing.
    /// </summary>
    public void Equip<T>(Item item)
    {
        if (typeof(T) == typeof(Weapons))
        {
            Weapons itemWeapon = item as Weapons;
            // The explicit cast throws if item is not a Weapons; equipping the object already held
            // as currentWeapon does nothing.
            if (currentWeapon != (Weapons)item )
            {
                // разбираемся что это за оружие.
                if (item.GetComponent<FireArm>() != null && 
                    ( item.GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_kinetic ||
                      item.GetComponent<FireArm>().weaponType == FireArm.ClassWeaponType.interf_medium ) 
                   )
                {
                    // если это интерфейс - сменить
                    Weapons _weapon = GameObject.Instantiate(WeaponsManager.instance.getWeaponPrefab(item.GetComponent<Weapons>().prefabName)).GetComponent<Weapons>();
                    interf = _weapon;
                    // пересчет параметров
                    _thisPlayer.recalcStatsAndParams(true);
                }
                else {
                    // если это другой тип оружия.
                    #region Если это игрушка.
                    if (itemWeapon.classes == Weapons.WeaponClasses.Non)
                    {
                        Weapons _weapon = GameObject.Instantiate(WeaponsManager.instance.getWeaponPrefab(item.GetComponent<Weapons>().prefabName)).GetComponent<Weapons>();
                        currentWeapon = _weapon;
                        // его одевают в разгрузку
                        _weapon.SetPositionWeapon(_itemsPosition.bodyPos);
                        _thisPlayer.recalcStatsAndParams(true);
                        // если дрона, то вместе с оружием одевается и дрон
                        DroneWeapon dw = currentWeapon.GetComponent<DroneWeapon>();
                        // A drone is moved from the body anchor to the pistol anchor and takes
                        // slot 1.
                        if (dw != null)
                        {
                            currentWeapon.SetPositionWeapon(_itemsPosition.pistol.Out);
                            weaponSlot1 = currentWeapon;
                        }
                    }
                    #endregion
                    #region Если обычная винтовка, автомат или пострелушки.
                    else
                    {
                        // если в слотах нет нужного предмета
                        if (!(weaponSlot1 != null && weaponSlot1.itemName == item.itemName ||
                              weaponSlot2 != null && weaponSlot2.itemName == item.itemName))
                        {
                            currentWeapon = GameObject.Instantiate(WeaponsManager.instance.getWeaponPrefab(item.GetComponent<Weapons>().prefabName)).GetComponent<Weapons>();
                        }
                        else
                        {
                            // If the slot type is neither Primary nor Secondary, currentWeapon
                            // keeps its previous value.
                            if (itemWeapon.WeaponSlotType == Weapons.WeaponType.Primary)
                            {
                                currentWeapon = weaponSlot1;
                            }
                            else { if (itemWeapon.WeaponSlotType == Weapons.WeaponType.Secondary) { currentWeapon = weaponSlot2; } }
                        }
                        // Average and Primary go to the automat anchor; Light and Primary, or
                        // Light and Secondary, go to the pistol anchor and slot 1 or 2. Any other
                        // pairing is neither moved nor stored in a slot.
                        if (currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Average && currentWeapon.WeaponSlotType == Weapons.WeaponType.Primary)
                        {
                            currentWeapon.SetPositionWeapon(_itemsPosition.automat.Out);
                            weaponSlot1 = currentWeapon;
                        }
                        else if (currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Light && currentWeapon.WeaponSlotType == Weapons.WeaponType.Primary)
                        {
                            weaponSlot1 = currentWeapon;
                            // Both pistol anchors are used only while Take is set; with the base
                            // Item implementation the object is reparented to each anchor in turn
                            // and ends under the last one.
                            if (currentWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Two_Pistol && currentWeapon.Take)
                            {
                                currentWeapon.SetPositionWeapon(_itemsPosition.pistol.Out, _itemsPosition.pistol2.Out);
                            }
                            else
                            {
                                currentWeapon.SetPositionWeapon(_itemsPosition.pistol.Out);
                            }
                        }
                        else if (currentWeapon.WeaponWeightType == Weapons.WeaponWeight.Light && currentWeapon.WeaponSlotType == Weapons.WeaponType.Secondary)
                        {
                            weaponSlot2 = currentWeapon;
                            if (currentWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Two_Pistol && currentWeapon.Take)
                            {
                                currentWeapon.SetPositionWeapon(_itemsPosition.pistol.Out, _itemsPosition.pistol2.Out);
                            }
                            else
                            {
                                currentWeapon.SetPositionWeapon(_itemsPosition.pistol.Out);
                            }
                        }
                        // The animator's Weapon integer receives the animation type's enum value;
                        // DeEquip and device equips set it to 0.
                        if (_animator != null)
                            _animator.SetInteger("Weapon", (int)currentWeapon.WeaponAnimationType);
                        // The outline material comes from a Renderer on the weapon or, failing
                        // that, from the first one found among its children.
                        Renderer curRender = currentWeapon.GetComponent<Renderer>();
                        if (curRender == null)
                            curRender = currentWeapon.GetComponentInChildren<Renderer>();
                        curRender.material.shader = Shader.Find("Custom/Outline Bumped Diffuse");
                        // Outline colour is red when the owning player is tagged Enemy and cyan
                        // otherwise, and the outline width starts at 0.
                        if (_thisPlayer.tag == "Enemy")
                        {
                            curRender.material.SetColor("_OutlineColor", Color.red);
                        }
                        else
                        {
                            curRender.material.SetColor("_OutlineColor", Color.cyan);
                        }
                        curRender.material.SetFloat("_Outline", 0);
                        currentWeapon.gameObject.AddComponent<AnimateOutlineShader>();
                        // Icons are swapped only when a MenuView exists: a Primary weapon puts the
                        // automat sprite on the primary button and the pistol on the secondary,
                        // and a Secondary weapon does the reverse.
                        if (MenuView.instance != null)
                        {
                            switch (currentWeapon.WeaponSlotType)
                            {
                                case Weapons.WeaponType.Primary: MenuView.instance.SwitchWeapponButton.transform.FindChild("WeaponPrimary").FindChild("Icon").GetComponent<UnityEngine.UI.Image>().sprite = MenuView.instance.Automat;
                                    MenuView.instance.SwitchWeapponButton.transform.FindChild("WeaponScondary").FindChild("Icon").GetComponent<UnityEngine.UI.Image>().sprite = MenuView.instance.Pistol;
                                    break;
                                case Weapons.WeaponType.Secondary:
                                    MenuView.instance.SwitchWeapponButton.transform.FindChild("WeaponPrimary").FindChild("Icon").GetComponent<UnityEngine.UI.Image>().sprite = MenuView.instance.Pistol;
                                    MenuView.instance.SwitchWeapponButton.transform.FindChild("WeaponScondary").FindChild("Icon").GetComponent<UnityEngine.UI.Image>().sprite = MenuView.instance.Automat;
                                    break;
                                default:
                                    Log.Write("No weappon");
                                    break;
                            }
                        }
                        _thisPlayer.recalcStatsAndParams(true);
                    }
                    #endregion
                }
            }
        }
        else if (typeof(T) == typeof(Armor))
        {
            currentArmor = item as Armor;
        } else if (typeof(T) == typeof(Device))
        {
            // The device is instantiated only on the first equip; later calls keep that instance
            // and only re-attach it, whatever item is passed.
            if (device == null)
            {
                device = GameObject.Instantiate(item.gameObject).GetComponent<Device>();
            }
            device.SetPositionWeapon(_itemsPosition.device.Out);
            // Checked like the weapon branch, since the animator may be null.
            if (_animator != null)
                _animator.SetInteger("Weapon",0);
        }
    }

    /// <summary>
    /// Acts only for T Weapons when item is the current weapon, and never for Non-class weapons.
    /// The weapon is counted back in through the AddItem overload chosen by its static type, while
    /// currentWeapon and the slots still reference it.
    /// </summary>
    public void DeEquip<T>(Item item)
    {
        if (typeof(T) == typeof(Weapons))
        {
            if (currentWeapon == (Weapons)item)
            {
                if (currentWeapon.classes == Weapons.WeaponClasses.Non)
                    return;
                AddItem(currentWeapon);
                if (_animator != null)
                    _animator.SetInteger("Weapon", 0);
                Log.Write("change");
            }
        }
    }

    /// <summary>
    /// Linear scan returning the first key with that name, or null; AddItem keeps names unique in
    /// this list, so the first match is the only one.
    /// </summary>
    public ActiveItem GetActiveItemByName(string name)
    {
        ActiveItem result = null;

        foreach (ActiveItem key in activeItemList.Keys)
        {
            if (key.itemName == name)
            {
                result = key;
                break;
            }
        }

        return result;
    }

    #region Items manage
    /// <summary>
    /// Example: adding two separate Aid objects leaves one key, the first object, with a count of
    /// 2.
    /// </summary>
    public void AddItem(ActiveItem item)
    {
        //если есть такой локально
        if (GetActiveItemByName(item.itemName) != null)
        {
            // Only the active-item list is searched, so the lookup returns the stored key.
            activeItemList[GetActiveItemByName(item.itemName)]++;
        }
        //то + 1. иначе добавляем этот тип предметапредмет
        else activeItemList.Add(item, 1);
    }

    public void AddItem(Item item)
    {
        //если есть такой локально
        if (inventoryList.ContainsKey(item))
        {
            inventoryList[item]++;
        }
        //то + 1. иначе добавляем этот тип предметапредмет
        else inventoryList.Add(item, 1);
    }

    /// <summary>
    /// Matches by name, as AddItem does, so an instance that was merged into another's stack counts
    /// that stack down.
    /// </summary>
    public void RemoveItem(ActiveItem item)
    {
        if (item == null) return;
        // Falls back to the given object when no stack has its name; that object then fails
        // ContainsKey and nothing changes.
        item = GetActiveItemByName(item.itemName) ?? item;
        //если есть такой локально
        if (activeItemList.ContainsKey(item))
        {
            // A count of 2 steps down to 1; at 1 the entry is removed, so no key ever holds 0.
            if (activeItemList[item] > 1)
            {
                activeItemList[item]--;
            }
            else
            {
                activeItemList.Remove(item);
            }
        }
    }

    public void RemoveItem(Item item)
    {
        //если есть такой локально
        if (inventoryList.ContainsKey(item))
        {
            // Same countdown as the active-item overload, but matched by object rather than by
            // name.
            if (inventoryList[item] > 1)
            {
                inventoryList[item]--;
            }
            else
            {
                inventoryList.Remove(item);
            }
        }
    }

    /// <summary>
    /// Searches both lists by name; the second loop runs even after a match but can only confirm
    /// true.
    /// </summary>
    public bool ItemContains(string name)
    {
        bool res = false;
        foreach (Item key in inventoryList.Keys)
        {
            if (key.itemName == name)
            {
                res = true;
                break;
            }
        }
        foreach (ActiveItem key in activeItemList.Keys)
        {
            if (key.itemName == name)
            {
                res = true;
                break;
            }
        }
        return res;
    }

    #endregion

    /// <summary>
    /// One entry per stack, in dictionary order and without counts; the array is a copy that stays
    /// valid while the inventory changes.
    /// </summary>
    public ActiveItem[] GetActiveItems()
    {
        List<ActiveItem> res = new List<ActiveItem>();
        foreach (ActiveItem key in activeItemList.Keys)
        {
            res.Add(key);
        }
        return res.ToArray();
    }

    /// <summary>
    /// Logs the equipped slots and both item lists with their counts.
    /// </summary>
    public void printInventory() {
        if (currentArmor!=null)
            Log.Write("currentArmor: " + currentArmor.name + ";Params. Ev: " + currentArmor.EvasionValue + "; Arm: " + currentArmor.ArmorAmount + "; Abs: " + currentArmor.Absorbation);
        if (interf!=null)
            Log.Write("interf slot: " + interf.name);
        if (weaponSlot1!=null)
            Log.Write("Weapon slot 1: " + weaponSlot1.name + "; slot: " + weaponSlot1.WeaponSlotType + "; animtype: " + weaponSlot1.WeaponAnimationType );
        if (weaponSlot2!=null)
            Log.Write("Weapon slot 2: " + weaponSlot2.name + "; slot: " + weaponSlot2.WeaponSlotType + "; animtype: " + weaponSlot2.WeaponAnimationType );
        int i=0;
        Log.Write("Items: ");
        foreach (var item in inventoryList.Keys)
        {
            ++i;
            Log.Write("Item " + i + ". Name: " + item.itemName + ". Can be equiped to slot: " + item.ItemSlot + ". Count: " + inventoryList[item]);
        }
        Log.Write("ActiveItems: ");
        i = 0;
        foreach (var item in activeItemList.Keys)
        {
            ++i;
            Log.Write("Item " + i + ". Name: " + item.itemName + ". Count: " + activeItemList[item]);
        }
    }
}
