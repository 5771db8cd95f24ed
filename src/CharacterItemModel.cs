/*
 * Describes one inventory item by systemName. Only identity, type, stack count, enchant level and
 * secondsToUpdate are kept for serialization. Most catalog properties read from the item that
 * WeaponsManager.instance returns for the same systemName, while their setters write this object's
 * own hidden field. A value set here therefore shows only on the object the catalog itself
 * returns. irridiyCount is the exception: it caches the catalog value locally and prefers a
 * nonzero local value. Upgrade and combat stats are plain runtime fields.
 */
using System;

[Serializable]
public class CharacterItemModel 
{
    public enum ItemType { weappons = 0, armor = 1, activeItem = 2, boosters = 3, ecoins = 4 }
    public string systemName;
    public ItemType item_type;
    
    [NonSerialized]
    private string _item_name;
    [NonSerialized]
    private string _iconPath;
    [NonSerialized]
    private string _iconVectorPath;
    [NonSerialized]
    private string _descriptionKey;
    [NonSerialized]
    private string _itemPrefabName;
    [NonSerialized]
    private string _purchaseId;
    [NonSerialized]
    private int _irridiyCount;
    [NonSerialized]
    private int _moneyCount;
    [NonSerialized]
    private int _duration;
    [NonSerialized]
    private float _realMoneyCount;
    [NonSerialized]
    private int _grade;
    [NonSerialized]
    private FireArm.ClassWeaponType _weaponType;
    [NonSerialized]
    private ClasesStateEnum _ForClass;
    [NonSerialized]
    private string _itemPrefabNameMan;
    [NonSerialized]
    private string _itemPrefabNameWoman;
    
    public int items_count;
    public int EnchantLvl;

    [NonSerialized]
    public int damage;
    [NonSerialized]
    public int mastery;
    [NonSerialized]
    public int armorAmount;
    [NonSerialized]
    public int absorbation;
    [NonSerialized]
    public int evasionValue;

    public string item_name
    {
        // Reads from the catalog entry rather than from _item_name on this object, so these
        // getters need WeaponsManager.instance to be set and to know systemName.
        get { return WeaponsManager.instance.GetItem(systemName)._item_name; }
        set { _item_name = value; }
    }
    public string iconPath
    {
        get { return WeaponsManager.instance.GetItem(systemName)._iconPath; }
        set { _iconPath = value; }
    }
    public string iconVectorPath
    {
        get { return WeaponsManager.instance.GetItem(systemName)._iconVectorPath; }
        set { _iconVectorPath = value; }
    }
    public string descriptionKey
    {
        get { return WeaponsManager.instance.GetItem(systemName)._descriptionKey; }
        set { _descriptionKey = value; }
    }
    public string itemPrefabName
    {
        get { return WeaponsManager.instance.GetItem(systemName)._itemPrefabName; }
        set { _itemPrefabName = value; }
    }

    public string purchaseId
    {
        get { return WeaponsManager.instance.GetItem(systemName)._purchaseId; }
        set { _purchaseId = value; }
    }
    public int irridiyCount
    {
        get {
            // Zero means not yet loaded: the catalog value is copied in on the first read and
            // kept, so later reads skip the lookup. Setting 0 makes the next read fetch from the
            // catalog again.
            if (_irridiyCount == 0)
                _irridiyCount = WeaponsManager.instance.GetItem(systemName)._irridiyCount;
            return _irridiyCount; 
        }
        set { _irridiyCount = value; }
    }
    public int moneyCount
    {
        
        get { return WeaponsManager.instance.GetItem(systemName)._moneyCount;}
        set { _moneyCount = value; }
    }
    public int duration
    {
        get { return WeaponsManager.instance.GetItem(systemName)._duration; }
        set { _duration = value; }
    }
    /// <summary>
    /// This field is serialized, unlike the upgrade cost and state fields that follow it.
    /// </summary>
    public int secondsToUpdate;
    [NonSerialized]
    public int iridiumToUpdate;
    [NonSerialized]
    public int ecoinsToUpdate;
    [NonSerialized]
    public int freeEnchantCount;
    [NonSerialized]
    public bool inUpgrade;

    public float realMoneyCount
    {
        get { return WeaponsManager.instance.GetItem(systemName)._realMoneyCount; }
        set { _realMoneyCount = value; }
    }
    public int grade
    {
        get { return WeaponsManager.instance.GetItem(systemName)._grade; }
        set { _grade = value; }
    }
    public FireArm.ClassWeaponType weaponType
    {
        get { return WeaponsManager.instance.GetItem(systemName)._weaponType; }
        set { _weaponType = value; }
    }
    public ClasesStateEnum ForClass
    {
        get { return WeaponsManager.instance.GetItem(systemName)._ForClass; }
        set { _ForClass = value; }
    }
    public string itemPrefabNameMan
    {
        get { return WeaponsManager.instance.GetItem(systemName)._itemPrefabNameMan; }
        set { _itemPrefabNameMan = value; }
    }
    public string itemPrefabNameWoman
    {
        get { return WeaponsManager.instance.GetItem(systemName)._itemPrefabNameWoman; }
        set { _itemPrefabNameWoman = value; }
    }

    public CharacterItemModel()
    {
        EnchantLvl = 0;
        items_count = 1;
        inUpgrade = false;
        // Goes through the setter, so it clears this object's _item_name; reading item_name still
        // asks the catalog.
        item_name = string.Empty;
    }

}
