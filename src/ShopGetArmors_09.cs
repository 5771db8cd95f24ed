/// <summary>
/// Packet 09 receives the armor shop list: a count followed by that many records. Each record is
/// unpacked into the same index of fifteen parallel arrays. Sending carries only the packet ID. The
/// base RecivePacket strips the two-character ID first, so the count is the first length-prefixed
/// field left in reciveBuffer.
/// </summary>
public class ShopGetArmors_09 : Packet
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
    public string[] Stat_Add_1;
    public int[] Stat_Amount_1;
    public string[] Stat_Add_2;
    public int[] Stat_Amount_2;
    public int[] LvlNeed;
    public string[] Corporation;
    public int[] Armor;

    public ShopGetArmors_09()
    {
        packetID = "09";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        itemsCount = getInt();
        // A record needs at least four characters of prefix, so a count above the remaining length
        // / 4 cannot be valid. Rejecting it here keeps a bad count from allocating fifteen huge
        // arrays.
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
        Stat_Add_1 = new string[itemsCount];
        Stat_Amount_1 = new int[itemsCount];
        Stat_Add_2 = new string[itemsCount];
        Stat_Amount_2 = new int[itemsCount];
        LvlNeed = new int[itemsCount];
        Corporation = new string[itemsCount];
        Armor = new int[itemsCount];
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
            // The read order differs from the declaration order: LvlNeed follows IconName and
            // comes before the stat pairs. Every getInt and getString consumes its field from the
            // front of reciveBuffer, so one misplaced read shifts every later field and usually
            // ends in a parse exception or wrong values.
            LvlNeed[i] = getInt();
            Stat_Add_1[i] = getString();
            Stat_Amount_1[i] = getInt();
            Stat_Add_2[i] = getString();
            Stat_Amount_2[i] = getInt();
            Corporation[i] = getString();
            Armor[i] = getInt();
        }

    }

    public override void SendPacket()         // Функция Отправки пакета на сервер
    {
        base.SendPacket();                    // Отправить пакет (Отправить буфер) на сервер!
    }
}
