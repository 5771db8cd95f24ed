/// <summary>
/// Message 15: item ID, then count. The reply is not read into result, so result stays empty.
/// </summary>
public class RemoveItemPacket_15 : Packet
{
    public int itemID;
    public int itemCount;

    public string result = string.Empty;

    public RemoveItemPacket_15()
    {
        packetID = "15";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();
    }
    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        append(itemID);
        append(itemCount);
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}
