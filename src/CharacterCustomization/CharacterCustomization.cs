/*
 * Keeps per-slot customization state for a character and applies it to skinned meshes.
 * CustomizationDataBase holds serialized lists whose index 0 is a "None" entry.
 * CustomizationDbContext copies its slots and groups to arrays and maps slot names to their
 * indexes from 1 upward. CustomizationManager creates one ItemCustomizationConfig per named slot
 * in Awake, and its Set* methods route items, textures, colours and materials through those
 * configs, whose setters push each value onto the item's SkinnedMesh material. Subclasses supply
 * SlotClear and RandomConfig, and Awake must have run before any Set* call because config is
 * created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CharacterCustomization
{
    /// <summary>
    /// Holds the state of one slot: the equipped item, its selection indexes, and the current and
    /// previous texture, colour and material. Each Current* setter moves the old value into the
    /// matching Last* field and writes the new one onto Item.SkinnedMesh, so Item must be set
    /// before any Current* property is assigned.
    /// </summary>
    public class ItemCustomizationConfig
    {
        Texture2D currentTexture;
        Texture2D lastTexture;
        Color currentColor;
        Color lastColor;
        Material currentMaterial;
        Material lastMaterial;

        public ItemCustomization Item { get; set; }
        public int IndexItem { get; set; }
        public int IndexTexture { get; set; }
        public int IndexColor { get; set; }
        public int IndexMaterial { get; set; }

        public Texture2D LastTexture { get { return lastTexture; } }
        public Material LastMaterial { get { return lastMaterial; } }
        public Color LastColor { get { return lastColor; } }

        public Texture2D CurrentTexture
        {
            get { return currentTexture; }
            set
            {
                // A null texture is ignored: neither the current nor the last value changes, and
                // the material is left untouched.
                if (value != null)
                {
                    lastTexture = currentTexture;
                    currentTexture = value;

                    Item.SkinnedMesh.material.mainTexture = currentTexture;
                }
            }
        }
        public Color CurrentColor
        {
            get
            {
                return currentColor;
            }
            set
            {
                // Unlike texture and material, every assignment is recorded, even a repeated one,
                // so after setting red twice LastColor is red as well.
                lastColor = currentColor;
                currentColor = value;
                Item.SkinnedMesh.material.color = currentColor;
            }
        }
        public Material CurrentMaterial
        {
            get
            {
                return currentMaterial;
            }

            set
            {
                if (value != null)
                {
                    lastMaterial = currentMaterial;
                    currentMaterial = value;

                    Item.SkinnedMesh.material = currentMaterial;
                }
            }
        }
    }

    /// <summary>
    /// Gives read access to a CustomizationDatabase as arrays of slots and groups, plus a map from
    /// slot name to index. A null database leaves createError true and every other member unset,
    /// and callers check createError before using the context.
    /// </summary>
    public class CustomizationDbContext
    {
        CustomizationDataBase dataBase;
        Dictionary<string, int> groupsName;
        Dictionary<string, int> slotsName;

        public bool createError;

        public CustomizationDbContext(CustomizationDataBase dataBase)
        {
            createError = false;
            if (dataBase == null)
            {
                createError = true;
                return;
            }

            this.dataBase = dataBase;

            // получаем масив слотов
            Slots = dataBase.SlotsToArray();
            // получаем масив групп
            Groups = dataBase.GroupsToArray();

            groupsName = new Dictionary<string, int>();

            // строим словарь слотов
            slotsName = new Dictionary<string, int>();
            // Starts at 1 so the "None" slot at index 0 gets no name entry, and a slot list
            // holding only "None" yields an empty map. A duplicate slot name makes Dictionary.Add
            // throw here.
            for (int i = 1; i < Slots.Length; i++)
            {
                slotsName.Add(Slots[i].Name, i);
            }
        }

        public SlotCustomization[] Slots { get; private set; }
        public GroupCustomization[] Groups { get; private set; }

        public SlotCustomization GetSlot(int index)
        {
            if (index < 0 || index > Groups.Length)
            {
                Log.Error(new ArgumentOutOfRangeException().ToString());
            }

            return Slots[index];
        }

        /// <summary>
        /// A name that is not in the map makes the dictionary lookup throw, and that exception is
        /// logged and null is returned. A null name also ends up here, because the indexer rejects
        /// a null key.
        /// </summary>
        public SlotCustomization GetSlot(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Log.Error(new ArgumentNullException().ToString());
            }

            try
            {
                return Slots[slotsName[name]];
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
                return null;
            }
        }
    }

    public abstract class CustomizationManager : MonoBehaviour
    {
        [HideInInspector]
        [Header("Customization Manager:")]
        public CustomizationDataBase dataBase;
        [SerializeField]
        protected bool randomOnAwake = false;
        [SerializeField]
        protected bool combineOnStart = false;
        [SerializeField]
        protected bool hideAfterCreate = false;
        [SerializeField]
        Shader shader;

        /// <summary>
        /// config maps every slot name except "None" to that slot's state. keyConfig lists the same
        /// names in database order so loops can reach them by position, which is why config.Count
        /// and keyConfig.Length match after InitKeyConfig.
        /// </summary>
        protected Dictionary<string, ItemCustomizationConfig> config;
        protected string[] keyConfig;

        public abstract void SlotClear(string slot);

        public Animator animator { get; protected set; }

        public CustomizationDbContext dbContext { get; private set; }

        /// <summary>
        /// Builds the context from the database assigned in the inspector, then drops the component
        /// reference and requests a collection of the generation that holds it. The slot and group
        /// arrays are by then held by dbContext. When createError is set nothing else is
        /// initialised, so config stays null.
        /// </summary>
        protected virtual void Awake()
        {
            dbContext = new CustomizationDbContext(dataBase);

            if (!dbContext.createError)
            {
                GC.Collect(GC.GetGeneration(dataBase));
                dataBase = null;
                animator = GetComponent<Animator>();
                InitKeyConfig(dbContext.Slots);
            }
        }

        /// <summary>
        /// Runs after Awake, so CombineMeshItems can see the configs. Combining happens before
        /// hiding, so it still runs on an object that is about to be deactivated.
        /// </summary>
        protected virtual void Start()
        {
            if (combineOnStart)
            {
                CombineMeshItems();
            }
            if (hideAfterCreate)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Instantiates each item's mesh on this GameObject and records the item in the config of
        /// its Slot. An item whose Slot is not a config key throws KeyNotFoundException after its
        /// mesh has already been created.
        /// </summary>
        protected bool AddItem(ItemCustomization[] items)
        {
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    SkinnedMeshTools.InstanciateMesh(gameObject, items[i]);
                    config[items[i].Slot].Item = items[i];
                }

                return true;
            }

            return false;
        }

        protected bool AddItem(ItemCustomization item)
        {
            if (item != null)
            {
                SkinnedMeshTools.InstanciateMesh(gameObject, item);

                config[item.Slot].Item = item;

                return true;
            }

            return false;
        }

        protected bool RemoteItem(ItemCustomization[] items)
        {
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    config[items[i].Slot].Item = null;
                    config[items[i].Slot].IndexItem = 0;
                    config[items[i].Slot].IndexTexture = 0;
                    config[items[i].Slot].IndexColor = 0;

                    DestroyImmediate(items[i].SkinnedMesh.gameObject, true);
                }

                return true;
            }

            return false;
        }

        protected bool RemoteItem(ItemCustomization item)
        {
            if (item != null)
            {
                config[item.Slot].Item = null;
                config[item.Slot].IndexItem = 0;
                config[item.Slot].IndexTexture = 0;
                config[item.Slot].IndexColor = 0;

                // Skips the destruction when the mesh or its object is already gone, but still
                // resets the config.
                if (item.SkinnedMesh != null && item.SkinnedMesh.gameObject != null)
                {
                    DestroyImmediate(item.SkinnedMesh.gameObject, true);
                }

                return true;
            }

            return false;
        }

        protected abstract void RandomConfig();

        public Dictionary<string, ItemCustomizationConfig> Config { get { return config; } }

        /// <summary>
        /// Sizes both collections at slots.Length − 1 because index 0 ("None") is skipped. For
        /// example, slots None, Head and Body give keyConfig [Head, Body] and two configs. An empty
        /// array gives a size of −1, and that throws.
        /// </summary>
        public void InitKeyConfig(SlotCustomization[] slots)
        {
            config = new Dictionary<string, ItemCustomizationConfig>(slots.Length - 1);
            keyConfig = new string[slots.Length - 1];

            // не входит в конфиг слот DbConstants.NONE - static const
            for (int i = 1; i < slots.Length; i++)
            {
                keyConfig[i - 1] = slots[i].Name;
                config.Add(slots[i].Name, new ItemCustomizationConfig());
            }
        }

        /// <summary>
        /// Walks the slots in keyConfig order and returns the equipped items whose Part equals
        /// part. It returns null when part is empty or nothing matches, never an empty array.
        /// </summary>
        public ItemCustomization[] GetItemsPart(string part)
        {
            List<ItemCustomization> items = new List<ItemCustomization>();

            if (string.IsNullOrEmpty(part))
            {
                return null;
            }

            for (int i = 0; i < config.Count; i++)
            {
                if (config[keyConfig[i]].Item != null && config[keyConfig[i]].Item.Part == part)
                {
                    items.Add(config[keyConfig[i]].Item);
                }
            }

            if (items.Count > 0)
            {
                return items.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Swaps only when a different item is passed: the old item's mesh is removed, and the new
        /// item is added under item.Slot rather than slot, so the two are expected to match.
        /// Afterwards, even for the same item, the colour (when the material has _Color) and the
        /// material are read back from the mesh into the config. Any failure, such as an unknown
        /// slot, is logged rather than thrown.
        /// </summary>
        public virtual void SetSlotItem(string slot, ItemCustomization item)
        {
            if (string.IsNullOrEmpty(slot) || item == null)
            {
                return;
            }

            try
            {
                if (config[slot].Item != item)
                {
                    if (config[slot].Item != null)
                    {
                        RemoteItem(config[slot].Item);
                    }
                    AddItem(item);
                }

                // Assigning the colour and then the material records both as current, and
                // LastMaterial becomes the material of the item shown before.
                if (config[slot].Item.SkinnedMesh.material.HasProperty("_Color"))
                {
                    config[slot].CurrentColor = config[slot].Item.SkinnedMesh.material.color;
                }

                config[slot].CurrentMaterial = config[slot].Item.SkinnedMesh.material;

            }
            catch (Exception e)
            {
                Log.Write("Ошибка при попытке задать элемент для слота:  " + e.Message);
            }
        }

        /// <summary>
        /// Takes the ItemCustomization from the object's ItemCustomizationMonoBehavior. Without
        /// that component itemC stays null, and the called overload returns without any change.
        /// </summary>
        public void SetSlotItem(string slot, GameObject item)
        {
            if (string.IsNullOrEmpty(slot) || item == null)
            {
                return;
            }

            ItemCustomizationMonoBehavior itemMono = item.GetComponent<ItemCustomizationMonoBehavior>();
            ItemCustomization itemC = null;
            if (itemMono != null)
            {
                itemC = itemMono.Item;
            }

            SetSlotItem(slot, itemC);           
        }

        public virtual void SetSlotTexture(string slot, Texture2D texture)
        {
            if (string.IsNullOrEmpty(slot) || texture == null)
            {
                return;
            }

            try
            {
                // Assigning only when the texture differs keeps LastTexture from being overwritten
                // by the same texture.
                if (config[slot].CurrentTexture != texture)
                {
                    config[slot].CurrentTexture = texture;
                }
            }
            catch (Exception e)
            {
                Log.Write("Ошибка при попытке задать текстуру для елемента:  " + e.Message);
            }
        }

        public virtual void SetSlotColor(string slot, Color color)
        {
            // Only a null or empty slot name returns early; the colour itself is never checked.
            if (!string.IsNullOrEmpty(slot))
            {
            }
            else
            {
                return;
            }

            try
            {
                config[slot].CurrentColor = color;
            }
            catch (Exception e)
            {
                Log.Write("Ошибка при попытке задать цвет для елемента:  " + e.Message);
            }
        }

        /// <summary>
        /// A null element throws on items[i].Slot and ends the loop at that point. Errors inside
        /// SetSlotItem are caught and logged for each item, so the loop continues past them.
        /// </summary>
        public void SetSlotItemGroup(ItemCustomization[] items)
        {
            if (items == null)
            {
                return;
            }

            try
            {
                for (int i = 0; i < items.Length; i++)
                {
                    SetSlotItem(items[i].Slot, items[i]);
                }
            }
            catch (Exception e)
            {
                Log.Write("Ошибка при попытке задать ItemCustomization[] items:  " + e.Message);
            }
        }

        /// <summary>
        /// Applies the material and then, when it has _Color, copies the material's colour into
        /// CurrentColor, so LastColor keeps the colour from before the material change.
        /// </summary>
        public virtual void SetSlotMaterial(string slot, Material material)
        {
            if (string.IsNullOrEmpty(slot) || material == null)
            {
                return;
            }

            try
            {
                config[slot].CurrentMaterial = material;

                if (material.HasProperty("_Color"))
                    config[slot].CurrentColor = material.color;
            }
            catch (Exception e)
            {
                Log.Write("Ошибка при попытке задать материал для елемента:  " + e.Message);
            }
        }

        /// <summary>
        /// For each equipped item of the group, stores group.materialIndex in its config, then
        /// reads it back through items[i].IndexMaterial (the same config object) to pick from
        /// View.Materials. For example, materialIndex 2 applies Materials[2] to every slot in the
        /// group.
        /// </summary>
        public virtual void SetSlotGroupMaterial(UIGroupSlot group)
        {
            ItemCustomizationConfig[] items = GetItemsGroup(group.Name);
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    Config[items[i].Item.Slot].IndexMaterial = group.materialIndex;
                    SetSlotMaterial(items[i].Item.Slot, items[i].Item.View.Materials[items[i].IndexMaterial]);
                }
            }
        }

        /// <summary>
        /// Applies every item listed in a GroupCustomizationMonoBehavior on the prefab; a prefab
        /// without that component is ignored.
        /// </summary>
        public void SetSlotGroupPrefab(GameObject prefab)
        {
            if (prefab != null)
            {
                GroupCustomizationMonoBehavior group = prefab.GetComponent<GroupCustomizationMonoBehavior>();
                if (group != null)
                {
                    SetSlotItemGroup(group.Items);
                }
            }
        }

        public void SetSlotGroupPrefab(GroupCustomizationMonoBehavior prefab)
        {
            if (prefab != null)
            {
                SetSlotItemGroup(prefab.Items);
            }
        }

        /// <summary>
        /// Gathers each slot's SkinnedMeshRenderer in keyConfig order, creates a child object at
        /// the world origin with identity rotation, and passes both to SkinnedMeshTools.Combine
        /// with the inspector shader. animator comes from Awake, so without an Animator component
        /// the Rebind call throws.
        /// </summary>
        public void CombineMeshItems(string nameSkinned = "Skinned Mesh")
        {
            List<SkinnedMeshRenderer> items = new List<SkinnedMeshRenderer>();

            for (int i = 0; i < config.Count; i++)
            {
                if (config[keyConfig[i]].Item != null && config[keyConfig[i]].Item.SkinnedMesh != null)
                {
                    items.Add(config[keyConfig[i]].Item.SkinnedMesh);
                }
            }

            GameObject skinnedMesh = new GameObject(nameSkinned);

            skinnedMesh.transform.parent = transform;
            skinnedMesh.transform.position = Vector3.zero;
            skinnedMesh.transform.rotation = Quaternion.identity;

            SkinnedMeshTools.Combine(transform, skinnedMesh.transform, items.ToArray(), shader);
            animator.Rebind();
        }

        /// <summary>
        /// Passes each slot name to the subclass's SlotClear. It returns quietly before Awake has
        /// set keyConfig and after UnloadReference has cleared it.
        /// </summary>
        public void SlotClearAll()
        {
            if(keyConfig == null)
            {
                return;
            }
            for (int i = 0; i < keyConfig.Length; i++)
            {
                SlotClear(keyConfig[i]);
            }
        }

        /// <summary>
        /// Works like GetItemsPart but matches on Group and returns the slot configs instead of the
        /// items; it returns null when nothing matches.
        /// </summary>
        public ItemCustomizationConfig[] GetItemsGroup(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return null;
            }

            List<ItemCustomizationConfig> items = new List<ItemCustomizationConfig>();

            for (int i = 0; i < config.Count; i++)
            {
                if (config[keyConfig[i]].Item != null && config[keyConfig[i]].Item.Group == group)
                {
                    items.Add(config[keyConfig[i]]);
                }
            }

            if (items.Count == 0)
            {
                return null;
            }

            return items.ToArray();
        }

        public void ConfigToXml()
        {

        }

        public void XmlToConfig()
        {

        }

        /// <summary>
        /// Clears every slot first, while config and keyConfig still exist, then drops the
        /// references and forces a full collection. After this call the Set* and GetItems* methods
        /// have no config to work on.
        /// </summary>
        public virtual void UnloadReference ()
        {
            SlotClearAll();
            dataBase = null;
            dbContext = null;
            config = null;
            keyConfig = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Each list starts with a "None" entry at index 0, and the context and the manager skip that
    /// entry when mapping slots.
    /// </summary>
    public class CustomizationDataBase : MonoBehaviour
    {
        [SerializeField]
        List<ItemCustomization> items = new List<ItemCustomization>();
        [SerializeField]
        List<GroupCustomization> groups = new List<GroupCustomization>() { new GroupCustomization("None") };
        [SerializeField]
        List<PartCustomization> parts = new List<PartCustomization>() { new PartCustomization("None") };
        [SerializeField]
        List<SlotCustomization> slots = new List<SlotCustomization>() { new SlotCustomization("None") };

        public SlotCustomization[] SlotsToArray()
        {
            return slots.ToArray();
        }

        public GroupCustomization[] GroupsToArray()
        {
            return groups.ToArray();
        }
    }
}
