/*
 * Loads weapon, grenade and device prefabs from Resources and parses the shop item catalogue from
 * a JSON text asset, then answers lookups by item name, system name or prefab name. The
 * constructor publishes the object through the static instance and runs Awake at once, so prefabs
 * and catalogue are ready as soon as it exists. Active items are found by reflection on first use
 * and handed out as fresh instances. Catalogue entries are rebuilt into new CharacterItemModel
 * objects on every lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using UnityEngine;

public class WeaponsManager : I_ItemManager
{
    [Header("Weapons:")]
    public static WeaponsManager instance;

    [Header("DroneWeapon:")]
    public GameObject tech_drone_02_weapon;
    public GameObject warrior_turret_01_weapon;
    public GameObject turret_01_weapon_walker;
    public GameObject Enemy_drone_01_weapon;
    public GameObject flying_turret_weapon;
    public GameObject DroneWeaponBig;

    [Header("ActiveItems:")]
    public GameObject Granade_Assault;
    public GameObject Grenade_Stunning;
    public GameObject Granade_Assault_Stunning;
    public GameObject grenade_Smoke;


    [Header("Device:")]
    public GameObject device;
    /// <summary>
    /// Weapon prefabs searched by getWeaponPrefab; in this class they are filled only in Awake.
    /// </summary>
    private List<GameObject> weapons;
    /// <summary>
    /// Prototype instances of each public ActiveItem subclass, null until lateInit runs; they are
    /// used only to match itemName and supply the type.
    /// </summary>
    List<ActiveItem> activeItems = null;
    /// <summary>
    /// Parsed catalogue; entries sit under items with keys item0, item1 and so on.
    /// </summary>
    JSONNode node;
    public WeaponsManager()
    {
        WeaponsManager.instance = this;
        // Called directly, so the grenade, device and weapon fields are loaded during
        // construction.
        this.Awake();
    }
    public GameObject GetActiveItemObject(string activeItemName)
    {
        // Names outside these exact spellings return null; some keys are spelled differently from
        // the fields they return.
        switch (activeItemName)
        {
            case "Device": return this.device;
            case "Grenade_Assault": return this.Granade_Assault;
            case "Grenade_Stunning": return this.Grenade_Stunning;
            case "Granade_Assault_Stunning": return this.Granade_Assault_Stunning;
            case "Grenade_Smoke": return this.grenade_Smoke;
            default: return null;
        }
    }
    public ActiveItem GetActiveItem(string activeItemName, Player player = null)
    {
        if (activeItems == null)
        {
            // Builds the prototype list on the first call only.
            lateInit();
            if (activeItems == null)
            {
                Log.Write("WFT???!?!?!??!");
                return null;
            }
        }
        foreach (var activeItem in activeItems)
        {
            if (activeItem.itemName == activeItemName)
            {
                try
                {
                    // Creates a new object of the matched type instead of returning the prototype.
                    // It first tries a constructor taking a bool, passed true when a player was
                    // given, and falls back to the parameterless constructor when the type has
                    // none. Only whether player is null reaches the new item, not the player
                    // itself.
                    return Activator.CreateInstance(activeItem.GetType(), player != null) as ActiveItem;
                }
                catch (MissingMethodException)
                {
                    return Activator.CreateInstance(activeItem.GetType()) as ActiveItem;
                }
            }
        }
        // No prototype carries that itemName.
        return null;
    }

    public Armor getArmor(string preafabName)
    {
        // Returns null when no prefab exists at this path. A prefab without an Armor component
        // also yields null from GetComponent.
        GameObject go = Resources.Load("Prefabs/Armors/Prefabs/" + preafabName) as GameObject;
        if (go != null)
            return go.GetComponent<Armor>();
        return null;
    }

    [PostConstruct]
    void lateInit()
    {
        // Scans the public types of every loaded assembly; IsSubclassOf also matches indirect
        // subclasses. Each type found must be creatable with a parameterless constructor, or
        // CreateInstance throws partway through filling activeItems.
        List<Type> list = new List<Type>();
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var assembly in assemblies)
        {
            Type[] types = assembly.GetExportedTypes();

            foreach (var type in types)
            {
                if (type.IsSubclassOf(typeof(ActiveItem)))
                {
                    list.Add(type);
                }
            }
        }

        activeItems = new List<ActiveItem>();
        foreach (var type in list)
        {
            activeItems.Add(Activator.CreateInstance(type) as ActiveItem);
        }
    }

    void Awake()
    {
        // Prefabs from the Weapons folder come first, then six bot weapons are appended.
        // Resources.Load returns null for a missing path, and such entries stay in the list for
        // getWeaponPrefab to log.
        weapons = new List<GameObject>(Resources.LoadAll<GameObject>("Prefabs/Weapons/Prefabs"));
        Granade_Assault = Resources.Load<GameObject>("Prefabs/ActiveItems/Granade_Assault");
        Grenade_Stunning = Resources.Load<GameObject>("Prefabs/ActiveItems/Grenade_Stunning");
        Granade_Assault_Stunning = Resources.Load<GameObject>("Prefabs/ActiveItems/Granade_Assault_Stunning");
        grenade_Smoke = Resources.Load<GameObject>("Prefabs/ActiveItems/Grenade_Smoke");
        
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/tech_drone_02_weapon"));
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/warrior_turret_01_weapon"));
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/turret_01_weapon_walker"));
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/Enemy_drone_01_weapon"));
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/flying_turret_weapon"));
        weapons.Add(Resources.Load<GameObject>("Prefabs/Weapons/BotsWeapon/turret_big_weapon"));

        device = Resources.Load<GameObject>("Prefabs/Device");

        // The catalogue must exist at this path, or txt is null and reading its text throws.
        TextAsset txt = Resources.Load<TextAsset>("XML/ShopItems");
        node = JSONNode.Parse(txt.text);
    }



    string WeaponSystemNameToPrefabName(string systemName)
    {
        // A name found as a catalogue systemName is translated to that entry's prefab name; any
        // other name is returned unchanged, so callers may pass either form.
        var item = GetItem(systemName);
        if (item != null)
        {
            return item.itemPrefabName;
        }
        return systemName;
    }

    public GameObject getWeaponPrefab(string name)
    {

        if (this.weapons == null)
        {
            Log.Error("weapons == null");
            return null;

        }
        name = WeaponSystemNameToPrefabName(name);

        // The first prefab whose GameObject name equals the translated name wins; null entries are
        // logged and skipped.
        foreach (var weapon in this.weapons)
        {
            if (weapon != null)
            {
                if (weapon.name == name)
                {
                    return weapon;

                }
            }
            else
            {
                Log.Error("weapons LIST EXIST == null");

            }

        }
        Log.Error("ERROR getWeaponPrefab == null");

        return null;

    }

    public CharacterItemModel GetItemByPrefab(string prefabName)
    {
        // Keys are built as item0, item1 and so on up to the item count, so entries must be
        // numbered from zero without gaps. An entry matches on prefabName, prefabNameMan or
        // prefabNameWoman, and the lowest index wins.
        for (int i = 0; i < node["items"].Count; i++)
        {
            if (node["items"]["item" + i]["prefabName"] != null && node["items"]["item" + i]["prefabName"].Value == prefabName)
            {
                return GetItem(i);
            }
            if( node["items"]["item"+i]["prefabNameMan"]!=null && node["items"]["item"+i]["prefabNameMan"].Value==prefabName)
            {
                return GetItem(i);
            }
            if (node["items"]["item" + i]["prefabNameWoman"] != null && node["items"]["item" + i]["prefabNameWoman"].Value == prefabName)
            {
                return GetItem(i);
            }
        }
        return null;
    }

    public CharacterItemModel GetItem(string systemName)
    {
        for (int i = 0; i < node["items"].Count; i++)
        {
            // Matches on systemName; the lowest index wins and a miss returns null.
            if (node["items"]["item" + i]["systemName"].Value == systemName)
            {
                return GetItem(i);
            }
        }
        return null;
    }
    public CharacterItemModel GetItem(int id)
    {
        // Builds a new model on each call; the name and description are stored already localized,
        // not as keys.
        CharacterItemModel item = new CharacterItemModel();
        item.systemName = node["items"]["item" + id]["systemName"].Value;
        item.item_name = LocalizationManager.instance.GetLocalizationText((string)node["items"]["item" + id]["name"]);
        item.descriptionKey = LocalizationManager.instance.GetLocalizationText((string)node["items"]["item" + id]["descriptionKey"]);
        item.iconPath = "Textures/UI/ShopItems/" + (string)node["items"]["item" + id]["icon"];
        if (node["items"]["item" + id]["iconVector"] != null)
        {
            item.iconVectorPath = "Textures/UI/ShopItems/" + (string)node["items"]["item" + id]["iconVector"];
        }
        // irridiyCount and moneyCount are required: int.Parse throws if either is missing or not
        // an integer.
        item.irridiyCount = int.Parse((string)node["items"]["item" + id]["irridiyCount"]);
        item.moneyCount = int.Parse((string)node["items"]["item" + id]["moneyCount"]);
        if (node["items"]["item" + id]["duration"] != null)
        {
            item.duration = int.Parse((string)node["items"]["item" + id]["duration"]);
        }
        if (node["items"]["item" + id]["realMoneyCount"] != null)
        {
            // float.Parse follows the current culture's decimal separator.
            item.realMoneyCount = float.Parse((string)node["items"]["item" + id]["realMoneyCount"]);
        }

        item.purchaseId = node["items"]["item" + id]["purchaseId"].Value;
        // type must name a CharacterItemModel.ItemType member, or Enum.Parse throws.
        item.item_type = (CharacterItemModel.ItemType)(int)Enum.Parse(typeof(CharacterItemModel.ItemType), node["items"]["item" + id]["type"].Value);
        // Male and female prefab names are read only for armor; other types leave them unset.
        if (item.item_type == CharacterItemModel.ItemType.armor)
        {
            if (node["items"]["item" + id]["prefabNameMan"] != null && node["items"]["item" + id]["prefabNameMan"].Value != null)
            {
                item.itemPrefabNameMan = node["items"]["item" + id]["prefabNameMan"].Value;
            }
            if (node["items"]["item" + id]["prefabNameWoman"] != null && node["items"]["item" + id]["prefabNameWoman"].Value != null)
            {
                item.itemPrefabNameWoman = node["items"]["item" + id]["prefabNameWoman"].Value;
            }
        }
        if (node["items"]["item" + id]["prefabName"] != null && node["items"]["item" + id]["prefabName"].Value != null)
        {
            item.itemPrefabName = node["items"]["item" + id]["prefabName"].Value;
        }

        // ClassWeaponType and ForClass are optional, but when present they must name members of
        // their enums.
        if (node["items"]["item" + id]["ClassWeaponType"] != null && node["items"]["item" + id]["ClassWeaponType"].Value != null)
        {
            item.weaponType = (FireArm.ClassWeaponType)(int)Enum.Parse(typeof(FireArm.ClassWeaponType), node["items"]["item" + id]["ClassWeaponType"].Value);
        }
        if (node["items"]["item" + id]["ForClass"] != null && node["items"]["item" + id]["ForClass"].Value != null)
        {
            item.ForClass = (ClasesStateEnum)(int)Enum.Parse(typeof(ClasesStateEnum), node["items"]["item" + id]["ForClass"].Value);
        }

        if (node["items"]["item" + id]["grade"] != null && node["items"]["item" + id]["grade"].Value != null)//////для коробок с сундуками она нигде не сетится поэтому делаем нул и возвращаем 0
        {
            item.grade = int.Parse(node["items"]["item" + id]["grade"].Value);
        }
        else
        {
            item.grade = 0;
        }

        return item;
    }



}
