/// <summary>
/// Message 16: carries only the ID, both ways.
/// </summary>
public class KeepAlivePacket_16 : Packet
{
    public KeepAlivePacket_16()
    {
        packetID = "16";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();            // Обработать Пакет на стороне клиента
    }
    public override void SendPacket()
    {
        base.SendPacket();              //Отправить пакет (Отправить буфер) на сервер!
    }
}
