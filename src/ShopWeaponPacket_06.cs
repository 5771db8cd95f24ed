/*
 * Packet 06 receives the weapon shop list. The base class strips the two-character ID, then a
 * count is read, then that many records of eleven numbers and eight strings. Each record is spread
 * across nineteen parallel arrays at the same index, so itemID[i] and range[i] describe one
 * weapon. Sending carries only the packet ID.
 */
using UnityEngine;

public class ShopWeaponPacket_06 : Packet
{
    public int itemsCount;
    public int[] itemID;
    public string[] itemStatus;
    public string[] itemName;
    public string[] itemType;
    public int[] price;
    public int[] priceDon;

    public string[] PrefabName;
    public string[] IconName;
    public string[] Stat_Need_1;
    public int[] Stat_Amount_1;
    public string[] Stat_Need_2;
    public int[] Stat_Amount_2;
    public int[] LvlNeed;
    public string[] Corporation;
    public int[] Damage_Min;
    public int[] Damage_Max;
    public int[] Fire_rate;
    public int[] OD_to_use;
    public int[] range;

    public ShopWeaponPacket_06()
    {
        packetID = "06";

    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        itemsCount = getInt();
        // Each record needs at least four prefix characters, so a count above the remaining length
        // / 4 is impossible and is refused before nineteen arrays are allocated. For example, 40
        // characters left allow at most 10.
        if (itemsCount < 0 || itemsCount > reciveBuffer.Length / 4)
            throw new System.FormatException("Invalid count in packet " + packetID);
        itemID = new int[itemsCount];
        itemStatus = new string[itemsCount];

        itemName = new string[itemsCount];
        itemType = new string[itemsCount];
        price = new int[itemsCount];
        priceDon = new int[itemsCount];
        
        PrefabName = new string[itemsCount];
        IconName = new string[itemsCount];
        Stat_Need_1 = new string[itemsCount];
        Stat_Amount_1 = new int[itemsCount];
        Stat_Need_2 = new string[itemsCount];
        Stat_Amount_2 = new int[itemsCount];
        LvlNeed = new int[itemsCount];
        Corporation = new string[itemsCount];
        Damage_Min = new int[itemsCount];
        Damage_Max = new int[itemsCount];
        Fire_rate = new int[itemsCount];
        OD_to_use = new int[itemsCount];
        range = new int[itemsCount];

        // Every read takes the next length-prefixed field off the front of reciveBuffer, so this
        // sequence must match the server's exactly.
        for (int i = 0; i < itemsCount; i++)
        {
            itemID[i] = getInt();
            itemStatus[i] = getString();
            itemName[i] = getString();
            itemType[i] = getString();
            price[i] = getInt();
            priceDon[i] = getInt();
            
            PrefabName[i] = getString();
            IconName[i] = getString();
            // LvlNeed is read right after IconName, before the two stat requirement pairs, even
            // though it is declared after them.
            LvlNeed[i] = getInt();
            Stat_Need_1[i] = getString();
            Stat_Amount_1[i] = getInt();
            Stat_Need_2[i] = getString();
            Stat_Amount_2[i] = getInt();
            Corporation[i] = getString();
            // The record ends with five numeric combat values: minimum and maximum damage, fire
            // rate, OD cost and range.
            Damage_Min[i] = getInt();
            Damage_Max[i] = getInt();
            Fire_rate[i] = getInt();
            OD_to_use[i] = getInt();
            range[i] = getInt();

        }

    }
    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}
