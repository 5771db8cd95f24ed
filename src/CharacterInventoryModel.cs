/*
 * Keeps a character's items as a list with one entry per systemName, and each entry carries a
 * stack count in items_count. Adding an existing name raises that entry's count; removing it
 * lowers the count or drops the entry. Lookups match on systemName only. CharacterSelectModel is a
 * separate holder for selection images and the chosen id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterInventoryModel
{
    public List<CharacterItemModel> item_lists = new List<CharacterItemModel>();

    public CharacterInventoryModel() { }

    public void AddItem(CharacterItemModel item)
    {
        if (item == null)
        {
            Log.Error("ERROR: item == NULL");
            return;
        }
        // Matching is by systemName only, and the first match wins.
        CharacterItemModel temp = null;
        foreach (CharacterItemModel eitem in item_lists)
            if (eitem.systemName == item.systemName)
            {
                temp = eitem;
                break;
            }
        if (temp != null)
        {
            // The passed object is not stored and its own count is ignored; the entry already in
            // the list gains exactly 1.
            temp.items_count += 1;
            
        }
        else
        {
            // The caller's object itself goes into the list, with its count reset to 1.
            item_lists.Add(item);
            item.items_count = 1;
        }
    }
    public bool Contains(CharacterItemModel item)
    {
        if (item == null)
        {
            Log.Error("ERROR: item == NULL");
            return false;
        }
        foreach (CharacterItemModel eitem in item_lists)
            if (eitem.systemName == item.systemName)
            {
                return true;
            }
        return false;
    }
    public bool Contains(string systemName)
    {
        foreach (CharacterItemModel eitem in item_lists)
            if (eitem.systemName == systemName)
            {
                return true;
            }
        return false;
    }


    public void RemoveItem(CharacterItemModel item)
    {
        if (item == null)
        {
            Log.Error("ERROR: item == NULL");
            return;
        }
        CharacterItemModel temp = null;
        foreach (CharacterItemModel eitem in item_lists)
            if (eitem.systemName == item.systemName)
            {
                temp = eitem;
                break;
            }
        if (temp != null)
        {
            // An entry at count 1 leaves the list, and higher counts drop by one, so 3 becomes 2.
            // An unknown name changes nothing.
            if (temp.items_count == 1)
                item_lists.Remove(temp);
            else
                temp.items_count -= 1;
        }

    }

    public List<CharacterItemModel> GetItems()
    {
        // Returns the live list, so changes made by callers edit the inventory directly.
        return item_lists;
    }
    public CharacterItemModel GetItem(string systemName)
    {
        foreach (CharacterItemModel chara in item_lists)
            if (chara.systemName == systemName)
            {
                return chara;
            }
        return null;
    }
}

public class CharacterSelectModel
{
    public List<UnityEngine.UI.Image> items;
    public int selectedCharacterId;
}
