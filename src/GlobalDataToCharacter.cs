/*
 * Builds the player character from GlobalData. Awake loads only the base prefab for the current
 * gender into a static field, and Build instantiates that same prefab, so an Awake of this
 * component under the same gender must come first. ApplayDataCharacter then sets the face material
 * and head colour on the character manager and swaps the armour group on the inventory manager. In
 * scene 0 only, it also instantiates the weapons and mounts them on the character's item
 * positions, and load failures in the armour and weapon steps are swallowed.
 */
using UnityEngine;
using CharacterCustomization;
using System;

public class GlobalDataToCharacter : MonoBehaviour
{
    /// <summary>
    /// Static, so the prefab loaded by one Awake is shared by every later Build call.
    /// </summary>
    static GameObject woman_st;
    static GameObject man_st;

    /// <summary>
    /// Hold the weapon objects made by the latest ApplayDataCharacter in scene 0; a slot keeps its
    /// earlier object when that call makes no new one.
    /// </summary>
    public static GameObject instanceWeaponSlot1;
    public static GameObject instanceWeaponSlot2;

    public static bool faceIDChange = false;

    static int count = 0;
    static UIGroupSlot groupOveralls = new UIGroupSlot("Overalls");

    void Awake()
    {
        if (GlobalData.userGender == GenderState.Man)
            man_st = Resources.Load<GameObject>("Prefabs/Character/base_man_01");
        else
            woman_st = Resources.Load<GameObject>("Prefabs/Character/base_woman_01");

    }

    /// <summary>
    /// Instantiates the prefab with no rotation and fetches the three components unchecked;
    /// ApplayDataCharacter uses characterCM directly.
    /// </summary>
    public static GameObject Build(Vector3 position)
    {
        GameObject instance;

        if (GlobalData.userGender == GenderState.Man)
            instance = Instantiate(man_st, position, Quaternion.identity) as GameObject;
        else
            instance = Instantiate(woman_st, position, Quaternion.identity) as GameObject;

        CharacterCustomizationManager characterCM = instance.GetComponent<CharacterCustomizationManager>();
        InventoryCustomizationManager inventoryCM = instance.GetComponent<InventoryCustomizationManager>();
        CharacterItemPosition itemPosition = instance.GetComponent<CharacterItemPosition>();

        ApplayDataCharacter(characterCM, inventoryCM, itemPosition);

        return instance;
    }

    /// <summary>
    /// Runs the same steps as CustomizationManager.SetSlotGroupMaterial, but applied from outside
    /// to a given manager.
    /// </summary>
    static void SlotGroupMaterial(UIGroupSlot group, CharacterCustomizationManager currentCustomizationManager)
    {
        ItemCustomizationConfig[] items = currentCustomizationManager.GetItemsGroup(group.Name);

        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                currentCustomizationManager.Config[items[i].Item.Slot].IndexMaterial = group.materialIndex;
                currentCustomizationManager.SetSlotMaterial(items[i].Item.Slot, items[i].Item.View.Materials[items[i].IndexMaterial]);
            }
        }
    }

    public static void ApplayDataCharacter(CharacterCustomizationManager characterCM, InventoryCustomizationManager inventoryCM, CharacterItemPosition itemPosition)
    {
        Material[] faceTexture = null;

        //Installation of head
        if (GlobalData.userRase == RaseState.Human)
            faceTexture = Resources.LoadAll<Material>(characterCM.PathToResourceFaceHumman);
        else
            faceTexture = Resources.LoadAll<Material>(characterCM.PathToResourceFaceSint);

        if (faceTexture != null)
        {
            // faceID picks one of the materials loaded from the folder. An index outside the array
            // leaves the head material unchanged, while the head colour below is applied in every
            // case.
            if (GlobalData.faceID >= 0 && GlobalData.faceID < faceTexture.Length)
                characterCM.SetSlotMaterial("Head", faceTexture[GlobalData.faceID]);
        }

        characterCM.SetSlotColor("Head", GlobalData.headColor);

        //Installation of the armor
        if (GlobalData.armorSlot.ItemPrefabName != null)
        {
            try
            {
                // Clears the existing inventory slots before loading. A missing prefab comes back
                // as null, which SetSlotGroupPrefab ignores, so the character is left without
                // armour.
                inventoryCM.SlotClearAll();
                GameObject groupArmorSlot = Resources.Load("Prefabs/Armors/Prefabs/" + GlobalData.armorSlot.ItemPrefabName, typeof(GameObject)) as GameObject;
                inventoryCM.SetSlotGroupPrefab(groupArmorSlot);
            }
            catch (Exception)
            {
            }
        }

        //Установка оружия 1го современ адаптировоноо для старого образца, когда префаб оружия создавался в одном объекте
        if (GlobalData.weaponSlot_1.ItemPrefabName != null && Application.loadedLevel == 0)
        {
            try
            {
                GameObject groupWeaponSlot1 = Resources.Load("Prefabs/Weapons/Prefabs/" + GlobalData.weaponSlot_1.ItemPrefabName, typeof(GameObject)) as GameObject;

                GameObject instance = Instantiate(groupWeaponSlot1);

                // Two-pistol weapons get both pistol mount points, and every other animation type
                // goes on the first pistol point.
                Weapons weaponScr = instance.GetComponent<Weapons>();

                //Скрипт находит Б/П нужного оружия
                if (weaponScr.WeaponAnimationType == Weapons.WeaponAnimation.Two_Pistol)
                    weaponScr.SetPositionWeapon(new Transform[] { itemPosition.pistol.Out, itemPosition.pistol2.Out});
                else
                    weaponScr.SetPositionWeapon(itemPosition.pistol.Out);

                instanceWeaponSlot1 = instance;
                
            }
            catch (Exception)
            {
            }
        }

        //Установка оружия 2го
        if (GlobalData.weaponSlot_2.ItemPrefabName != null && Application.loadedLevel == 0)
        {
            try
            {
                //инициалищация выбранной пушки
                GameObject groupWeaponSlot2 = Resources.Load("Prefabs/Weapons/Prefabs/" + GlobalData.weaponSlot_2.ItemPrefabName, typeof(GameObject)) as GameObject;

                //создание слома
                GameObject instance = Instantiate(groupWeaponSlot2);

                // Average-weight weapons go on the automat mount; Heavy weapons and other weights
                // are instantiated but not positioned.
                Weapons weaponScr = instance.GetComponent<Weapons>();

                //Скрипт находит Б/П нужного оружия
                if (weaponScr.WeaponWeightType == Weapons.WeaponWeight.Average)
                    weaponScr.SetPositionWeapon(itemPosition.automat.Out);
                else if (weaponScr.WeaponWeightType == Weapons.WeaponWeight.Heavy)
                {
                }

                instanceWeaponSlot2 = instance;
                
            }
            catch (Exception)
            {
            }
        } 
    }
}
