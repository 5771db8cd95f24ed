/// <summary>
/// Packet 14 receives the shop's miscellaneous item list: a count, then per item six numbers and
/// five strings. These are unpacked into eleven parallel arrays by index. Sending carries only the
/// packet ID.
/// </summary>
public class ShopGetMiscWar_14 : Packet
{
    public int itemsCount;
    public int[] itemID;

    public string[] itemName;
    public string[] itemType;
    public int[] itemCount;
    public int[] price;
    public int[] priceDon;
    public string[] PrefabName;
    public string[] IconName;
    public int[] LvlNeed;
    public string[] Corporation;
    public int[] HpHealed;

    public ShopGetMiscWar_14()
    {
        packetID = "14";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        itemsCount = getInt();
        // Rejects a negative count or one too large for the remaining text at four prefix
        // characters per entry, before the arrays are sized from it.
        if (itemsCount < 0 || itemsCount > reciveBuffer.Length / 4)
            throw new System.FormatException("Invalid count in packet " + packetID);
        itemID = new int[itemsCount];

        itemName = new string[itemsCount];
        itemType = new string[itemsCount];
        itemCount = new int[itemsCount];
        price = new int[itemsCount];
        priceDon = new int[itemsCount];
        PrefabName = new string[itemsCount];
        IconName = new string[itemsCount];
        LvlNeed = new int[itemsCount];
        Corporation = new string[itemsCount];
        HpHealed = new int[itemsCount];

        // The per-item order is fixed by the server: id, name, type, count, two prices, prefab,
        // icon, level, corporation, healing. Reordering these reads misaligns every following
        // field.
        for (int i = 0; i < itemsCount; i++)
        {
            itemID[i] = getInt();
            itemName[i] = getString();
            itemType[i] = getString();
            itemCount[i] = getInt();
            price[i] = getInt();
            priceDon[i] = getInt();
            PrefabName[i] = getString();
            IconName[i] = getString();
            LvlNeed[i] = getInt();
            Corporation[i] = getString();
            HpHealed[i] = getInt();
        }

    }
    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}
