/// <summary>
/// Message 07: action string, then item ID; the reply is one result string.
/// </summary>
public class ShopActionPacket_07 : Packet
{
    public string action;
    public int itemID;

    public string result;

    public ShopActionPacket_07()
    {
        packetID = "07";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
        result = getString();
    }
    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        append(action);
        append(itemID);
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}
